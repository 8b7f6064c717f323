/*
 * Loads the locations, orders them by the user's saved sort option and reports a chosen location
 * through ProcessItemSelected. A location can be chosen by a tap or through SearchPage. The search
 * result only carries an ID, which is matched back against the loaded list, so both paths end in
 * PlaylistItemSelected.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class ChooseLocationPageVM : BaseVM
    {
        public string Ph_PageTitle { get; set; }
        public ObservableCollection<Location> ItemsList
        {
            get { return _itemslist; }
            set { this.SetValue(ref _itemslist, value); }
        }
        private ObservableCollection<Location> _itemslist = new ObservableCollection<Location>();

        private LocationsLoader _Loader = null;

        public ICommand SearchCommand => new Command(SearchTapped);

        public ICommand ItemClickedCommand => new Command((item) => { PlaylistItemSelected(item as Location); });

        public event EventHandler ProcessItemSelected;


        public Location SelectedItem
        {
            get { return _slectedItem; }
            set { this.SetValue(ref _slectedItem, value); }
        }
        private Location _slectedItem = null;



        public ChooseLocationPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitlePickLocations");
            // Assigns the search callback declared outside this class.
            SearchAction = SearchActionTapped;
        }

        public void Init()
        {
            _Loader = new LocationsLoader();
            _Loader.ParsedResultHandler += parseResult;
            _Loader.LoadItems(false);
        }
        

        /// <summary>
        /// Each of the four known options builds a new sorted collection. An empty or unknown
        /// option falls through to the default branch.
        /// </summary>
        public void parseResult(object sender, EventArgs e)
        {
            if (_Loader.ItemsList != null)
            {
            
                      switch (MyApp.AppP.LocationsListSortOption)
                      {
                        case "NameASC":
                            ItemsList = new ObservableCollection<Location>(_Loader.ItemsList.OrderBy(x => x.loc_name).ToList());
                            break;
                        case "NameDESC":
                            ItemsList = new ObservableCollection<Location>(_Loader.ItemsList.OrderByDescending(x => x.loc_name).ToList());
                            break;
                        case "DateASC":
                            ItemsList = new ObservableCollection<Location>(_Loader.ItemsList.OrderBy(x => x.loc_creation_date).ToList());
                            break;
                        case "DateDESC":
                            ItemsList = new ObservableCollection<Location>(_Loader.ItemsList.OrderByDescending(x => x.loc_creation_date).ToList());
                            break;
                        // The default branch assigns the loader's own collection instance,
                        // unsorted.
                        default:
                            ItemsList = _Loader.ItemsList;
                            break;
                   }
                
            }
        }

        public void PlaylistItemSelected(Location _item)
        {
            if (_item == null)
                return;

            // The Location itself is passed as the event sender, so subscribers cast the sender to
            // get the selection.
            ProcessItemSelected?.Invoke(_item, EventArgs.Empty);


        }

        /// <summary>
        /// The search page works on the list currently shown, including its sort order. A new
        /// handler is attached for each new search page.
        /// </summary>
        public async void SearchActionTapped()
        {
            if (ItemsList == null)
                return;

            var _page = new SearchPage();
            SearchPageVM page_binding = _page.BindingContext as SearchPageVM;


            SearchParamsObject search_init_pars = new SearchParamsObject();
            search_init_pars.SearchType = "Location";
            search_init_pars.ItemsList = ItemsList;

            page_binding.Init(search_init_pars);


            page_binding.SearchResultHandler += OnSearchResult;

            await NavHelper.PushAsync(_page, false);
        }

        /// <summary>
        /// The search page is popped before the selection is reported.
        /// </summary>
        public async void OnSearchResult(object sender, EventArgs e)
        {


            await NavHelper.PopAsync();

            SearchObject result = sender as SearchObject;
            // Matching by id: if no loaded location has the returned ID, Find gives null and
            // PlaylistItemSelected ignores it.
            Location selectedItem = ItemsList.ToList().Find(x => x.id == result.ID);

            PlaylistItemSelected(selectedItem); ;
        }

    }
}
