/*
 * Drives a location browser. Init shows one Location, lists its child locations and then its
 * products, each group sorted by the combined sort option, and builds LocationsNavTree as the
 * chain from the root down to that location. Tapping a child location re-runs Init on the same
 * view model. Products and the edit icon are handed through MessagingCenter to add/modify pages,
 * with a success callback attached. After a change, ProductAddModifySuccess or
 * LocationAddModifySuccess pops the page when needed, reloads products or locations, and calls
 * Init again. Existing products and locations are moved here by sending a modify request whose
 * location or parent id is this location.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using mInventory.Interfaces;
using Xamarin.Forms;

namespace mInventory
{
    public class LocationContentPageVM : BaseVM
    {
        public string Ph_PageTitle { get; set; }
        public string Ph_ProductStock { get; set; }
        public string Ph_TotalStock { get; set; }

        /// <summary>
        /// Raised at the end of each successful Init, with LocationsNavTree passed as the sender
        /// instead of this view model.
        /// </summary>
        public event EventHandler SubLocationClicked;

        string _PageTitle;
        bool _isSubLocListVisible;
        
        /// <summary>
        /// After SetNavTree finishes, ordered root first with the shown location last.
        /// </summary>
        public List<Location> LocationsNavTree;
        public Location ThisLocation { get; set; }
        ObservableCollection<IListItem> _itemslist;
        

        public string PageTitle
        {
            get { return _PageTitle; }
            set { SetValue(ref _PageTitle, value); }
        }
        public bool isSubLocListVisible
        {
            get { return _isSubLocListVisible; }
            set { SetValue(ref _isSubLocListVisible, value); }
        }
        public ObservableCollection<IListItem> ItemsList
        {
            get { return _itemslist; }
            set { SetValue(ref _itemslist, value); }
        }
        public ICommand ItemClickedCommand
		{
			get { return new Command(item => PlaylistItemSelected(item as IListItem)); }
        }
        public ICommand ItemIconClickCommand
        {
            get => new Command(PlaylistItemIconSelected);
        }
		Product _slectedItem;
        public Product SelectedItem
        {
            get { return _slectedItem; }
            set { SetValue(ref _slectedItem, value); }
        }
        
        public LocationContentPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleLocContent");
            Ph_ProductStock = MyApp.GetPhraze("ProductStock");
            Ph_TotalStock = MyApp.GetPhraze("TotalStock");
            // Hands RefreshList to the inherited RefreshListAction, so the base can rebuild this
            // page.
            RefreshListAction = new Action(RefreshList);
        }

        public void OnAppearing()
        {
                
        }

        void RefreshList()
        {
            // Re-running Init with the current location rebuilds the list and the nav tree. The
            // returned Task is not awaited.
            Init(ThisLocation);
        }

        public async Task Init(Location _loc)
        {
            // A null location arrives from LocationAddModifySuccess when the reloaded locations no
            // longer hold this id, so the page warns and closes instead of showing it.
            if (_loc == null)
            {
                await NavHelper.DisplayAlert("Attention!", "Location not available or deleted!", "Ok");
                await NavHelper.PopAsync();
                return;
            }

            ThisLocation = _loc;
            PageTitle = ThisLocation.loc_name;
            SetList();

            // Built after SetList so that both reflect the new ThisLocation before
            // SubLocationClicked reports the tree.
            SetNavTree(ThisLocation,true);

            SubLocationClicked?.Invoke(LocationsNavTree, EventArgs.Empty);
        }

        void SetList()
        {
            // Cleared first so the list stays empty if the locations are not loaded yet.
            ItemsList = null;

            // If locations are not loaded, return
            if (MyApp.Locations == null)
                return;
           
            // Children are locations whose loc_parent_id equals this id, and products whose
            // pr_location_id does; a null Products array counts as no products. The two groups are
            // sorted separately and locations are added before products, so locations come first.
            var _locations = SortList(new List<IListItem>(Array.FindAll(MyApp.Locations, loc => loc.loc_parent_id == ThisLocation.id)));

            var products = SortList(new List<IListItem>(Array.FindAll(MyApp.Products ?? new Product[0], pr => pr.pr_location_id == ThisLocation.id)));
            List<IListItem> items = new List<IListItem>();

            if (_locations != null)
            {
                foreach (IListItem item in _locations)
                    items.Add(item);
            }
            if (products != null)
            {
                foreach (IListItem item in products)
                    items.Add(item);
            }

            // A new collection is assigned instead of filling the cleared one, so the view is
            // rebound once with the full list.
            ItemsList = new ObservableCollection<IListItem>(items);
        }

        // Creates a list of parents
        void SetNavTree(Location location, bool first = false)
        {
            // The first call starts a new list holding the location itself; recursive calls append
            // its ancestors.
            if (first)
            {
                LocationsNavTree = new List<Location>();
                LocationsNavTree.Add(location);
            }

            // Each level finds the parent by id, appends it, recurses, and returns immediately, so
            // the Reverse below runs once, at the top ancestor. Example: Shelf in Room in House
            // gives Shelf, Room, House, which is reversed to House, Room, Shelf.
            foreach (Location l in MyApp.Locations)
                if (l.id == location.loc_parent_id)
                {
                    LocationsNavTree.Add(l);
                    SetNavTree(l,false);
                    return;
                }

            LocationsNavTree.Reverse();
            return;
        }

        List<IListItem> SortList(List<IListItem> list)
        {
            // An unknown option returns the same list in source order; the other options return a
            // new sorted list. Example under NameDESC: Bolt, Axe, Crate become Crate, Bolt, Axe.
            switch (MyApp.AppP.CombinedListSortOption)
            {
                default:
                    return list;
                case "NameASC":
                    return new List<IListItem>(list.OrderBy(x => x.Name));
                case "NameDESC":
                    return new List<IListItem>(list.OrderByDescending(x => x.Name));
                case "DateASC":
                    return new List<IListItem>(list.OrderBy(x => x.CreationDate));
                case "DateDESC":
                    return new List<IListItem>(list.OrderByDescending(x => x.CreationDate));
            }
        }

        // Product Item
        public void PlaylistItemSelected(IListItem _item)
        {
            if (_item == null)
                return;

            // A Location tap descends into it by re-running Init on this view model; a Product tap
            // opens the product editor.
            if (_item.GetType() == typeof(Location))
                Init(_item as Location);
            else if (_item.GetType() == typeof(Product))
                ToProductModifyPage(_item as Product);

            // Cleared so the same row can be selected again.
            SelectedItem = null;
        }
        public void PlaylistItemIconSelected(object _item)
        {
            if (_item == null)
                return;

            // The icon opens the location's edit page instead of descending into it; a product
            // goes to the editor, as on a row tap.
            if (_item.GetType() == typeof(Location))
            {
                Location location = _item as Location;
                ToLocationModifyPage(location);
            }
            else if (_item.GetType() == typeof(Product))
                ToProductModifyPage(_item as Product);

            SelectedItem = null;
        }

        void ToLocationModifyPage(Location loc)
        {
            if (loc == null)
                return;

            // Uses += so a handler already set (by the product page) runs too; the edit page takes
            // them over when it opens.
            loc.successCallback += () => LocationAddModifySuccess();
            MessagingCenter.Send<object, Location>(this, "InitLocationAddModify", loc);
        }
        void ToProductModifyPage(Product product)
        {
            if (product == null)
                return;

            // Plain assignment, unlike the location case, replaces any callback the product
            // already had.
            product.successCallback = () => ProductAddModifySuccess();
            MessagingCenter.Send<object, Product>(this, "InitProductAddModify", product);
        }

        public void ModifyThisLocation()
        {
            // Edits the location currently shown; its callback reloads the locations and re-runs
            // Init.
            ToLocationModifyPage(ThisLocation);
        }

        #region - Add existing Product to this location
        public async void Add_Handle_Tapped()
        {
            string txt_addproduct = MyApp.GetPhraze("AddNewProductButton");
            string txt_addexproduct = MyApp.GetPhraze("AddExistingProductButton");
            string txt_addnewloc = MyApp.GetPhraze("AddNewLocationButton");
            string txt_addexistingloc = MyApp.GetPhraze("AddExistingLocButton");
            string cancel = MyApp.GetPhraze("Cancel");

            // Cancel is passed separately, so a cancelled sheet returns text that matches none of
            // the four choices, and nothing happens.
            string[] buttons = new string[] { txt_addproduct, txt_addexproduct, txt_addnewloc, txt_addexistingloc};

            string result = await NavHelper.DisplayActionSheet("Add Item", cancel, null, buttons);

            if (result == txt_addproduct)
                AddNewProduct();
            else if (result == txt_addexproduct)
                AddExistingProduct();
            else if (result == txt_addnewloc)
                AddNewLocation();
            else if (result == txt_addexistingloc)
                AddExistingLocation();      
        }

        void AddNewProduct()
        {
            Product new_product = new Product();
            // Preset with this location's id and name so the new product is created inside it.
            new_product.isNewProduct = true;
            new_product.pr_location_id = ThisLocation.id;
            new_product.LocationName = ThisLocation.loc_name;
            new_product.successCallback = () => ProductAddModifySuccess();
            MessagingCenter.Send<object, Product>(this, "InitProductAddModify", new_product);
        }

        void AddExistingProduct()
        {
            ChooseProductPage chooseProductPage = new ChooseProductPage();
            ChooseProductPageVM chooseProductPageVM = chooseProductPage.BindingContext as ChooseProductPageVM;
            // The chooser page is popped here. A source that is not a Product stops after the pop;
            // otherwise the product is reassigned to this location.
            chooseProductPageVM.ProcessItemSelected += async (object source, EventArgs args) =>
            {
                await NavHelper.PopAsync();
                Product action_product = source as Product;
                if (action_product == null)
                    return;
                
                ModifyProductProperties(action_product);
            };
            // Init is called after subscribing. The push is not awaited, so this method returns
            // while the chooser opens.
            chooseProductPageVM.Init();
#pragma warning disable CS4014
            NavHelper.PushAsync(chooseProductPage, false);
#pragma warning restore CS4014
        }

        void AddNewLocation()
        {
            Location new_location = new Location();
            // Marked new and parented to this location so it is created as a child.
            new_location.isNewItem = true;
            new_location.loc_parent_id = ThisLocation.id;
            new_location.successCallback = () => LocationAddModifySuccess();

            MessagingCenter.Send<object, Location>(this, "InitLocationAddModify", new_location);
        }

        void AddExistingLocation()
        {
            ChooseLocationPage chooseLocationPage = new ChooseLocationPage();
            ChooseLocationPageVM chooseLocationPageVM = chooseLocationPage.BindingContext as ChooseLocationPageVM;
            // Same flow as the product chooser: pop, check the type, then reparent the chosen
            // location under this one.
            chooseLocationPageVM.ProcessItemSelected += async (object source, EventArgs args) =>
            {
                await NavHelper.PopAsync();
                Location action_location = source as Location;
                if (action_location == null)
                    return;

                ModifyLocationProperties(action_location);
            };
#pragma warning disable CS4014
            NavHelper.PushAsync(chooseLocationPage, false);
#pragma warning restore CS4014
        }

        /// <summary>
        /// When navigate is true there is no editor to pop, as after a server reply that follows a
        /// chooser which has already closed; otherwise the editor is popped first. Products are
        /// then reloaded and Init re-runs when parsing completes.
        /// </summary>
        async Task ProductAddModifySuccess(bool navigate = false)
        {
            if (!navigate)
                await NavHelper.PopAsync();

            ProductsLoader loader = new ProductsLoader();
            loader.ParsedResultHandler += (object sender, EventArgs e) =>
            {
                Init(ThisLocation);
            };
            loader.LoadItems(true);
        }

        async Task LocationAddModifySuccess(bool navigate = false)
        {
            if (!navigate)
                await NavHelper.PopAsync();

            // After reloading, the current location is looked up again by id. If it was deleted,
            // the lookup yields null and Init warns and leaves.
            LocationsLoader loader = new LocationsLoader();
            loader.ParsedResultHandler += (object sender, EventArgs e) =>
            {
                Location loc = Array.Find(MyApp.Locations, l => l.id == ThisLocation.id);
                Init(loc);
            };
            loader.LoadItems(true);
        }

        void ModifyProductProperties(Product product)
        {
            // Name and details are copied from the chosen product, and LocationID set to this
            // location moves the product here.
            ProductObject newQuery = new ProductObject
            {
                PrID = product.pr_id,
                PrName = product.pr_name,
                PrDetail = product.pr_details,
                Action = Keys.ServerModifyProductKey,
                ActionOwner = MyApp.UserID,
                AccountID = MyApp.SelectedAccount.ac_id,
                LocationID = this.ThisLocation.id
            };

            // On success the products are reloaded without popping, since the chooser has already
            // been popped.
            MyApp.Server.SendServerRequest(
               () => { },
               (string message, object e) => ProductAddModifySuccess(true),
               (string error) => { }, newQuery);
        }

        void ModifyLocationProperties(Location location)
        {
            // Setting ParentID to this location makes the chosen location one of its children.
            LocationObject newQuery = new LocationObject
            {
                ID = location.id,
                LocationName = location.loc_name,
                LocationDetail = location.loc_details,
                ParentID = this.ThisLocation.id,
                Action = Keys.ServerModifyLocationKey,
                ActionOwner = MyApp.UserID,
                AccountID = MyApp.SelectedAccount.ac_id
            };

            MyApp.Server.SendServerRequest(
               () => { },
               (string message, object e) => LocationAddModifySuccess(true),
               (string error) => { }, newQuery);
        }
        #endregion

        #region - Move product to this location
        /// <summary>
        /// Sends the same request as ModifyProductProperties, but on success only reloads products
        /// and rebuilds the list in place, leaving the title and nav tree unchanged.
        /// </summary>
        void UpdateProductInfo(Product _product)
        {
            ProductObject newQuery = new ProductObject
            {
                PrID = _product.pr_id,
                PrName = _product.pr_name,
                PrDetail = _product.pr_details,
                Action = Keys.ServerModifyProductKey,
                ActionOwner = MyApp.UserID,
                AccountID = MyApp.SelectedAccount.ac_id,
                LocationID = this.ThisLocation.id
            };

            MyApp.Server.SendServerRequest(
               () => { },
               (string msg, object e) =>{ ProductsLoader loader = new ProductsLoader(); loader.ParsedResultHandler += (object sender, EventArgs ev) => { ItemsList = null; SetList(); }; loader.LoadItems(true); },
               (string msg) => {  }, newQuery);
        }
        #endregion
    }
}
