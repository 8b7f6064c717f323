/*
 * Declares the shapes the app reads server replies into: each pairs an error field and a message
 * with a payload of a user, accounts, products, inventories, locations or transactions.
 * ServerResponseObjects has only an empty constructor.
 */
using System.Collections.Generic;

namespace mInventory
{
    public class ReturnedUserObject
    {
        /// <summary>
        /// Here error is a string, while the other reply types declare it as bool, so the reply's
        /// error value must fit each type.
        /// </summary>
        public string error { get; set; }
        public string message { get; set; }
        public User data { get; set; }
    }

    public class BaseReturnAccount
    {
        public bool error { get; set; }
        public string message { get; set; }
        public List<Account> Accounts { get; set; }
    }

    public class BaseReturnProduct
    {
        public bool error { get; set; }
        public string message { get; set; }
        public Product[] data { get; set; }
    }

    public class BaseReturnInventory
    {
        public bool error { get; set; }
        public string message { get; set; }
        public Inventory[] data { get; set; }
    }

    public class BaseReturnLocation
    {
        public bool error { get; set; }
        public string message { get; set; }
        public Location[] data { get; set; }
    }

    public class BaseTRReturnObject
    {
        public bool error { get; set; }
        public string message { get; set; }
        public Transaction[] data { get; set; }
    }

    public class ServerResponseObjects
    {
        public ServerResponseObjects() { }
    }
}
