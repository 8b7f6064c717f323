/*
 * Exposes persisted application settings as typed properties backed by the Properties dictionary
 * of the running App. Each getter returns null, or false for VerboseMode, when its key is absent.
 * Setters store non-null values and start SavePropertiesAsync without awaiting it. The sort and
 * view options take their keys from Keys, while the phrase texts, verbose flag and Dropbox token
 * use literal key strings. Apart from the App reference an instance holds no state, so any number
 * of instances read and write the same shared dictionary.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using FFImageLoading;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace mInventory
{
    public class AppPropertiesManager
    {
        /// <summary>
        /// Captured once when the instance is created. If the running application is not an App,
        /// this is null and every property access then throws NullReferenceException.
        /// </summary>
        public App MyApp = Xamarin.Forms.Application.Current as App;

        /// <summary>
        /// The getter's cast expects a string under the key, so any other stored type throws
        /// InvalidCastException.
        /// </summary>
        public string ProductsPhotoViewOption
        {
            get  { if (MyApp.Properties.ContainsKey(Keys.ProductsPhotoViewKey)) {
                    return (string)MyApp.Properties[Keys.ProductsPhotoViewKey];
                 }
                 else {
                     return null;
                 }

            }
            // A non-null value is stored and saved. Null removes the key but skips
            // SavePropertiesAsync, so the removal reaches storage only when some later save runs.
            set  {
                    if (value != null) { 
                            MyApp.Properties[Keys.ProductsPhotoViewKey] = value; 
                            // Not awaited, so the setter returns before the write finishes, and a
                            // failure in the save is not observed here.
                            MyApp.SavePropertiesAsync(); 
                                       }
                    else {
                            MyApp.Properties.Remove(Keys.ProductsPhotoViewKey);
                         }
                 }
        } 

        // StockListSortOption
        public string StockListSortOption
        {
            get  { if (MyApp.Properties.ContainsKey(Keys.StockListSortKey)) {
                    // Returns the raw stored string; nothing here checks it against a set of
                    // allowed sort values.
                    return (string)MyApp.Properties[Keys.StockListSortKey];
                 }
                 else {
                     return null;
                 }

            }
            // Same store-or-remove rule as ProductsPhotoViewOption: only a non-null value triggers
            // a save.
            set  {
                    if (value != null) { 
                        MyApp.Properties[Keys.StockListSortKey] = value; 
                        MyApp.SavePropertiesAsync(); 
                    }
                    else {
                            MyApp.Properties.Remove(Keys.StockListSortKey);
                    }   
            }
        }
        // ProductsListSortOption
        public string ProductsListSortOption
        {
            get  { if (MyApp.Properties.ContainsKey(Keys.ProductsListSortKey)) {
                    return (string)MyApp.Properties[Keys.ProductsListSortKey];
                 }
                 else {
                     return null;
                 }

            }
            // Follows the same rule: null removes the key without saving.
            set  {
                    if (value != null) { 
                        MyApp.Properties[Keys.ProductsListSortKey] = value; 
                        MyApp.SavePropertiesAsync(); 
                    }
                    else {
                            MyApp.Properties.Remove(Keys.ProductsListSortKey);
                    }   
            }
        }
        // LocationsListSortOption
        public string LocationsListSortOption
        {
            get  { if (MyApp.Properties.ContainsKey(Keys.LocationsListSortKey)) {
                    return (string)MyApp.Properties[Keys.LocationsListSortKey];
                 }
                 else {
                     return null;
                 }

            }
            // Same rule again: store and save a non-null value, remove silently on null.
            set  {
                    if (value != null) { 
                        MyApp.Properties[Keys.LocationsListSortKey] = value; 
                        MyApp.SavePropertiesAsync(); 
                    }
                    else {
                            MyApp.Properties.Remove(Keys.LocationsListSortKey);
                    }   
            }
        }
        // CombinedListSortOption
        public string CombinedListSortOption
        {
            get  { if (MyApp.Properties.ContainsKey(Keys.CombinedListSortKey)) {
                    return (string)MyApp.Properties[Keys.CombinedListSortKey];
                 }
                 else {
                     return null;
                 }

            }
            // Same store-or-remove rule, with a save only for non-null values.
            set  {
                    if (value != null) { 
                        MyApp.Properties[Keys.CombinedListSortKey] = value; 
                        MyApp.SavePropertiesAsync(); 
                    }
                    else {
                            MyApp.Properties.Remove(Keys.CombinedListSortKey);
                    }   
            }
        }
        // InventoriesListSortOption
        public string InventoriesListSortOption
        {
            get  { if (MyApp.Properties.ContainsKey(Keys.InventoriesListSortKey)) {
                    return (string)MyApp.Properties[Keys.InventoriesListSortKey];
                 }
                 else {
                     return null;
                 }

            }
            // Same store-or-remove rule as the other sort options.
            set  {
                    if (value != null) { 
                        MyApp.Properties[Keys.InventoriesListSortKey] = value; 
                        MyApp.SavePropertiesAsync(); 
                    }
                    else {
                            MyApp.Properties.Remove(Keys.InventoriesListSortKey);
                    }   
            }
        }
        // VerboseMode
        public bool VerboseMode {
            get {
                    // The key check runs first, so an absent key yields false without reading. A
                    // present value that is not a bool makes the unboxing cast throw
                    // InvalidCastException.
                    return  ( MyApp.Properties.ContainsKey("VerboseMode") && (bool) MyApp.Properties["VerboseMode"]) ;
            }
            set {
                    // Only true is ever stored, so the dictionary never holds false for this key.
                    // False removes the key, and that removal is not followed by a save.
                    if (value) { MyApp.Properties["VerboseMode"]= true; MyApp.SavePropertiesAsync(); }
                    else {
                           // false or null
                           MyApp.Properties.Remove("VerboseMode");
                         }
            }
        }        
        // Phraze_Account
        public string Phraze_Account
        {
            // Returns null when PH_Account is absent; otherwise it returns the stored string as
            // is.
            get { if (MyApp.Properties.ContainsKey("PH_Account")) { return (string)MyApp.Properties["PH_Account"];} else { return null; } }
            // Unlike the sort options, this setter saves after both storing and removing, so
            // clearing with null is persisted too.
            set { if (value != null) {MyApp.Properties["PH_Account"] = value;} else {MyApp.Properties.Remove("PH_Account");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Accounts
        public string Phraze_Accounts
        {
            get { if (MyApp.Properties.ContainsKey("PH_Accounts")) { return (string)MyApp.Properties["PH_Accounts"];} else { return null; } }
            // Same pattern as Phraze_Account: store or remove, then save either way.
            set { if (value != null) {MyApp.Properties["PH_Accounts"] = value;} else {MyApp.Properties.Remove("PH_Accounts");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Inventory
        public string Phraze_Inventory
        {
            get { if (MyApp.Properties.ContainsKey("PH_Inventory")) { return (string)MyApp.Properties["PH_Inventory"];} else { return null; } }
            set { if (value != null) {MyApp.Properties["PH_Inventory"] = value;} else {MyApp.Properties.Remove("PH_Inventory");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Inventories
        public string Phraze_Inventories
        {
            get { if (MyApp.Properties.ContainsKey("PH_Inventories")) { return (string)MyApp.Properties["PH_Inventories"];} else { return null; } }
            // Same store-or-remove-then-save pattern as the other phrase properties.
            set { if (value != null) {MyApp.Properties["PH_Inventories"] = value;} else {MyApp.Properties.Remove("PH_Inventories");}  MyApp.SavePropertiesAsync(); } 
        }        
        // Phraze_Product
        public string Phraze_Product
        {
            get { if (MyApp.Properties.ContainsKey("PH_Product")) { return (string)MyApp.Properties["PH_Product"];} else { return null; } }
            set { if (value != null) {MyApp.Properties["PH_Product"] = value;} else {MyApp.Properties.Remove("PH_Product");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Products
        public string Phraze_Products
        {
            get { if (MyApp.Properties.ContainsKey("PH_Products")) { return (string)MyApp.Properties["PH_Products"];} else { return null; } }
            // The save runs after either branch, so assigning null clears the stored text
            // persistently.
            set { if (value != null) {MyApp.Properties["PH_Products"] = value;} else {MyApp.Properties.Remove("PH_Products");}  MyApp.SavePropertiesAsync(); } 
        }        
        // Phraze_Transaction
        public string Phraze_Transaction
        {
            get { if (MyApp.Properties.ContainsKey("PH_Transaction")) { return (string)MyApp.Properties["PH_Transaction"];} else { return null; } }
            set { if (value != null) {MyApp.Properties["PH_Transaction"] = value;} else {MyApp.Properties.Remove("PH_Transaction");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Transactions
        public string Phraze_Transactions
        {
            get { if (MyApp.Properties.ContainsKey("PH_Transactions")) { return (string)MyApp.Properties["PH_Transactions"];} else { return null; } }
            set { if (value != null) {MyApp.Properties["PH_Transactions"] = value;} else {MyApp.Properties.Remove("PH_Transactions");}  MyApp.SavePropertiesAsync(); } 
        }        
        // Phraze_Location
        public string Phraze_Location
        {
            get { if (MyApp.Properties.ContainsKey("PH_Location")) { return (string)MyApp.Properties["PH_Location"];} else { return null; } }
            set { if (value != null) {MyApp.Properties["PH_Location"] = value;} else {MyApp.Properties.Remove("PH_Location");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Locations
        public string Phraze_Locations
        {
            get { if (MyApp.Properties.ContainsKey("PH_Locations")) { return (string)MyApp.Properties["PH_Locations"];} else { return null; } }
            // Same pattern: null removes PH_Locations and the removal is saved.
            set { if (value != null) {MyApp.Properties["PH_Locations"] = value;} else {MyApp.Properties.Remove("PH_Locations");}  MyApp.SavePropertiesAsync(); } 
        }
        // Phraze_Stock
        public string Phraze_Stock
        {
            get { if (MyApp.Properties.ContainsKey("PH_Stock")) { return (string)MyApp.Properties["PH_Stock"];} else { return null; } }
            set { if (value != null) {MyApp.Properties["PH_Stock"] = value;} else {MyApp.Properties.Remove("PH_Stock");}  MyApp.SavePropertiesAsync(); } 
        }
        // DropBoxAccessToken
        public string DropBoxAccessToken
        {
            // The token sits in the same Properties dictionary as every other setting, under the
            // key MyDropboxToken.
            get { if (MyApp.Properties.ContainsKey("MyDropboxToken")) { return (string)MyApp.Properties["MyDropboxToken"];} else { return null; } }
            // Assigning null removes the stored token and saves that removal.
            set { if (value != null) {MyApp.Properties["MyDropboxToken"] = value;} else {MyApp.Properties.Remove("MyDropboxToken");}  MyApp.SavePropertiesAsync(); } 
        }    

                        
    }
}
