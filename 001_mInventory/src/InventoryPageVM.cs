/*
 * Backs the inventories list page. InventoriesLoader fetches the list, parseResult orders it by
 * MyApp.AppP.InventoriesListSortOption, and the result is shown as ItemsList. Tapping an item
 * opens the add/edit page in edit mode, or otherwise the stock page for that inventory. Both pages
 * report back to HandleItemAddSuccess, which pops the page, leaves edit mode, raises
 * InventoryOperationSuccess and reloads the list from the server. The add and edit permissions are
 * read once, at construction.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;

using Plugin.Share;

namespace mInventory
{

    // ========================================================================
    // Manage Inventories
    // ------------------------------------------------------------------------
    //  Related to InventoriesPage , to manage invntories based on the current
    //  user
    // ========================================================================

    public class InventoryPageVM : BaseVM
    {

        // ========================================================================
        // publics
        // ------------------------------------------------------------------------
        // ========================================================================
        public event EventHandler InventoryOperationSuccess;
        /// <summary>
        /// Holds the most recent loader; each LoadItems call replaces it.
        /// </summary>
        private InventoriesLoader _ItemsLoader;

        private Inventory _slectedItem;
        public string Phraze_PageTitle { get; set; }
        public string Phraze_LstHeadTitle { get; set; }
        public Boolean CouldAddInv { get; set; }
        public Boolean CouldEditInv { get; set; }

        /// <summary>
        /// Decides both what a tap does and whether ToAddEditItem edits toModifyItem or creates a
        /// new inventory.
        /// </summary>
        public Boolean isEditMode { get; set; }




        public ObservableCollection<Inventory> ItemsList
        {
            get { return _itemslist; }
            set { SetValue(ref _itemslist, value); }
        }


        public ICommand ItemClickedCommand
        {
            get
            {
                return new Command<object>((item) =>
                {
                    PlaylistItemSelected(item as Inventory);
                });
            }
        }


        public Inventory SelectedItem
        {
            get { return _slectedItem; }
            set { SetValue(ref _slectedItem, value); }
        }


        public Boolean isModifyItem { get; set; }
        /// <summary>
        /// The inventory the add/edit page works on when isEditMode is true; it is set by a tap in
        /// edit mode.
        /// </summary>
        public Inventory toModifyItem { get; set; }

        public ObservableCollection<Inventory> _itemslist = new ObservableCollection<Inventory>();

        // ========================================================================
        // InventoryPageVM - Early Init
        // ------------------------------------------------------------------------
        //  Set phrases, refresh action and user permissions
        // ========================================================================
        public InventoryPageVM()
        {

            Phraze_PageTitle = MyApp.GetPhraze("PageTitleInvs");
            Phraze_LstHeadTitle = MyApp.GetPhraze("LstTitle_Prs_Stock");
            // Assigned here so that a list refresh goes through RefreshList.
            RefreshListAction = RefreshList;

            // Evaluated once; permission changes show only in a new view model.
            CouldAddInv = MyApp.Rules.CouldAddInventory();
            CouldEditInv = MyApp.Rules.CouldEditInventory();

        }


        // ========================================================================
        // AddItemsTapped
        // ------------------------------------------------------------------------
        // 
        // ========================================================================
        public async void AddItemsTapped(bool force=false)
        {


            // force bypasses the edit-mode guard. A tap in edit mode calls this with force true to
            // open the edit page, while a plain add request in edit mode gets a warning instead.
            if (!force && isEditMode)
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("TurnOffEdtMode"), MyApp.GetPhraze("Ok"));
                return;

            }

            ToAddEditItem();

        }


        // ========================================================================
        // EditModeSwitchClicked
        // ------------------------------------------------------------------------
        // 
        // ========================================================================
        public void EditModeSwitchClicked()
        {
            isEditMode = !isEditMode;
        }



        // ========================================================================
        // LoadItems - Fetching items list
        // ------------------------------------------------------------------------
        //  Loads the list, from the server when requested
        // ========================================================================
        public void LoadItems(bool fromServer)
        {

            // A new loader is made on every call, and parseResult reads the loader that raised
            // it, so a slower earlier load shows its own list.
            _ItemsLoader = new InventoriesLoader();
            // Subscribed before LoadItems, so a result raised during the call is not missed.
            _ItemsLoader.ParsedResultHandler += parseResult;
            _ItemsLoader.LoadItems(fromServer);

        }


        // ========================================================================
        // parseResult (Private) - Parse fetched list :
        // ------------------------------------------------------------------------
        // 
        // ========================================================================
        private void parseResult(object sender, EventArgs e)
        {
            // The sender must be an InventoriesLoader, or the cast throws.
            InventoriesLoader loader = (InventoriesLoader)sender;

            // A null list leaves ItemsList as it is, so after RefreshList it stays null.
            if (loader.ItemsList != null)
            {


                // For names B, A, C, "NameASC" gives A, B, C and "NameDESC" gives C, B, A. Any
                // other option uses the loader's collection in the order it came.
                switch (MyApp.AppP.InventoriesListSortOption)
                {
                    case "NameASC":
                        ItemsList = new ObservableCollection<Inventory>
                           (loader.ItemsList.OrderBy(x => x.inv_name).ToList());
                        break;

                    case "NameDESC":
                        ItemsList = new ObservableCollection<Inventory>
                            (loader.ItemsList.OrderByDescending(x => x.inv_name).ToList());
                        break;


                    case "DateASC":
                        ItemsList = new ObservableCollection<Inventory>
                            (loader.ItemsList.OrderBy(x => x.inv_creation_date).ToList());
                        break;

                    case "DateDESC":
                        ItemsList = new ObservableCollection<Inventory>
                            (loader.ItemsList.OrderByDescending(x => x.inv_creation_date).ToList());
                        break;

                    default:
                        ItemsList = loader.ItemsList;
                        break;
                }




            }

        }



        // ========================================================================
        // Toggle Items list bye SELECTED
        // ------------------------------------------------------------------------
        // 
        // ========================================================================
        public async void PlaylistItemSelected(Inventory _item)
        {

            // Null items and items that are not viewable are ignored, but the selection is still
            // cleared below.
            if (_item != null && _item.IsViewable)
            {

                if (isEditMode)
                {
                    isModifyItem = true;
                    toModifyItem = _item;

                    // isEditMode is true here, so ToAddEditItem picks toModifyItem.
                    AddItemsTapped(true);

                }
                else
                {
                    //Its for PICK Stock List based on Current Inventory:
                    InventoryStockPage _chkPage = new InventoryStockPage();
                    var _vm = _chkPage.BindingContext as InventoryStockPageVM;

                    // Leaving the stock page goes through the same handler as a save, so the page
                    // is popped and the list reloads from the server.
                    _vm.UserExitHandler += HandleItemAddSuccess;


                    // When Init fails, an alert is shown and the page is not pushed; the early
                    // return also skips clearing SelectedItem.
                    bool _checkload = _chkPage.Init(_item);


                    if (!_checkload)
                    {
                        await NavHelper.DisplayAlert(
                        MyApp.GetPhraze("Error"),
                        MyApp.GetPhraze("GenericError", "IPVM_PIS"),
                        MyApp.GetPhraze("Ok"));

                        return;

                    }

                    await NavHelper.PushAsync(_chkPage, false);


                }

            }


            SelectedItem = null;


        }







        // ========================================================================
        // ToAddEditItem - Opens add (or modify) page
        // ------------------------------------------------------------------------
        //  Open page and inject with the current or a created new object
        // ========================================================================
        private async void ToAddEditItem()
        {

            try
            {

                // In edit mode the chosen inventory is edited; otherwise a new Inventory marked
                // isNewInventory is created.
                Inventory _target = (isEditMode) ? toModifyItem : new Inventory { isNewInventory = true };

                AddPageInventory _addPage = new AddPageInventory();
                _addPage.ConfigurePage(_target);
                AddInventoryPageVM _vm = _addPage.BindingContext as AddInventoryPageVM;
                // The page and its view model are given the same target object.
                _vm.Init(_target);
                _vm.ItemAddSucess += HandleItemAddSuccess;

                await NavHelper.PushAsync(_addPage,false);

            }
            catch (Exception e)
            {

            }




        }






        // ========================================================================
        // HandleItemAddSuccess
        // ------------------------------------------------------------------------
        // 
        // ========================================================================
        private async void HandleItemAddSuccess(object sender, EventArgs e)
        {


            // Closes the pushed add/edit or stock page before refreshing.
            await NavHelper.PopAsync();

            if (isEditMode)
                isEditMode = false;

            // Raised before the reload starts, so listeners see the event before the list changes.
            InventoryOperationSuccess?.Invoke(this, EventArgs.Empty);

            // Reloads from the server so that the change just saved appears.
            LoadItems(true);



        }

        // ========================================================================
        // RefreshList
        // ------------------------------------------------------------------------
        //  refresh list :
        // ========================================================================
        private void RefreshList()
        {

            // The list is cleared first and then filled again from the loader's non-server source.
            ItemsList = null;
            LoadItems(false);


        }


    }



}
