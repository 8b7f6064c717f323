/*
 * Lets the user pick either a product from the account's product list or a stock line from one
 * inventory, depending on how it is initialised. In product mode the products are loaded through
 * ProductsLoader, ordered by the saved sort option, and can also be searched through SearchPage.
 * In stock mode the inventory's stock lines are shown directly without loading. A pick of either
 * kind is reported through ProcessItemSelected with the picked object as sender, so subscribers
 * tell the two modes apart by casting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class ChooseProductPageVM : BaseVM
    {
        public string Ph_PageTitle { get; set; }

        public bool isVisibleProductsList
        {
            get { return _isVisibleProductsList; }
            set { this.SetValue(ref _isVisibleProductsList, value); }
        }
        private bool _isVisibleProductsList;

        public bool isVisibleStockList
        {
            get { return _isVisibleStockList; }
            set { this.SetValue(ref _isVisibleStockList, value); }
        }
        private bool _isVisibleStockList;

        public ObservableCollection<Product> ItemsList
        {
            get { return _itemslist; }
            set { this.SetValue(ref _itemslist, value); }
        }
        private ObservableCollection<Product> _itemslist = new ObservableCollection<Product>();

        public ObservableCollection<Stock> ItemsStockList
        {
            get { return _itemsstocklist; }
            set { this.SetValue(ref _itemsstocklist, value); }
        }
        private ObservableCollection<Stock> _itemsstocklist = new ObservableCollection<Stock>();

        private ProductsLoader _ItemsLoader = null;

        public ICommand ItemClickedCommand => new Command((item) => { PlaylistItemSelected(item as Product); });

        public ICommand ItemClickedCommandStock => new Command((item) => { PlaylistItemSelected(item as Stock); });



        public event EventHandler ProcessItemSelected;


        public Product SelectedItem
        {
            get { return _slectedItem; }
            set { this.SetValue(ref _slectedItem, value); }
        }
        private Product _slectedItem = null;


        public Stock SelectedStockItem
        {
            get { return _slectedStockItem; }
            set { this.SetValue(ref _slectedStockItem, value); }
        }
        private Stock _slectedStockItem = null;


        public ChooseProductPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitlePickProduct");
            SearchAction = SearchActionTapped;
        }

        /// <summary>
        /// Only the exact string "Stock" selects stock mode. Any other value, such as "Account",
        /// loads products.
        /// </summary>
        public void Init(string source_object, Inventory _selected_inventory)
        {
            if(source_object == "Stock")
            {
                isVisibleProductsList = false;
                isVisibleStockList = true;
                if(_selected_inventory != null)
                {
                    // A null inventory in stock mode leaves ItemsStockList as its initial empty
                    // collection. Otherwise the inventory's stock lines are copied into a new one.
                    ItemsStockList = new ObservableCollection<Stock>(_selected_inventory.inv_stock);
                }
            }
            else
            {
                isVisibleProductsList = true;
                isVisibleStockList = false;
                LoadProducts();

            }


           
        }
        /// <summary>
        /// Product mode only; same effect as Init with any source other than "Stock".
        /// </summary>
        public void Init()
        {
            isVisibleProductsList = true;
            isVisibleStockList = false;
            LoadProducts();
        }

        private void LoadProducts()
        {
            _ItemsLoader = new ProductsLoader();

            _ItemsLoader.ParsedResultHandler += parseResult;

            _ItemsLoader.LoadItems(false);
        }

        /// <summary>
        /// Sorting works as in the location chooser. The four known options create a sorted copy,
        /// and the default branch uses the loader's own collection unsorted.
        /// </summary>
        public void parseResult(object sender, EventArgs e)
        {
            if (_ItemsLoader.ItemsList != null)
            {

                switch (MyApp.AppP.ProductsListSortOption)
                {
                    case "NameASC":
                        ItemsList = new ObservableCollection<Product>(_ItemsLoader.ItemsList.OrderBy(x => x.pr_name).ToList());
                        break;
                    case "NameDESC":
                        ItemsList = new ObservableCollection<Product>(_ItemsLoader.ItemsList.OrderByDescending(x => x.pr_name).ToList());
                        break;
                    case "DateASC":
                        ItemsList = new ObservableCollection<Product>(_ItemsLoader.ItemsList.OrderBy(x => x.pr_creation_date).ToList());
                        break;
                    case "DateDESC":
                        ItemsList = new ObservableCollection<Product>(_ItemsLoader.ItemsList.OrderByDescending(x => x.pr_creation_date).ToList());
                        break;
                    default:
                        ItemsList = _ItemsLoader.ItemsList;
                        break;
                }
            }
            
        }

        public void PlaylistItemSelected(object _item)
        {
            if (_item == null)
                return;


            // The picked Product or Stock is the sender. Taps that fail the command's cast arrive
            // as null and are dropped above.
            ProcessItemSelected?.Invoke(_item, EventArgs.Empty);

        }

        public async void SearchActionTapped()
        {
            // Non-short-circuit | evaluates both operands. The search is skipped in stock mode,
            // where the products list is hidden.
            if (ItemsList == null | !isVisibleProductsList)
                return;

            var _page = new SearchPage();
            SearchPageVM page_binding = _page.BindingContext as SearchPageVM;


            SearchParamsObject search_init_pars = new SearchParamsObject();
            search_init_pars.SearchType = "Product";
            search_init_pars.ItemsList = ItemsList;

            page_binding.Init(search_init_pars);


            page_binding.SearchResultHandler += OnSearchResult;

            await NavHelper.PushAsync(_page, false);
        }

        /// <summary>
        /// The search page is popped first. The result's ID is then matched against pr_id, so only
        /// products, never stock lines, can be returned this way.
        /// </summary>
        public async void OnSearchResult(object sender, EventArgs e)
        {


            await NavHelper.PopAsync();

            SearchObject result = sender as SearchObject;
            // If no product has the returned ID, Find gives null and nothing is reported.
            Product selectedItem = ItemsList.ToList().Find(x => x.pr_id == result.ID);

            PlaylistItemSelected(selectedItem); ;
        }

    }
}
