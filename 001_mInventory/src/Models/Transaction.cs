/*
 * Transaction records a product movement between two inventory accounts with quantity, cost sum,
 * date, user and notes, plus a search text built from the product name and notes. ProductSource
 * records, for a product and a transaction, the stock quantity and cost sum drawn from a source
 * inventory.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using mInventory.Models;
using System.CodeDom;
using Plugin.Share;
using Plugin.Share.Abstractions;
using SQLite;
using Newtonsoft.Json;

namespace mInventory.Models
{
    public class ProductSource
    {
        public int Id { get; set; }
        public int pr_id { get; set; }
        public int tr_id { get; set; }
        public int from_inv_id { get; set; }
        public decimal tr_quantity_stock { get; set; }
        public decimal tr_cost_sum_stock { get; set; }
    }

    public partial class Transaction : SyncEntry
    {
        /// <summary>
        /// searTitle reflects pr_name and pr_notes only as they are at construction, so call
        /// SearTitle again after setting them.
        /// </summary>
        public Transaction()
        {
            SearTitle();
        }

        public void SearTitle()
        {
            searTitle = Utils.RemoveExtraSpaces((pr_name ?? "") + " " + (pr_notes ?? ""));
        }

        public int Id { get; set; }
        public int batch_id { get; set; }
        public int pr_id { get; set; }
        public string pr_name { get; set; }
        public int from_inv_id { get; set; }
        public int to_inv_id { get; set; }
        public decimal tr_quantity { get; set; }
        public decimal tr_cost_sum { get; set; }
        public DateTime tr_date { get; set; }
        public int user_id { get; set; }
        public string pr_notes { get; set; }
        public bool active { get; set; }
        /// <summary>
        /// The attributes keep it out of the table and out of JSON, so loading does not restore it;
        /// SearTitle rebuilds it.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string searTitle { get; set; }
    }
}
