/*
 * Fills ItemsList with the selected account's inventories and raises ParsedResultHandler once the
 * list is ready. LoadItems(false) copies the cached MyApp.Inventories when it is set and falls
 * back to the server when it is null; LoadItems(true) goes straight to the server. A server reply
 * reaches ResponseCallBack_Success, which refreshes both ItemsList and the cache before raising
 * the event. On a cached load the event fires inside LoadItems itself, so handlers must be
 * attached before the call. A server load also needs MyApp.SelectedAccount to be set.
 */
using Newtonsoft.Json;
using mInventory.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace mInventory
{
    public class InventoriesLoader : ContentPage
    {
        public App MyApp = Application.Current as App;
        public ObservableCollection<Inventory> ItemsList;
        public event EventHandler ParsedResultHandler;

        public InventoriesLoader() : base()
        {
        }

        public void LoadItems(Boolean fromServer)
        {
            if (fromServer)
            {
                LoadItemsServer();
            }
            else
            {
                if (MyApp.Inventories != null)
                {
                    ItemsList = new ObservableCollection<Inventory>(MyApp.Inventories);
                    if (ParsedResultHandler != null)
                    {
                        ParsedResultHandler(this, EventArgs.Empty);
                    }
                }
                else
                {
                    LoadItemsServer();
                }
            }
        }

        private void LoadItemsServer()
        {
            // Both the account id and the user id are sent, unlike the product and location
            // loaders, which send only the account id.
            BaseSentInventoryObject SentItem = new BaseSentInventoryObject
            {
                AccountID = MyApp.SelectedAccount.ac_id,
                ID = MyApp.UserID,
                Action = Keys.ServerGetInventoriesAndStockKey
            };

            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, SentItem, true, "Return_Inventory", false);
        }
        public void TimoutCallBack()
        {
        }

        public void ResponseCallBack_Success(String msg, Object e)
        {
            // A reply of any other type is dropped here, and the event is not raised.
            var data = e as BaseReturnInventory;
            if (data == null)
            {
                return;
            }

            // An account with no inventories clears the cache to null, so the next cached load
            // asks the server again. ItemsList is emptied.
            if (data.message == "No_Inventories_ForAccount")
            {
                MyApp.Inventories = null;
                ItemsList = new ObservableCollection<Inventory>();
            }
            else
            {
                ItemsList = new ObservableCollection<Inventory>(data.data);
                MyApp.Inventories = data.data;
            }

            if (ParsedResultHandler != null)
            {
                ParsedResultHandler(this, EventArgs.Empty);
            }
        }

        public void ResponseCallBack_Fail(String msg)
        {
        }
    }
}
