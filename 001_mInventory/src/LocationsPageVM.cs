/*
 * Shows a list of locations. LocationsLoader fetches the locations. The whole loaded set is kept
 * for search, and a sorted list is exposed for binding: top-level locations only, or all of them
 * when viewFullList is set. OnAppearing loads the list from its second call onward, and
 * RefreshList reloads it. Each reply lands in parseResult, which picks the subset and orders it by
 * the saved sort option. Tapping a row opens its content page, loading products first when
 * MyApp.Products is null. The modify command hands the location to an add/modify page over
 * MessagingCenter and reloads from the server on success.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DLToolkit.Forms.Controls;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.ObjectModel;

namespace mInventory
{
    public class LocationsPageVM : BaseVM
    {
        public string Ph_PageTitle { get; set; }
        public string Ph_TotalPrTxt { get; set; }

        /// <summary>
        /// parseResult and RefreshList replace this whole collection instead of editing it in
        /// place.
        /// </summary>
        public ObservableCollection<Location> ItemsList
        {
            get { return _itemslist; }
            set { this.SetValue(ref _itemslist, value); }
        }

        /// <summary>
        /// Holds every location from the last reply, parents and children alike. It stays null
        /// until the first reply, so SearchActionTapped does nothing before then.
        /// </summary>
        public ObservableCollection<Location> FullItemsList;


        private LocationsLoader _Loader;

        private Location _slectedItem;
        public Location SelectedItem { get { return _slectedItem; } set { this.SetValue(ref _slectedItem, value); } }

        public bool isModifyAction{get;set;}
        public Location toModifyItem{get;set;}

        /// <summary>
        /// Each get builds a new Command. ToLocationContent ignores any argument that is not a
        /// Location.
        /// </summary>
        public ICommand ItemClickedCommand
        {
            get{
                return new Command((object item) => { ToLocationContent(item); });
            }
        }

        public ICommand LocationContentCommand
        {
            get{
                return new Command(PlaylistItemSelected);
            }
        }


        public ObservableCollection<Location> _itemslist = new ObservableCollection<Location>();

        /// <summary>
        /// Stays false until the first OnAppearing, which sets it and returns without loading.
        /// Later calls load the list.
        /// </summary>
        bool isFirstRun = false;

        /// <summary>
        /// While false, parseResult keeps only locations whose loc_parent_id is 0; when true it
        /// keeps them all.
        /// </summary>
        bool viewFullList = false;


        public LocationsPageVM()
        {
            // Page's texts
            Ph_PageTitle = MyApp.GetPhraze("PageTitleLocations");
            Ph_TotalPrTxt = MyApp.GetPhraze("TotPr");

            // Page's actions

            RefreshListAction = new Action(RefreshList);
            SearchAction = new Action(SearchActionTapped);
        }

        public void OnAppearing()
        {
            // Clears the modify state on every appearance, so AddItemsTapped creates a new
            // location unless PlaylistItemSelected sets the state again.
            isModifyAction = false;
            toModifyItem = null;

            if (!isFirstRun)
            {
                isFirstRun = true;

                return;
            }

            LoadListItems(false);
        }

        /// <summary>
        /// fromServer goes straight to the loader. OnAppearing and RefreshList pass false; the
        /// success callback after an add or edit passes true.
        /// </summary>
        public void LoadListItems(Boolean fromServer)
        {
            _Loader = new LocationsLoader();

            // A fresh loader is created per load; parseResult reads the loader that raised it, so
            // a late reply shows its own list.
            _Loader.ParsedResultHandler += parseResult;

            _Loader.LoadItems(fromServer);
        }
        
        private void parseResult(object sender, EventArgs e){
            LocationsLoader loader = (LocationsLoader)sender;
            if(loader.ItemsList != null)
            {
                ObservableCollection<Location> loadlocations; // initial load List for handling
                if(viewFullList)
                    loadlocations = loader.ItemsList;
                else
                    loadlocations = new ObservableCollection<Location>(loader.ItemsList.Where(l => l.loc_parent_id == 0)); // only the locations without a parent
                
                FullItemsList = loader.ItemsList; // ON SEARCH, would be using FULL ITEM LIST

                // Sorts only the chosen subset. For example, with NameDESC and top-level names A,
                // C, B, the list becomes C, B, A. An unknown option keeps the loader's order.
                switch(MyApp.AppP.LocationsListSortOption)
                {
                    case "NameASC":

                        ItemsList = new ObservableCollection<Location>(loadlocations.OrderBy(x => x.loc_name).ToList());

                        break;

                    case "NameDESC":

                        ItemsList = new ObservableCollection<Location>(loadlocations.OrderByDescending(x => x.loc_name).ToList());

                    break;
                    
                    case "DateASC":

                        ItemsList = new ObservableCollection<Location>(loadlocations.OrderBy(x => x.loc_creation_date).ToList());

                    break;
                    
                    case "DateDESC":

                        ItemsList = new ObservableCollection<Location>(loadlocations.OrderByDescending(x => x.loc_creation_date).ToList());

                    break;

                    default:

                        ItemsList = loadlocations;

                        break;
                }
            }
        }

        public void PlaylistItemSelected(object _item)
        {
            var item = _item as Location;
            
            if (_item == null)
                return;
            
            // Modify mode makes AddItemsTapped reuse this location instead of creating one.
            isModifyAction = true;
            toModifyItem = item;
            
            AddItemsTapped();

            SelectedItem=null;
        }


        // Command handlers

        public void AddItemsTapped()
        {
            Location loca;
            
            if(isModifyAction)
                loca = toModifyItem;
            else
            {
                loca = new Location();
                loca.isNewItem = true;
            }

            // Appended with +=; the edit page takes the callbacks over when it opens.
            loca.successCallback += async () =>
            {
                // Pops the add/modify page, then reloads from the server so the new or edited
                // location shows up.
                await NavHelper.PopAsync();

                LoadListItems(true);
            };

            // Passed by message rather than by a direct call; the subscriber to
            // InitLocationAddModify receives this location together with its callback.
            MessagingCenter.Send<object, Location>(this, "InitLocationAddModify", loca);
        }

        private void RefreshList()
        {
            // Clears the bound list until the reload replies.
            ItemsList = null;
            LoadListItems(false);
        }

        public async void SearchActionTapped()
        {
            if(FullItemsList==null)
                return;

            SearchPage sPage = new SearchPage();
            SearchPageVM vm = sPage.BindingContext as SearchPageVM;

            SearchParamsObject _p = new SearchParamsObject();
                _p.SearchType = "Location";
                // Search covers the full list, including the child locations that the main list
                // hides.
                _p.ItemsList = FullItemsList;

            vm.Init(_p);

            vm.SearchResultHandler += OnSearchResult;

            await NavHelper.PushAsync(sPage,false);
        }

        public async void OnSearchResult(object sender, EventArgs e)
        {
            await NavHelper.PopAsync();

            // The search reply arrives as the sender, not in the event args.
            SearchObject result = sender as SearchObject;

            // If no location has the returned ID, Find yields null and ToLocationContent does
            // nothing.
            var location = FullItemsList.ToList().Find( x => x.id == result.ID);

            ToLocationContent(location);
        }

        // Navigation
        
        public void ToLocationContent(object e)
        {
            Location _location = e as Location;
            
            if(_location!=null){

                // When no products are cached, they are fetched from the server first, and the
                // content page opens from that loader's reply handler.
                if(MyApp.Products==null) // laod products first
                {
                    ProductsLoader _pLoader = new ProductsLoader();
                    
                    _pLoader.ParsedResultHandler += (object sender, EventArgs object_e) => {toLocContFunc(_location);};
                    _pLoader.LoadItems(true);
                }
                else
                    toLocContFunc(_location);
            }
        }

        private async void toLocContFunc(Location _location)
        {
            LocationContentPage _Content =  new LocationContentPage();
            
            _Content.Init(_location);
            await NavHelper.PushAsync(_Content,false);
        }
    }
}
