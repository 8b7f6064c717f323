/*
 * Declares the request bodies the app sends to its server, each a plain property bag whose Action
 * string names the operation, as the connection test does with DoSignIn. Objects tied to an
 * account carry AccountID, and some add ActionOwner or OwnerID and an IsDebugAction flag.
 * ServerRequestObjects has only an empty constructor.
 */
using System;

namespace mInventory
{
    public class GenericID_Action
    {
        public int ID { get; set; }
        public string Action { get; set; }
    }

    /// <summary>
    /// The connection test uses this for sign-in, filling Email, Password and Action and leaving ID
    /// at zero.
    /// </summary>
    public class UserInfoObject
    {        
        public int ID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Action { get; set; }
    }

    public class AccountObject
    {
        public int AcID { get; set; }
        public string AcName { get; set; }
        public string AcDetail { get; set; }
        public string Action { get; set; }
        public int ID { get; set; }
        public bool IsDebugAction { get; set; }
    }

    public class BaseSentProductObject
    {
        public int AccountID { get; set; }
        public string Action { get; set; }
    }

    public class BaseSentInventoryObject
    {
        public int AccountID { get; set; }
        public int ID { get; set; }
        public string Action { get; set; }
    }

    public class InventoryObject
    {
        public int InvID { get; set; }
        public string InvName { get; set; }
        public string InvDetail { get; set; }
        public string Action { get; set; }
        public int ActionOwner { get; set; }
        public int AccountID { get; set; }
        public bool IsDebugAction { get; set; }
    }

    /// <summary>
    /// Names the user to add by Email against the item in ItemID, with IsSpectator sent as a flag
    /// alongside.
    /// </summary>
    public class AddUserSentObject
    {
        public int ItemID { get; set; }
        public string Email { get; set; }
        public string Action { get; set; }
        public bool IsSpectator { get; set; }
    }

    public class BaseSentLocationObject
    {
        public int AccountID { get; set; }
        public string Action { get; set; }
    }

    public class LocationObject
    {
        public int ID { get; set; }
        public string LocationName { get; set; }
        public string LocationDetail { get; set; }
        /// <summary>
        /// ParentID is an int, so an unset parent goes out as 0.
        /// </summary>
        public int ParentID { get; set; }
        public string Action { get; set; }
        public int ActionOwner { get; set; }
        public int AccountID { get; set; }
    }

    /// <summary>
    /// Describes a quantity change for ProductID with source and target inventory IDs, an owner ID,
    /// note text and a ForceAdd flag; ints left unset go out as zero.
    /// </summary>
    public class SubmittedStockChange
    {
        public int AccountID { get; set; }
        public int FromInvID { get; set; }
        public int ToInvID { get; set; }
        public int ProductID { get; set; }
        public int QuantityChange { get; set; }
        public int OwnerID { get; set; }
        public string Action { get; set; }
        public bool ForceAdd { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// Refers to an earlier request by RequestID; RequestAction is a separate field from Action,
    /// which still names the server operation.
    /// </summary>
    public class BaseSentStockApprovalObj
    {
        public int RequestID { get; set; }
        public string RequestAction { get; set; }
        public string Action { get; set; }
    }

    public class BaseTRSentObject
    {   
        public string Email { get; set; }
        public int AccountID { get; set; }
        public string Action { get; set; }
    }

    /// <summary>
    /// Carries a contact message with reason and device text alongside the sender's name and email.
    /// </summary>
    public class ContactForm
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Message { get; set; }
        public string Action { get; set; }
        public string Reason { get; set; }
        public string Device { get; set; }
    }

    public class ServerRequestObjects
    {
        public ServerRequestObjects() { }
    }
}
