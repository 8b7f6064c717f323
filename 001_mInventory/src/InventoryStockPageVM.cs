/*
 * Backs an inventory's stock list. Init takes an Inventory, records the add and edit permissions
 * from MyApp.Rules, and fills ItemsList through SetList using the stored sort option. Tapping add,
 * or tapping an editable row, opens AddStockItemPage with this view model, after setting
 * isModifyAction and SelectedItemToModify to mark a new entry or an edit. After a successful add,
 * or after buffered stock is approved, the page is popped and InventoriesLoader reloads.
 * refreshCurrentList then rebuilds the list from MyApp's copy of the same inventory id. Leaving
 * the inventory sends a removal request and raises UserExitHandler when the server reports
 * success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class InventoryStockPageVM : BaseVM
    {
        public string Ph_PageTitle { get; set; }
        public string Ph_ProductStock { get; set; }
        public string Ph_TotalStock { get; set; }
        public event EventHandler UserExitHandler;

        int _InventoryStockNum;
        Stock _slectedItem;
        
        /// <summary>
        /// refreshCurrentList replaces this with the reloaded object each time the lookup succeeds,
        /// so later calls read the copy fetched for the same inv_id.
        /// </summary>
        public Inventory _Inventory { get; set; }
        InventoriesLoader _inventoriesLoader;
		ObservableCollection<Stock> _itemslist;
        /// <summary>
        /// Set before the add/edit page opens: null with isModifyAction false for a new entry, or
        /// the tapped Stock with isModifyAction true for an edit.
        /// </summary>
        public Stock SelectedItemToModify { get; set; }
        public bool isModifyAction { get; set; }
        /// <summary>
        /// Both flags are set only in Init from MyApp.Rules for the given inventory. canEdit also
        /// gates PlaylistItemSelected.
        /// </summary>
        public bool canAdd { get; set; }
        public bool canEdit { get; set; }
        
        public ObservableCollection<Stock> ItemsList
        {
            get { return _itemslist; }
            set { SetValue(ref _itemslist, value); }
        }

        /// <summary>
        /// The bound parameter is expected to be a Stock; ToProductDetails ignores anything else.
        /// </summary>
        public ICommand ProductDetailsCommand => new Command(ToProductDetails);

        public ICommand ItemClickedCommand
		{
			// The row's Stock is passed on. A parameter that is not a Stock becomes null, and
			// PlaylistItemSelected then returns early.
			get { return new Command(item => PlaylistItemSelected(item as Stock)); }
        }

        public Stock SelectedItem
        {
            get { return _slectedItem; }
            set { SetValue(ref _slectedItem, value); }
        }

        public int InventoryStockNum
        {
            get { return _InventoryStockNum; }
            set { SetValue(ref _InventoryStockNum, value); }
        }

        public InventoryStockPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleInvStock");
            Ph_ProductStock = MyApp.GetPhraze("ProductStock");
            Ph_TotalStock = MyApp.GetPhraze("TotalStock");

            // Hands RefreshList to the inherited RefreshListAction, so the base can trigger a full
            // reload of this list.
            RefreshListAction = new Action(RefreshList);
        }

        public void OnAppearing()
        {
            // Cleared each time the page shows, so no edit flag remains from a previous visit to
            // the add/edit page.
            isModifyAction = false;
        }

        public void Init(Inventory _inventory)
        {  
            _Inventory = _inventory;
            canAdd = MyApp.Rules.CouldAddStock(_inventory);
            canEdit = MyApp.Rules.CouldEditStock(_inventory);
            // SetList ignores a null inv_stock, which leaves ItemsList as it was.
            // refreshCurrentList handles the null case explicitly.
            SetList(_inventory.inv_stock);
            InventoryStockNum = _inventory.InventoryStockNum;
        }

        void SetList(Stock[] inv_stock)
        {
            if (inv_stock != null)
            {
                ObservableCollection<Stock> _items = new ObservableCollection<Stock>(inv_stock);

                // An unknown or unset option falls to default and keeps the array order. Example:
                // products "Bolt" and "Axe" give Axe, Bolt under NameASC and Bolt, Axe under
                // NameDESC.
                switch (MyApp.AppP.StockListSortOption)
                  {
                      default:
                          ItemsList = new ObservableCollection<Stock>(_items);
                          break;
                      case "NameASC":
                          this.ItemsList = new ObservableCollection<Stock>(_items.OrderBy(x => x.ProductName).ToList());
                          break;
                      case "NameDESC":
                          this.ItemsList = new ObservableCollection<Stock>(_items.OrderByDescending(x => x.ProductName).ToList());
                          break;
                      case "DateASC":
                          this.ItemsList = new ObservableCollection<Stock>(_items.OrderByDescending(x => x.ProductQuantity).ToList());
                          break;
                      case "DateDESC":
                          this.ItemsList = new ObservableCollection<Stock>(_items.OrderBy(x => x.ProductQuantity).ToList());
                          break;
                  }
            }
        }

        public void Add_Handle_Tapped()
        {
            isModifyAction = false;
            // A null selection together with isModifyAction false makes the next page create a new
            // Stock rather than edit one.
            SelectedItemToModify = null;
            ToAddModifyStockPahe();
        }

        async void ToAddModifyStockPahe()
        {
            AddStockItemPage addStockItemPage = new AddStockItemPage();
            AddStockItemPageVM addStockItemPageVM = addStockItemPage.BindingContext as AddStockItemPageVM;
            // Subscribed before navigating, so HandleItemAddSuccess can pop and reload when the
            // page reports success. Each visit creates a new page and a new subscription.
            addStockItemPageVM.ItemAddSucess += HandleItemAddSuccess;
            addStockItemPage.Init(this);
            await NavHelper.PushAsync(addStockItemPage, false);
        }

        public void PlaylistItemSelected(Stock _item)
        {
            // Editing needs a row, the account-level add rule and canEdit from Init; if any of
            // these fails, the tap does nothing.
            if (_item == null || !MyApp.Rules.CouldAddStock_Account() || !canEdit)
                return;

            isModifyAction = true;
            SelectedItemToModify = _item;
            ToAddModifyStockPahe();
            // Cleared after navigation starts, so tapping the same row again raises a new
            // selection.
            SelectedItem = null;
        }
        
        // Reload stock data and refresh the view
        public void RefreshInvStockData()
        {
            // Refresh the view
            _inventoriesLoader = new InventoriesLoader();
            // refreshCurrentList is subscribed before LoadItems so the parsed result is not
            // missed. Each refresh builds a new loader with its own subscription.
            _inventoriesLoader.ParsedResultHandler += refreshCurrentList;
            _inventoriesLoader.LoadItems(true);
        }

        public async void Resolve_Buffer_Handle_Clicked()
        {
            // Without a pending buffer there is nothing to approve, so no page opens.
            if (!_Inventory.has_stock_buffer)
                return;

            ApprovalsPage approvalsPage = new ApprovalsPage();
            ApprovalsPageVM approvalsPageVM = approvalsPage.BindingContext as ApprovalsPageVM;
            approvalsPageVM.Init(_Inventory);
            // After an approve or deny, the approvals page is popped and the stock is reloaded so
            // the resolved entries appear in the list.
            approvalsPageVM.StockApproveDenySHandler += async (object source, EventArgs args) =>
            {
                await NavHelper.PopAsync();
                RefreshInvStockData();
            };
            await NavHelper.PushAsync(approvalsPage ,false);
        }

        async void HandleItemAddSuccess(object sender, EventArgs e)
        {
            await NavHelper.PopAsync();
            RefreshInvStockData();
        }

        public async void refreshCurrentList(object sender, EventArgs e)
        {
            // Looks up the reloaded inventory by the current id. A null result means it is no
            // longer in MyApp's list, so the user is asked to refresh and the list is left
            // untouched.
            Inventory refreshedInv = MyApp.ReturnMyInv(_Inventory.inv_id);
            
            if (refreshedInv != null)
            {
                _Inventory = refreshedInv;

                // A null stock array clears both the list and the total, since SetList alone would
                // keep the old rows.
                if (_Inventory.inv_stock != null)
                {
                    SetList(_Inventory.inv_stock);
                    InventoryStockNum = _Inventory.InventoryStockNum;
                }
                else
                {
                    ItemsList = null;
                    InventoryStockNum = 0;
                }
            }
            else
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("PlzRefreshStockLst"), MyApp.GetPhraze("Ok"));
            }
        }

        public void ToProductDetails(object e)
        {
            // Stock carries only ProductID, so the Product must be looked up. When MyApp.Products
            // is null, products are loaded first and the lookup runs in the loader's callback.
            Stock stock = e as Stock;

            if (stock != null)
            {
                if (MyApp.Products == null)
                {
                    ProductsLoader loader = new ProductsLoader();
                    loader.ParsedResultHandler += (object sender, EventArgs object_e) =>
                    {
                        toProductFunc(stock.ProductID);
                    };
                    loader.LoadItems(true);
                }
                else
                    toProductFunc(stock.ProductID);
            }
        }

        void toProductFunc(int pr_id)
        {
            // An unknown id sends no message, so the tap has no visible effect.
            Product product = MyApp.ReturnProduct(pr_id);

            if (product != null)
            {
                // ProductModifySuccess is attached to the product before it is handed to whatever
                // subscribes to InitProductAddModify.
                product.successCallback = ProductModifySuccess;
                MessagingCenter.Send<object, Product>(this, "InitProductAddModify", product);
            }
            
        }
        
        // Need to update&refresh the Product & List & Stock
        public async void ProductModifySuccess()
        {
            // Warns before popping so the user knows the product and stock list still need a
            // refresh; nothing is reloaded here.
            await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("ProductNeedRefresh"), MyApp.GetPhraze("Ok"));
            await NavHelper.PopAsync();
        }
        void RefreshList()
        {
            // Empties the view and the total first, then refreshCurrentList looks the inventory up
            // again and refills them.
            ItemsList = null;
            InventoryStockNum = 0;
            refreshCurrentList(this, EventArgs.Empty);
        }

        public async void OnLeaveInvTapped()
        {
            if (await NavHelper.DisplayAlert( MyApp.GetPhraze("Attention"),
                                              MyApp.GetPhraze("DelInventConfMe"),
                                              MyApp.GetPhraze("Yes"),
                                              MyApp.GetPhraze("Cancel")))
            {
                // Please Do Not allow Inventory Creator to leave inventory
                if (MyApp.UserID == MyApp.SelectedAccount.ac_creator_id)
                    return;
                
                // Identifies the inventory by id and the leaving user by email for the server's
                // removal action.
                AddUserSentObject newQuery = new AddUserSentObject
                {
                    ItemID = _Inventory.inv_id,
                    Email = MyApp.UserEmail,
                    Action = Keys.ServerDelUserFromInv
                };

                // On success UserExitHandler is raised, so subscribers learn that the user has
                // left this inventory.
                MyApp.Server.SendServerRequest(
                   () => TimoutCallBack(),
                   (msg, e) => ResponseCallBack_Success(msg, e),
                   (msg) => ResponseCallBack_Fail(msg), newQuery);
            }
        }

        public void TimoutCallBack()
        {

        }

        public void ResponseCallBack_Success(string msg, object e)
        {
            UserExitHandler?.Invoke(this, EventArgs.Empty);
        }
        
        public void ResponseCallBack_Fail(string msg)
        {

        }
    }
}
