/*
 * Models a stock transaction read from server JSON and builds a one-line description for list
 * cells. Setting tr_id subscribes FinishedClassLoad to the app's JsonObjDeserialized event, and
 * when it fires CellText is composed from the quantity, product, inventories, user and short date.
 */
using System;
using SQLite;

namespace mInventory
{
    public class Transaction
    {
        private int _tr_id;
        public int tr_id
        {
            get
            {
                return _tr_id;
            }
            set
            {
                _tr_id = value;
                MyApp.JsonObjDeserialized += FinishedClassLoad;
            }
        }
        public int tr_account { get; set; }
        public int from_inv_id { get; set; }
        public string from_inv_name { get; set; }
        public int to_inv_id { get; set; }
        public int pr_id { get; set; }
        public int tr_quantity { get; set; }
        public int tr_usr_owner_id { get; set; }
        public DateTime tr_date { get; set; }
        public string tr_type { get; set; }
        public string tr_notes { get; set; }

        public string pr_name { get; set; }
        public string inv_name { get; set; }
        public string usr_name { get; set; }

        public string CellText { get; private set; }
        public string _from_inv_name { get; private set; }


        /// <summary>
        /// Initialized before any property setter runs, so the tr_id setter can subscribe; if the
        /// current application is not an App this is null and setting tr_id throws.
        /// </summary>
        App MyApp = Xamarin.Forms.Application.Current as App;


        public void FinishedClassLoad(object sender, EventArgs e)
        {
            if (from_inv_name != null)
            {
                CellText = tr_quantity.ToString() + " " + pr_name + " From " +
                    from_inv_name + " To " + inv_name + " By " + usr_name + " On " + tr_date.ToString("d");
                _from_inv_name = from_inv_name;
            }else
            {
                _from_inv_name = "--";
                // Without a source inventory the sign chooses the word: quantity 5 reads "5 Bolts
                // To Main By ...", while 0 or -3 reads From.
                string isIn = (tr_quantity > 0) ? " To " : " From ";
                CellText = tr_quantity.ToString() + " " + pr_name + isIn +
                    inv_name + " By " + usr_name + " On " + tr_date.ToString("d");
            }

        }
    }
}
