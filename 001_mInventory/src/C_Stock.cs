/*
 * Holds two plain stock records: Stock gives a product's current quantity with its last update
 * time, and StockBuffer describes a request, with requester, date, target inventory name and
 * notes, identified by RequestID.
 */
using System;
using Flurl.Http;

namespace mInventory
{
    public class Stock
    {
        public int ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductDetails { get; set; }
        public int ProductQuantity { get; set; }
        public DateTime LastUpdate { get; set; }

        public Stock() { }
       
    }


    public class StockBuffer
    {
        public int RequestID { get; set; }
        public string ProductName { get; set; }
        public int ProductID { get; set; }
        public int ProductQuantity { get; set; }
        public string RequestBy { get; set; }
        public int RequestByID { get; set; }
        public DateTime OnDate { get; set; }
        public string ToInvName { get; set; }
        public string Notes { get; set; }
    }
}
