/*
 * Provides a search page over products, locations or transactions. Init turns the caller's list
 * into SearchObject rows, one per item, and keeps that full set in sourceList. OnSearchClicked
 * filters sourceList by the lowercased keyword on the field chosen through SetSearchFilter and
 * replaces ItemsList with the matches. Tapping a row raises SearchResultHandler with the
 * SearchObject itself as sender, which is how ProductsPageVM.OnSearchResult reads the chosen ID.
 * Init must run before a search, since it fills both the rows and the filter choices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
	/// <summary>
	/// SearchType selects the cast Init applies to ItemsList, covering Product, Location or
	/// Transaction collections.
	/// </summary>
	public class SearchParamsObject
	{
		public string SearchType;
		public object ItemsList;
	}


	public class SearchObject
	{
		public int ID;
		/// <summary>
		/// Holds names of SearchObject properties. SearchAllFields reads each one by reflection, so
		/// every entry must match a public property name exactly.
		/// </summary>
		public string[] SearchableProperties;

		public string Name { get; set; }
		public string Details { get; set; }

		/// <summary>
		/// Only transaction rows fill these fields; product and location rows leave them null.
		/// </summary>
		public string From_Inv_Name { get; set; }
		public string Inv_Name { get; set; }
		public string Product_Name { get; set; }
		public string ByUser_Name { get; set; }
		public string TR_Date { get; set; }
		public string TR_Notes { get; set; }
	}


	public class SearchPageVM : BaseVM
	{
		string _Ph_PageTitle;
		public string Ph_PageTitle
		{
			get
			{
				return _Ph_PageTitle;
			}
			set
			{
				SetValue(ref _Ph_PageTitle, value);
			}
		}

		public event EventHandler SearchResultHandler;

		string _Keyword;
		public string Keyword
		{
			get
			{
				return _Keyword;
			}
			set
			{
				SetValue(ref _Keyword, value);
			}
		}

		/// <summary>
		/// sourceList holds the unfiltered rows. ItemsList is what the page shows, and it is
		/// replaced on each search.
		/// </summary>
		public ObservableCollection<SearchObject> sourceList = new ObservableCollection<SearchObject>();
		public ObservableCollection<SearchObject> _itemslist = new ObservableCollection<SearchObject>();

		public ICommand SearchCommand
		{
			get
			{
				return new Command(OnSearchClicked);
			}
		}

		public ObservableCollection<SearchObject> ItemsList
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

		SearchObject _slectedItem;
		public SearchObject SelectedItem
		{
			get { return _slectedItem; }
			set { SetValue(ref _slectedItem, value); }
		}


		ICommand _ItemClickedCommand = null;
		public ICommand ItemClickedCommand
		{
			get
			{
				// Unlike the other commands, this one is built once and cached.
				return _ItemClickedCommand ?? (_ItemClickedCommand = new Command((item) => { PlaylistItemSelected(item as SearchObject); }));
			}
		}

		public ICommand SetSearchFilterCommand
		{
			get
			{
				return new Command(SetSearchFilter);
			}
		}

		/// <summary>
		/// Stays null until a filter is picked, which sends searches to the all-fields branch.
		/// </summary>
		string SearchFilter;
		string _searchBy_txt;
		public string SearchByTxt
		{
			get
			{
				return _searchBy_txt;
			}
			set
			{
				SetValue(ref _searchBy_txt, value);
			}
		}


		public SearchPageVM()
		{
			Ph_PageTitle = SearchByTxt = MyApp.GetPhraze("SearchAll");
		}

		string SearchClass;
		string[] SearchListFilters;

		public void Init(SearchParamsObject obj)
		{
			if (obj == null)
				return;

			ItemsList = new ObservableCollection<SearchObject>();

			SearchClass = obj.SearchType;

			// A type other than the three cases keeps the constructor's title and yields an empty
			// list.
			switch (SearchClass)
			{
				case "Product":
					Ph_PageTitle = MyApp.GetPhraze("PageTitleSearchPr");
					break;
				case "Location":
					Ph_PageTitle = MyApp.GetPhraze("PageTitleSearchLoc");
					break;
				case "Transaction":
					Ph_PageTitle = MyApp.GetPhraze("PageTitleSearchTr");
					break;
			}


			switch (SearchClass)
			{
				case "Product":
					{
						var _srcList = obj.ItemsList as ObservableCollection<Product>;

						foreach (Product p in _srcList)
						{
							var _searchProperties = new List<string>();
							SearchObject _obj = new SearchObject();

							// The filter labels are assigned inside the loop, so they are only set
							// when the source list has at least one item.
							SearchListFilters = new string[]
							{
						   MyApp.GetPhraze("SearchAll"),
						   MyApp.GetPhraze("SearchName"),
						   MyApp.GetPhraze("SearchDetails")
							};

							_searchProperties.Add("Name");
							_searchProperties.Add("Details");

							_obj = new SearchObject()
							{
								ID = p.pr_id,
								Name = p.pr_name,
								Details = p.pr_details,
								SearchableProperties = _searchProperties.ToArray()
							};


							ItemsList.Add(_obj);
						}
					}
					break;

				case "Location":
					{
						var _srcList = obj.ItemsList as ObservableCollection<Location>;

						foreach (Location p in _srcList)
						{
							var _searchProperties = new List<string>();
							SearchObject _obj = new SearchObject();

							SearchListFilters = new string[]
							{
						   MyApp.GetPhraze("SearchAll"),
						   MyApp.GetPhraze("SearchName"),
						   MyApp.GetPhraze("SearchDetails")
							};

							_searchProperties.Add("Name");
							_searchProperties.Add("Details");

							_obj = new SearchObject()
							{
								ID = p.id,
								Name = p.loc_name,
								Details = p.loc_details,
								SearchableProperties = _searchProperties.ToArray()
							};


							ItemsList.Add(_obj);
						}
					}
					break;

				case "Transaction":
					{
						var _srcList = obj.ItemsList as ObservableCollection<Transaction>;

						foreach (Transaction p in _srcList)
						{
							var _searchProperties = new List<string>();
							SearchObject _obj = new SearchObject();

							SearchListFilters = new string[]
							{
							   MyApp.GetPhraze("SearchAll"),
							   MyApp.GetPhraze("SearchTrFromInv"),
							   MyApp.GetPhraze("SearchTrToInv"),
							   MyApp.GetPhraze("SearchTrPrName"),
							   MyApp.GetPhraze("SearchTrByUser"),
							   MyApp.GetPhraze("SearchTrDate"),
							   MyApp.GetPhraze("SearchTrNotes")
							};

							_searchProperties.Add("From_Inv_Name");
							_searchProperties.Add("Inv_Name");
							_searchProperties.Add("Product_Name");
							_searchProperties.Add("ByUser_Name");
							_searchProperties.Add("TR_Date");
							_searchProperties.Add("TR_Notes");

							// Name joins the product name and the date formatted dd MMM yyyy,
							// separated by " : ".
							_obj = new SearchObject()
							{
								ID = p.tr_id,
								Name = p.pr_name + " : " + p.tr_date.ToString("dd MMM yyyy"),
								Details = p.CellText,

								From_Inv_Name = p.from_inv_name ?? "",
								Inv_Name = p.inv_name,
								Product_Name = p.pr_name,
								ByUser_Name = p.usr_name,
								TR_Date = p.tr_date.ToString("dd MMM yyyy"),
								TR_Notes = p.tr_notes ?? "",
								
								SearchableProperties = _searchProperties.ToArray()
							};


							ItemsList.Add(_obj);
						}
					}
					break;

			}


			// sourceList and ItemsList now refer to the same collection. Later searches assign
			// ItemsList a new one, so sourceList keeps every row.
			sourceList = ItemsList;
		}

		async void OnSearchClicked()
		{
			try
			{
				// An empty keyword restores the full list.
				if (string.IsNullOrEmpty(Keyword))
				{
					ItemsList = sourceList;
					return;
				}


				// The lowercased keyword is written back through the property, so the bound entry
				// also shows it lowercased.
				Keyword = Keyword.ToLower();

				IEnumerable<SearchObject> list = null;

				if (SearchFilter == MyApp.GetPhraze("SearchAll"))
				{
					list = from x in sourceList
						   where SearchAllFields(x)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchName"))
				{
					list = from x in sourceList
						   where x.Name.ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchDetails"))
				{
					// Details is coalesced, so a row without details simply does not match.
					list = from x in sourceList
						   where (x.Details ?? "").ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchTrFromInv"))
				{
					list = from x in sourceList
						   where x.From_Inv_Name.ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchTrToInv"))
				{
					list = from x in sourceList
						   where x.Inv_Name.ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchTrPrName"))
				{
					list = from x in sourceList
						   where x.Product_Name.ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchTrByUser"))
				{
					list = from x in sourceList
						   where x.ByUser_Name.ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchTrDate"))
				{
					list = from x in sourceList
						   where x.TR_Date.ToLower().Contains(Keyword)
						   select x;
				}
				else if (SearchFilter == MyApp.GetPhraze("SearchTrNotes"))
				{
					list = from x in sourceList
						   where x.TR_Notes.ToLower().Contains(Keyword)
						   select x;
				}
				else
				{
					list = from x in sourceList
						   where SearchAllFields(x)
						   select x;
				}

				// The queries are lazy and run when this collection is built, which is still
				// inside the try.
				ItemsList = new ObservableCollection<SearchObject>(list);
			}
			catch (Exception)
			{
				// Any exception while filtering shows the generic error alert and leaves ItemsList
				// unchanged.
				await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("GenericError", "SPVM_OSC"), MyApp.GetPhraze("Ok"));
			}
		}

		/// <summary>
		/// Returns true on the first searchable property whose text contains the trimmed keyword.
		/// For example, a row whose Name is Blue Cup matches the keyword cup on Name. Properties
		/// whose value is null are skipped.
		/// </summary>
		bool SearchAllFields(SearchObject _item)
		{
			for (int i = 0; i < _item.SearchableProperties.Length; i++)
			{
				string v = _item.SearchableProperties[i];
				string temp = null;

				temp = _item.GetType().GetProperty(v).GetValue(_item, null)?.ToString().ToLower();

				if (temp != null)
					if (temp.Contains(Keyword.Trim()))
						return true;
			}

			return false;
		}


		public void PlaylistItemSelected(SearchObject _item)
		{
			// The row is passed as sender, not this view model, and listeners cast it back to
			// SearchObject.
			if (SearchResultHandler != null)
				SearchResultHandler(_item, EventArgs.Empty);
		}


		async void SetSearchFilter()
		{
			string filter = await NavHelper.DisplayActionSheet(MyApp.GetPhraze("Txt_SearchBy"), MyApp.GetPhraze("Cancel"), null, SearchListFilters);
			// Cancel or dismissing the sheet (null) keeps the chosen filter.
			if (filter != null && filter != MyApp.GetPhraze("Cancel"))
			{
				SearchFilter = filter;
				SearchByTxt = SearchFilter;
			}
		}
	}
}
