/*
 * Shows the selected account's transactions, fetches them from the server and asks the server to
 * export them. LoadData uses the MyApp.Transactions cache when it is set and otherwise calls
 * LoadItemsServer. The isExport flag is shared state: ExportClicked sets it before
 * LoadItemsServer, which reads it to choose the action key, and each callback path resets it to
 * false. Tapping an item or picking a search result pushes a TransactionDetails page bound to that
 * transaction.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class TransactionsPageVM : BaseVM
    {
        private Transaction _slectedItem;
        bool isExport;
        public string Ph_PageTitle { get; set; }
        ObservableCollection<Transaction> _itemslist = new ObservableCollection<Transaction>();
        public ObservableCollection<Transaction> ItemsList
        {
            get { return _itemslist; }
            set { SetValue(ref _itemslist, value); }
        }

        public ICommand ItemClickedCommand
        {
            get
            {
                // The parameter is cast with "as", so a parameter that is not a Transaction
                // arrives as null and is ignored.
                return new Command((object item) => PlaylistItemSelected(item as Transaction));
            }
        }

        public Transaction SelectedItem
        {
            get { return _slectedItem; }
            set
            {
                SetValue(ref _slectedItem, value);
            }
        }

        public TransactionsPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("Ph_Transactions");
            // Wires ToSearchAction into the SearchAction delegate, which this class does not
            // declare.
            SearchAction = ToSearchAction;
        }
        

        public void LoadData()
        {
            // A non-null cache is used even when it is empty. Null, which includes the case
            // cleared by the "No_Transactions_ForAccount" reply, triggers a server fetch instead.
            if (MyApp.Transactions != null)
            {
                ItemsList = new ObservableCollection<Transaction>(MyApp.Transactions);
            }
            else
            {
                LoadItemsServer();
            }
        }

        public async void PlaylistItemSelected(Transaction _item)
        {
            if (_item == null)
            {
                return;
            }

            TransactionDetails detailsPage = new TransactionDetails
            {
                BindingContext = _item
            };
            await NavHelper.PushAsync(detailsPage, false);
            // Clears the selection after the push has been awaited, so choosing the same item
            // again changes SelectedItem again.
            SelectedItem = null;
        }

        public async void ExportClicked()
        {
            // A null or empty list shows an alert and sends no export request.
            if (ItemsList == null || ItemsList.Count <= 0)
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("NoTrToTransport"), MyApp.GetPhraze("Ok"), null);

                return;
            }

            bool answer = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("TrListExportMsg"), MyApp.GetPhraze("ExpList"), MyApp.GetPhraze("Cancel"));

            if (answer)
            {
                // Must be set before LoadItemsServer, because that method reads the flag to choose
                // between the export and fetch actions.
                isExport = true;
                LoadItemsServer();
            }
        }

        public void LoadItemsServer()
        {
            var act = isExport ? Keys.ServerExportTransactionsKey : Keys.ServerGetTransactionsKey;
            BaseTRSentObject s = new BaseTRSentObject
            {
                Email = MyApp.UserEmail,
                AccountID = MyApp.SelectedAccount.ac_id,
                Action = act
            };

            // Only the normal fetch passes true and "Return_Transaction". The export request
            // passes false and null instead.
            if (isExport)
            {
                MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, s, false, null, false);
              
            }
            else
            {
                MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, s, true, "Return_Transaction", false);
            }
        }

        public void TimoutCallBack()
        {
            isExport = false;
        }

        public void ResponseCallBack_Success(string msg, object e)
        {
            // In export mode the response payload is ignored and the list stays as it is. Only the
            // flag is cleared.
            if (!isExport)
            {
                BaseTRReturnObject result = e as BaseTRReturnObject;

                // A payload that is not a BaseTRReturnObject leaves both the cache and the list
                // unchanged.
                if (result == null) { return; }
                // This server message clears the cache and empties the shown list.
                if (result.message == "No_Transactions_ForAccount")
                {
                    MyApp.Transactions = null;
                    ItemsList = new ObservableCollection<Transaction>();
                    return;
                }
                // The cache and the shown list are replaced together, with the list built as a new
                // collection from result.data.
                MyApp.Transactions = result.data;
                ItemsList = new ObservableCollection<Transaction>(result.data);                
            }
            else
            {
                isExport = false;
            }
        }

        public void ResponseCallBack_Fail(string msg)
        {
            isExport = false;
        }

        public async void ToSearchAction()
        {
            // Only a null list stops the search. An empty list still opens the search page.
            if (ItemsList == null) { return; }
            SearchPage searchPage = new SearchPage();

            SearchPageVM searchVM = searchPage.BindingContext as SearchPageVM;
            SearchParamsObject param = new SearchParamsObject
            {
                SearchType = "Transaction",
                ItemsList = ItemsList
            };
            searchVM.Init(param);

            // A new SearchPage, and with it a new handler subscription, is created on each search.
            searchVM.SearchResultHandler += OnSearchResult;

            await NavHelper.PushAsync(searchPage, false);
        }

        public async void OnSearchResult(object sender, EventArgs e)
        {
            // The search page is popped before the details page is pushed, so the search page is
            // gone when the details page opens.
            await NavHelper.PopAsync();
            var result = sender as SearchObject;
            // Looks up the result by tr_id. When nothing matches, Find returns null and
            // PlaylistItemSelected does nothing.
            var s = ItemsList.ToList().Find(x => x.tr_id == result.ID);
            PlaylistItemSelected(s);
        }
    }
}
