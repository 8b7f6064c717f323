/*
 * Lets the user rename the app's entity words (account, inventory, product, transaction, location,
 * each in singular and plural, and stock in singular only). The constructor fills each Ph_* label
 * from a "dPh_" phrase and each editable Name_* value from the matching "Ph_" phrase. SaveNamesApp
 * checks every Name_* with the statically imported BasicValidation. A value that passes is written
 * into MyApp.AppP at once; a value that fails adds a line to one combined error text. If any line
 * was added, an alert is shown and RebuildPhrases is skipped; otherwise the phrases are rebuilt.
 */
using System;

using static mInventory.StringOperations;


namespace mInventory
{
    public class CustomizeNamesVM : BaseVM
    {


        /// <summary>
        /// Each entity has a label (Ph_*), used in error lines, and a current value (Name_*), which
        /// the user edits and SaveNamesApp stores.
        /// </summary>
        public CustomizeNamesVM()
        {
            Ph_Account = MyApp.GetPhraze("dPh_Account");
            Ph_Accounts = MyApp.GetPhraze("dPh_Accounts");
            Name_Account = MyApp.GetPhraze("Ph_Account");
            Name_Accounts = MyApp.GetPhraze("Ph_Accounts");

            Ph_Inventory = MyApp.GetPhraze("dPh_Inventory");
            Ph_Inventories = MyApp.GetPhraze("dPh_Inventories");
            Name_Inventory = MyApp.GetPhraze("Ph_Inventory");
            Name_Inventories = MyApp.GetPhraze("Ph_Inventories");

            Ph_Product = MyApp.GetPhraze("dPh_Product");
            Ph_Products = MyApp.GetPhraze("dPh_Products");
            Name_Product = MyApp.GetPhraze("Ph_Product");
            Name_Products = MyApp.GetPhraze("Ph_Products");

            Ph_Transaction = MyApp.GetPhraze("dPh_Transaction");
            Ph_Transactions = MyApp.GetPhraze("dPh_Transactions");
            Name_Transaction = MyApp.GetPhraze("Ph_Transaction");
            Name_Transactions = MyApp.GetPhraze("Ph_Transactions");

            Ph_Location = MyApp.GetPhraze("dPh_Location");
            Ph_Locations = MyApp.GetPhraze("dPh_Locations");
            Name_Location = MyApp.GetPhraze("Ph_Location");
            Name_Locations = MyApp.GetPhraze("Ph_Locations");

            Ph_Stock = MyApp.GetPhraze("dPh_Stock");
            Name_Stock = MyApp.GetPhraze("Ph_Stock");

        }


        /// <summary>
        /// The save is not all-or-nothing. Fields that pass are already stored in MyApp.AppP even
        /// when another field fails, but RebuildPhrases runs only when every field passes.
        /// </summary>
        public async void SaveNamesApp()
        {
            // A shared localized word placed after each failing field's label in the error text.
            var _phr_field = MyApp.GetPhraze("Ph_Field");

            string Chk;
            string err = "";


            // BasicValidation returns null when the value passes and an error string otherwise. A
            // failure adds a line such as "\n <label> <field word>:<message>".
            Chk = BasicValidation(Name_Account);
            if (Chk == null)
                MyApp.AppP.Phraze_Account = Name_Account;
            else
                err += "\n " + Ph_Account + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Accounts);
            if (Chk == null)
                MyApp.AppP.Phraze_Accounts = Name_Accounts;
            else
                err += "\n " + Ph_Accounts + " " + _phr_field + ":" + Chk;



            Chk = BasicValidation(Name_Inventory);
            if (Chk == null)
                MyApp.AppP.Phraze_Inventory = Name_Inventory;
            else
                err += "\n " + Ph_Inventory + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Inventories);
            if (Chk == null)
                MyApp.AppP.Phraze_Inventories = Name_Inventories;
            else
                err += "\n " + Ph_Inventories + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Product);
            if (Chk == null)
                MyApp.AppP.Phraze_Product = Name_Product;
            else
                err += "\n " + Ph_Product + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Products);
            if (Chk == null)
                MyApp.AppP.Phraze_Products = Name_Products;
            else
                err += "\n " + Ph_Products + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Transaction);
            if (Chk == null)
                MyApp.AppP.Phraze_Transaction = Name_Transaction;
            else
                err += "\n " + Ph_Transaction + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Transactions);
            if (Chk == null)
                MyApp.AppP.Phraze_Transactions = Name_Transactions;
            else
                err += "\n " + Ph_Transactions + " " + _phr_field + ":" + Chk;



            Chk = BasicValidation(Name_Location);
            if (Chk == null)
                MyApp.AppP.Phraze_Location = Name_Location;
            else
                err += "\n " + Ph_Location + " " + _phr_field + ":" + Chk;


            Chk = BasicValidation(Name_Locations);
            if (Chk == null)
                MyApp.AppP.Phraze_Locations = Name_Locations;
            else
                err += "\n " + Ph_Locations + " " + _phr_field + ":" + Chk;




            // Stock has no plural pair, so it is the only entity checked once.
            Chk = BasicValidation(Name_Stock);
            if (Chk == null)
                MyApp.AppP.Phraze_Stock = Name_Stock;
            else
                err += "\n " + Ph_Stock + " " + _phr_field + ":" + Chk;

            //--------------------------------------------------------------


            if (err != "")
            {
                // err starts with a line break, so each failing field appears on its own line
                // below "<Txt_ErrorMsg>:".
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("Txt_ErrorMsg") + ":" + err, MyApp.GetPhraze("Ok"));
                return;
            }


            // Reached only when err is still empty, that is, when all eleven values passed.
            MyApp.RebuildPhrases();

        }



        #region Binded Props


        /// <summary>
        /// These are plain auto-properties and do not go through SetValue, unlike ItemsList-style
        /// properties elsewhere.
        /// </summary>
        public string Ph_Account { get; set; }
        public string Ph_Accounts { get; set; }
        public string Name_Account { get; set; }
        public string Name_Accounts { get; set; }


        public string Ph_Inventory { get; set; }
        public string Ph_Inventories { get; set; }
        public string Name_Inventory { get; set; }
        public string Name_Inventories { get; set; }



        public string Ph_Product { get; set; }
        public string Ph_Products { get; set; }
        public string Name_Product { get; set; }
        public string Name_Products { get; set; }



        public string Ph_Transaction { get; set; }
        public string Ph_Transactions { get; set; }
        public string Name_Transaction { get; set; }
        public string Name_Transactions { get; set; }



        public string Ph_Location { get; set; }
        public string Ph_Locations { get; set; }
        public string Name_Location { get; set; }
        public string Name_Locations { get; set; }



        public string Ph_Stock { get; set; }
        public string Name_Stock { get; set; }


        #endregion


    }



}
