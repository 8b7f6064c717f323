// Stand-in for the app's backend database (not available here): the in-memory tables the
// server stand-in works on. Ids come from one counter starting at 100, unique over all tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InventoryServer
{
    public class UserRec { public int Id; public string Name, Email, Password, Key; public bool Active; public DateTime RegDate; }
    public class AccountRec { public int Id, CreatorId; public string Name, Details; public DateTime Created; }
    /// <summary>Account membership; Level 1 creator, 3 delegate, 4 inventory shares only, 5 spectator.</summary>
    public class MemberRec { public int AccountId, UserId, Level; }
    public class InventoryRec { public int Id, AccountId; public string Name, Details; public DateTime Created; }
    /// <summary>Inventory membership (lvl_id): 1 creator, 3 added user.</summary>
    public class InvMemberRec { public int InventoryId, UserId, Level; }
    public class StockRec { public int InventoryId, ProductId, Quantity; public DateTime LastUpdate; }
    /// <summary>A buffered move waiting for approval.</summary>
    public class RequestRec { public int Id, AccountId, FromInvId, ToInvId, ProductId, Quantity, UserId; public string Notes; public DateTime Date; }
    public class ProductRec { public int Id, AccountId, LocationId; public string Name, Details; public DateTime Created; }
    public class LocationRec { public int Id, AccountId, ParentId; public string Name, Details; public DateTime Created; }
    public class TransactionRec
    {
        public int Id, AccountId, FromInvId, ToInvId, ProductId, UserId, Quantity;
        public string FromInvName, InvName, ProductName, UserName, Notes, Type;
        public DateTime Date;
    }

    /// <summary>All data of one server. The server locks this object while it handles a request.</summary>
    public class Store
    {
        public List<UserRec> Users = new List<UserRec>();
        public List<AccountRec> Accounts = new List<AccountRec>();
        public List<MemberRec> Members = new List<MemberRec>();
        public List<InventoryRec> Inventories = new List<InventoryRec>();
        public List<InvMemberRec> InvMembers = new List<InvMemberRec>();
        public List<StockRec> Stock = new List<StockRec>();
        public List<RequestRec> Requests = new List<RequestRec>();
        public List<ProductRec> Products = new List<ProductRec>();
        public List<LocationRec> Locations = new List<LocationRec>();
        public List<TransactionRec> Transactions = new List<TransactionRec>();
        int lastId = 99;

        public int NextId() => ++lastId;
        public UserRec User(int id) => Users.Find(u => u.Id == id);
        public UserRec UserByEmail(string email) => string.IsNullOrWhiteSpace(email) ? null
            : Users.Find(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        public AccountRec Account(int id) => Accounts.Find(a => a.Id == id);
        public MemberRec Member(int accountId, int userId) => Members.Find(m => m.AccountId == accountId && m.UserId == userId);
        /// <summary>The user's level in the account, 0 when not a member.</summary>
        public int Level(int accountId, int userId) => Member(accountId, userId)?.Level ?? 0;
        public InventoryRec Inventory(int id) => Inventories.Find(i => i.Id == id);
        public InvMemberRec InvMember(int invId, int userId) => InvMembers.Find(m => m.InventoryId == invId && m.UserId == userId);
        public int? InvLevel(int invId, int userId) => InvMember(invId, userId)?.Level;
        public StockRec StockRow(int invId, int productId) => Stock.Find(s => s.InventoryId == invId && s.ProductId == productId);
        public ProductRec Product(int id) => Products.Find(p => p.Id == id);
        public LocationRec Location(int id) => Locations.Find(l => l.Id == id);
        public int TotalStock(int productId) => Stock.Where(s => s.ProductId == productId).Sum(s => s.Quantity);
    }
}
