/*
 * Fills ItemsList with the selected account's products and raises ParsedResultHandler once the
 * list is ready. LoadItems(false) copies the cached MyApp.Products when it is set and falls back
 * to the server when it is null; LoadItems(true) goes straight to the server. A server reply
 * reaches ResponseCallBack_Success, which refreshes ItemsList and the cache before raising the
 * event. ModelUpdate edits that same cached array between loads. On a cached load the event fires
 * inside LoadItems, so handlers must be attached first.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using mInventory.Services;

namespace mInventory
{
    public class ProductsLoader
    {
        public App MyApp = Application.Current as App;
        public ObservableCollection<Product> ItemsList;
        private ContentPage ParentPage;

        public event EventHandler ParsedResultHandler;

        public ProductsLoader()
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
                if (MyApp.Products != null)
                {
                    ItemsList = new ObservableCollection<Product>(MyApp.Products);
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
            // Only the account id is sent. MyApp.SelectedAccount must not be null.
            BaseSentProductObject SentItem = new BaseSentProductObject
            {
                AccountID = MyApp.SelectedAccount.ac_id,
                Action = Keys.ServerGetProductsActionKey
            };
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, SentItem, true, "Return_Product", false);

        }
        public void TimoutCallBack()
        {
        }

        public void ResponseCallBack_Success(String msg, Object e)
        {
            // A reply of any other type is dropped, and the event is not raised.
            var data = e as BaseReturnProduct;
            if (data == null)
            {
                return;
            }

            // An account with no products clears the cache to null and empties ItemsList; the
            // handler below still fires.
            if (data.message == "No_Products_ForAccount")
            {
                MyApp.Products = null;
                ItemsList = new ObservableCollection<Product>();
            }
            else
            {
                ItemsList = new ObservableCollection<Product>(data.data);
                MyApp.Products = data.data;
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
