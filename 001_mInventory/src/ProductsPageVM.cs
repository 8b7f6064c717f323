/*
 * Backs the product list page: it loads products through a ProductsLoader, sorts them by the saved
 * sort option, keeps a total of their stock, and routes taps to an add-or-modify flow sent over
 * MessagingCenter. isModifyItem and toModifyItem carry the tapped product from
 * PlaylistItemSelected into AddItemsTapped, and OnAppearing clears them. A search page can be
 * opened over the current list. Its result is matched back by pr_id and treated like a tap. A
 * successful save pops the page and reloads the list from the server.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace mInventory
{
    public class ProductsPageVM : BaseVM
    {
		public string Phraze_PageTitle { get; set; }
		public string Phraze_TotalStock { get; set; }
		public string Phraze_Stock { get; set; }

		ObservableCollection<Product> _itemslist = new ObservableCollection<Product>();
		public ObservableCollection<Product> ItemsList
		{
			get
			{
				return _itemslist;
			}
			set
			{
				SetValue(ref _itemslist, value);
			}
		}

		public ICommand ItemClickedCommand
		{
			get
			{
				// A new Command is built on each read. The parameter is cast with as, so anything
				// that is not a Product becomes null and PlaylistItemSelected ignores it.
				return new Command((item) => { PlaylistItemSelected(item as Product); });
			}
		}

		Product _slectedItem;
		public Product SelectedItem
		{
			get { return _slectedItem; }
			set { SetValue(ref _slectedItem, value); }
		}

		public bool isModifyItem { get; set; }
		public Product toModifyItem { get; set; }

		int _TotalStockAll = 0;
		public int TotalStockAll
		{
			get { return _TotalStockAll; }
			set { SetValue(ref _TotalStockAll, value); }
		}


		ProductsLoader _ItemsLoader;
        bool isFirstRun;

        public ProductsPageVM()
        {
			Phraze_PageTitle = MyApp.GetPhraze("PageTitlePrs");
			Phraze_TotalStock = MyApp.GetPhraze("TotalStock");
			Phraze_Stock = MyApp.GetPhraze("Ph_Stock");

			RefreshListAction = RefreshList;
			SearchAction = ToSearchAction;
		}

		public void OnAppearing()
		{
			// Clearing these first means a later AddItemsTapped creates a new product unless a row
			// is tapped again.
			isModifyItem = false;
			toModifyItem = null;
            
			// The first call only sets isFirstRun and loads nothing; every later call reloads
			// local data with fromServer false.
			if (!isFirstRun)
			{
				isFirstRun = true;
				return;
			}

			LoadItems(false);
		}


		public void LoadItems(bool fromServer, [CallerMemberName] string propertyName = null)
		{
			// A new loader is made on each call and parseResult reads the loader that raised it, so
			// a late reply shows its own list.
			_ItemsLoader = new ProductsLoader();
			_ItemsLoader.ParsedResultHandler += parseResult;
			_ItemsLoader.LoadItems(fromServer);
		}

		void parseResult(object sender, EventArgs e)
		{
			ProductsLoader loader = (ProductsLoader)sender;
			// When the loader has no list, ItemsList keeps its previous value, but the total is
			// still recounted from it.
			if (loader.ItemsList != null)
			{
				switch (MyApp.AppP.ProductsListSortOption)
				{
					case "NameASC":
						ItemsList = new ObservableCollection<Product>(loader.ItemsList.OrderBy(x => x.pr_name).ToList<Product>());
						break;
					case "NameDESC":
						ItemsList = new ObservableCollection<Product>(loader.ItemsList.OrderByDescending(x => x.pr_name).ToList<Product>());
						break;
					case "DateASC":
						ItemsList = new ObservableCollection<Product>(loader.ItemsList.OrderBy(x => x.pr_creation_date).ToList<Product>());
						break;
					case "DateDESC":
						ItemsList = new ObservableCollection<Product>(loader.ItemsList.OrderByDescending(x => x.pr_creation_date).ToList<Product>());
						break;
					// Any other option, including null, keeps the loader's order and uses the
					// loader's collection instance directly.
					default:
						ItemsList = loader.ItemsList;
						break;
				}
			}

			CountTotalStock();
		}

		/// <summary>
		/// Sums total_stock over ItemsList: for example, stocks 3, 0 and 5 give 8, and a null list
		/// gives 0.
		/// </summary>
		void CountTotalStock()
		{
			int totalStockCounter = 0;
			if (ItemsList != null)
			{
				foreach (Product p in ItemsList)
				{
					totalStockCounter += p.total_stock;
				}
			}

			TotalStockAll = totalStockCounter;
		}

		public void PlaylistItemSelected(Product _item)
		{
			if (_item == null)
				return;

			// Setting the flags before AddItemsTapped makes it send this existing product instead
			// of a new one.
			isModifyItem = true;
			toModifyItem = _item;

			AddItemsTapped();
			SelectedItem = null;
		}


		public void AddItemsTapped()
		{
			Product _obj;
			if (isModifyItem)
			{
				_obj = toModifyItem;
			}
			else
			{
				_obj = new Product();
				_obj.isNewProduct = true;
			}

			// The callback lets the receiver of the message report a successful save back to
			// HandleAddProductSuccess.
			_obj.successCallback = HandleAddProductSuccess;
			MessagingCenter.Send<object, Product>(this, "InitProductAddModify", _obj);
		}


		public async void LocationTapped()
		{
			await NavHelper.PushAsync(new LocationsPage(), false);
		}


		public async void PhotoViewOptionTapped()
		{
			string[] _opts = new string[] { MyApp.GetPhraze("ViewByPsPhoto"), MyApp.GetPhraze("BasicView") };

			string _action = await NavHelper.DisplayActionSheet(MyApp.GetPhraze("ViewOptions"), MyApp.GetPhraze("Cancel"), null, _opts);

			string _viewOption = null;

			if (_action == MyApp.GetPhraze("ViewByPsPhoto"))
			{
				_viewOption = Keys.ListView_Photo;
			}
			else if (_action == MyApp.GetPhraze("BasicView"))
			{
				_viewOption = Keys.ListView_Default;
			}

			// Cancel leaves _viewOption null, and picking the current view changes nothing, so neither
			// refreshes the list.
			if (_viewOption != MyApp.AppP.ProductsPhotoViewOption && _viewOption != null)
			{
				MyApp.AppP.ProductsPhotoViewOption = _viewOption;
				RefreshList();
			}
		}

		public async void HandleAddProductSuccess()
		{
			await NavHelper.PopAsync();
			// After the page is popped, the list is reloaded with fromServer true so the saved
			// change is fetched.
			LoadItems(true);
		}


		public void SetList(Product[] product)
		{
			ItemsList = new ObservableCollection<Product>(product);
		}

		void RefreshList()
		{
			// Clearing ItemsList first makes ToSearchAction return early until parseResult assigns
			// a new list.
			ItemsList = null;
			LoadItems(false);
		}

		public async void ToSearchAction()
		{
			if (ItemsList == null)
			{
				return;
			}

			SearchPage _pg = new SearchPage();
			SearchPageVM _vm = _pg.BindingContext as SearchPageVM;
			// The search page receives this same collection instance.
			SearchParamsObject _searchObj = new SearchParamsObject() { SearchType = "Product", ItemsList = ItemsList };
			_vm.Init(_searchObj);
			_vm.SearchResultHandler += OnSearchResult;

			await NavHelper.PushAsync(_pg, false);
		}

		public async void OnSearchResult(object sender, EventArgs e)
		{
			await NavHelper.PopAsync();

			var result = sender as SearchObject;

			// The SearchObject raised as sender carries the product's pr_id. If no product in the
			// list has it, Find returns null and PlaylistItemSelected does nothing.
			var _item = ItemsList.ToList().Find(x => x.pr_id== result.ID);
			PlaylistItemSelected(_item);
		}

	}
}
