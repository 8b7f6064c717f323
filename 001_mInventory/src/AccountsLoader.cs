/*
 * Fetches the signed-in user's account list, either from the App.Accounts cache or from the
 * server, and exposes it as an ObservableCollection in ItemsList. LoadItems picks the source. A
 * server load goes through App.Server.SendServerRequest with this object's callbacks, and the
 * success callback refreshes both ItemsList and the cache. Listeners must subscribe to
 * ParsedResultHandler before calling LoadItems, because the cached path raises it synchronously.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Loads the user's accounts from the App cache or the server, the same flow as the other
    /// loaders.
    /// </summary>
    public class AccountsLoader
    {
        public App MyApp = Application.Current as App;
        public ObservableCollection<Account> ItemsList;

        public event EventHandler ParsedResultHandler;

        public AccountsLoader(RulesManager rm)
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
                // A null cache means nothing has been loaded yet, or the last reply reported no
                // accounts, so the server is asked again.
                if (MyApp.Accounts != null)
                {
                    ItemsList = new ObservableCollection<Account>(MyApp.Accounts);
                    ParsedResultHandler?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    LoadItemsServer();
                }
            }
        }

        private void LoadItemsServer()
        {
            GenericID_Action SentItem = new GenericID_Action
            {
                ID = MyApp.UserID,
                Action = Keys.ServerGetAccountsActionKey
            };
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, SentItem, true, "Return_Account", false);
        }

        public void TimoutCallBack()
        {
        }

        public void ResponseCallBack_Success(String msg, Object e)
        {
            var data = e as BaseReturnAccount;
            // A reply of any other type returns without raising ParsedResultHandler.
            if (data == null)
            {
                return;
            }

            // A user with no accounts clears the cache and leaves ItemsList null.
            if (data.message == "No_Accounts_ForUser")
            {
                MyApp.Accounts = null;
            }
            else
            {
                ItemsList = new ObservableCollection<Account>(data.Accounts);
                MyApp.Accounts = data.Accounts;
            }

            // Raised in both branches; after a no-accounts reply a reused loader keeps its
            // previous ItemsList.
            ParsedResultHandler?.Invoke(this, EventArgs.Empty);
        }

        public void ResponseCallBack_Fail(String msg)
        {
        }
    }
}
