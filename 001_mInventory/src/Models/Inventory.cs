/*
 * Inventory account record, stored through SQLite and serialized with Json.NET, with a search text
 * built from its name and description.
 */
using Newtonsoft.Json;
using SQLite;

namespace mInventory.Models
{
    public class Inventory : SyncEntry
    {
        public enum AccountType
        {
            Expense = 0,
            Retain = 1,
            Customer = 2
        }

        /// <summary>
        /// searTitle is built from inv_name and inv_description as they stand at construction, so
        /// after setting either one, call SearTitle again to bring the search text up to date.
        /// </summary>
        public Inventory()
        {
            SearTitle();
        }

        public void SearTitle()
        {
            searTitle = Utils.RemoveExtraSpaces((inv_name ?? "") + " " + (inv_description ?? ""));
        }

        public int Id { get; set; }

        public string inv_name { get; set; }
        public string inv_description { get; set; }
        public decimal? inv_delivery { get; set; }
        public int accountType { get; set; }
        public string accountTypeTitle { get; set; }
        public decimal? value { get; set; }
        public bool active { get; set; }
        /// <summary>
        /// SQLite.Ignore keeps it out of the table and JsonIgnore keeps it out of JSON, so loading
        /// or deserializing does not restore it; SearTitle rebuilds it.
        /// </summary>
        [SQLite.Ignore]
        [JsonIgnore]
        public string searTitle { get; set; }
    }
}
