/*
 * Carries a product's ID, name, detail and action text plus owner, account and location IDs as
 * unvalidated settable properties.
 */
using System;

namespace mInventory
{
    public class ProductObject
    {
        public int PrID { get; set; }
        public string PrName { get; set; }
        public string PrDetail { get; set; }
        public string Action { get; set; }
        public int ActionOwner { get; set; }
        public int AccountID { get; set; }
        public int LocationID { get; set; }
    }
}
