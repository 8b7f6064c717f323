/*
 * Base for the app's content pages. At construction a page registers itself as the app's current
 * page, picks a view model by its own type name, then builds toolbar items from the flags that
 * choice set and from the page's help text. The order matters, since BuildToolBar reads the
 * BindingContext and the isAdd flags that SetBindingContext fills in. OnAppearing registers the
 * page again, so the app tracks whichever page is showing.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace mInventory
{
	public class BasePage : ContentPage
	{
		public BasePage()
		{
			MyApp.CurrentPage = this;

			SetBindingContext();
			BuildToolBar();
			HideBackTitle();
		}

		/// <summary>
		/// The constructor body reads this field; field initializers run before that body, so it is
		/// already set.
		/// </summary>
		public App MyApp = Application.Current as App;

		protected override void OnAppearing()
		{
			// The constructor runs only once, so this step makes the page current again when the
			// user returns to it from another page.
			MyApp.CurrentPage = this;
			base.OnAppearing();
		}

		protected void Init()
		{
		}

		/// <summary>
		/// Only SetBindingContext sets these, and only in cases that also assign the view model
		/// whose commands BuildToolBar binds.
		/// </summary>
		private bool isAddSearch = false;
		private bool isAddDefaultSort = false;
		private bool isAddStockSort = false;

		private void SetBindingContext()
		{
			// On a page that doesn't override ToString, the call returns the full type name, such
			// as "mInventory.ProductsPage", which the cases match. A name with no case, and
			// TransactionDetails, leave BindingContext unchanged and all flags false.
			switch (this.ToString())
			{
				case "mInventory.LoginRegPage":
					this.BindingContext = new LoginRegVM();
					break;
				case "mInventory.RegisterPage":
					this.BindingContext = new RegisterVM();
					break;

				case "mInventory.LoginPage":
					this.BindingContext = new LoginVM();
					break;

				case "mInventory.AccountsDisplayPage":
					this.BindingContext = new AccountsPageVM();
					break;

                case "mInventory.AccountsPage":
                    this.BindingContext = new AccountsPageVM();
                    break;

                case "mInventory.AddAccountPage":
                    this.BindingContext = new AddAccountPageVM();
                    break;

                case "mInventory.MainHome":
                    this.BindingContext = new MainHomeVM();
                    break;

                case "mInventory.MainMaster":
					this.BindingContext = new MainMasterVM();
					break;

				case "mInventory.ProductsPage":
					this.BindingContext = new ProductsPageVM();
					isAddSearch = true;
					isAddDefaultSort = true;
					break;

				case "mInventory.AddProductPage":
					this.BindingContext = new AddProductPageVM();
					break;

				case "mInventory.InventoryPage":
					this.BindingContext = new InventoryPageVM();
					isAddDefaultSort = true;
					break;

				case "mInventory.AddPageInventory":
					this.BindingContext = new AddInventoryPageVM();
					break;

				case "mInventory.AddDelegatePage":
					this.BindingContext = new AddDelegatePageVM();
					break;

				case "mInventory.LocationsPage":
					this.BindingContext = new LocationsPageVM();
					isAddSearch = true;
					isAddDefaultSort = true;
					break;

				case "mInventory.LocationContentPage":
					this.BindingContext = new LocationContentPageVM();
					isAddDefaultSort = true;
					break;

				case "mInventory.AddLocationPage":
					this.BindingContext = new AddLocationsPageVM();
					break;

				case "mInventory.ChooseLocationPage":
					this.BindingContext = new ChooseLocationPageVM();
					isAddSearch = true;
					break;

				case "mInventory.ChooseProductPage":
					this.BindingContext = new ChooseProductPageVM();
					isAddSearch = true;
					break;

				case "mInventory.ChooseInventoryPage":
					this.BindingContext = new ChooseInventoryPageVM();
					break;

				case "mInventory.InventoryStockPage":
					this.BindingContext = new InventoryStockPageVM();
					isAddStockSort = true;
					break;

				case "mInventory.AddStockItemPage":
					this.BindingContext = new AddStockItemPageVM();
					break;

				case "mInventory.ApprovalsPage":
					this.BindingContext = new ApprovalsPageVM();
					break;

				case "mInventory.TransactionsPage":
					this.BindingContext = new TransactionsPageVM();
					isAddSearch = true;
					break;

				case "mInventory.TransactionDetails":
					break;

				case "mInventory.SettingsPage":
					this.BindingContext = new SettingsPageVM();
					break;

				case "mInventory.ContactPage":
					this.BindingContext = new ContactPageVM();
					break;

				case "mInventory.NoInternetPage":
					this.BindingContext = new NoInternetPageVM();
					break;

				case "mInventory.ImageCropPage":
					this.BindingContext = new ImageCropPageVM();
					break;

				case "mInventory.SearchPage":
					this.BindingContext = new SearchPageVM();
					break;

				case "mInventory.CustomizePage":
					this.BindingContext = new CustomizePageVM();
					break;

				case "mInventory.CustomizeNames":
					this.BindingContext = new CustomizeNamesVM();
					break;

				case "mInventory.AboutAppPage":
					this.BindingContext = new AboutAppPageVM();
					break;

				case "mInventory.DropBoxPage":
					this.BindingContext = new DropBoxPageVM();
					break;

				case "mInventory.TestConnection":
					this.BindingContext = new TestConnectionVM();
					break;
			}
		}


		/// <summary>
		/// Padding comes from Keys for each platform, and any other platform keeps its current
		/// padding. The constructor doesn't call this, so subclasses call it themselves.
		/// </summary>
		protected void SetPageMargins()
		{
			switch (Device.RuntimePlatform)
			{
				case Device.Android:
					this.Padding = Keys.AndroidPageMargin;
					break;

				case Device.iOS:
					this.Padding = Keys.iOSPageMargin;
					break;
			}
		}

		protected void HideBackTitle()
		{
			// An empty title makes the back button that leads back to this page show no text.
			NavigationPage.SetBackButtonTitle(this, "");
		}

		protected void BuildToolBar()
		{
			// This is null if the BindingContext isn't a BaseVM. The search and sort commands
			// below dereference it, so the flags must only be set alongside a BaseVM view model.
			var viewModel = this.BindingContext as BaseVM;

			ToolbarItem tbSearch = null;
			ToolbarItem tbSortNameAsc = null, tbSortNameDesc = null;
			ToolbarItem tbSortDateAsc = null, tbSortDateDesc = null;
			ToolbarItem tbSortQuantAsc = null, tbSortQuantDesc = null;
			ToolbarItem tbHelp = null;

			bool addToolBarItems = false;

			string help = MyApp.GetHelp(this.ToString());

			// The help item is added only when help text exists that is neither the literal "null"
			// nor equal to the page's type name.
			if (help != null && help != "null" && help != this.ToString())
			{
				tbHelp = new ToolbarItem
				{
					Text = MyApp.GetPhraze("Ph_Help"),
					Command = new Command(DisplayHelp),
					Order = ToolbarItemOrder.Secondary,
				};
				addToolBarItems = true;
			}

			if (isAddSearch)
			{
				tbSearch = new ToolbarItem
				{
					Icon = "search_s.png",
					Text = "Search",
					Command = new Command(viewModel.SearchTapped),
					Order = ToolbarItemOrder.Primary,
				};
				addToolBarItems = true;
			}

			// Default sort takes precedence, adding name and date sorts; the stock flag alone adds
			// name and quantity sorts. For example, InventoryStockPage gets name and quantity
			// items, while ProductsPage gets search, name and date items.
			if (isAddDefaultSort || isAddStockSort)
			{
                addToolBarItems = true;
                tbSortNameAsc = new ToolbarItem
				{
					Text = MyApp.GetPhraze("SortNameAsc"),
					Command = new Command(viewModel.SortTappedNameAsc),
					Order = ToolbarItemOrder.Secondary,
				};

				tbSortNameDesc = new ToolbarItem
				{
					Text = MyApp.GetPhraze("SortNameDesc"),
					Command = new Command(viewModel.SortTappedNameDesc),
					Order = ToolbarItemOrder.Secondary,
				};

				if (isAddDefaultSort)
				{
					tbSortDateAsc = new ToolbarItem
					{
						Text = MyApp.GetPhraze("SortDateAsc"),
						Command = new Command(viewModel.SortTappedDateAsc),
						Order = ToolbarItemOrder.Secondary,
					};

					tbSortDateDesc = new ToolbarItem
					{
						Text = MyApp.GetPhraze("SortDateDesc"),
						Command = new Command(viewModel.SortTappedDateDesc),
						Order = ToolbarItemOrder.Secondary,
					};
				}
				else
				{
					// The quantity items reuse the view model's date sort commands.
					tbSortQuantAsc = new ToolbarItem
					{
						Text = MyApp.GetPhraze("SortQuantAsc"),
						Command = new Command(viewModel.SortTappedDateAsc),
						Order = ToolbarItemOrder.Secondary,
					};

					tbSortQuantDesc = new ToolbarItem
					{
						Text = MyApp.GetPhraze("SortQuantDesc"),
						Command = new Command(viewModel.SortTappedDateDesc),
						Order = ToolbarItemOrder.Secondary,
					};
				}
			}

			// Items go in a fixed order: help, search, name, date, then quantity sorts. Primary
			// items show on the bar and secondary ones in the overflow menu.
			if (addToolBarItems)
			{
				if (tbHelp != null) ToolbarItems.Add(tbHelp);
				if (tbSearch != null) ToolbarItems.Add(tbSearch);
				if (tbSortNameAsc != null) ToolbarItems.Add(tbSortNameAsc);
				if (tbSortNameDesc != null) ToolbarItems.Add(tbSortNameDesc);
				if (tbSortDateAsc != null) ToolbarItems.Add(tbSortDateAsc);
				if (tbSortDateDesc != null) ToolbarItems.Add(tbSortDateDesc);
				if (tbSortQuantAsc != null) ToolbarItems.Add(tbSortQuantAsc);
				if (tbSortQuantDesc != null) ToolbarItems.Add(tbSortQuantDesc);
			}
		}

		/// <summary>
		/// This method is async void because it is the target of the help item's Command. It
		/// fetches the text again from GetHelp and shows it in an alert titled by the QHelp phrase,
		/// with an Ok button, only when the text is non-null and not the literal "null".
		/// </summary>
		public async void DisplayHelp()
		{
			string helpStr = MyApp.GetHelp(this.ToString());

			if (helpStr != null && helpStr != "null")
			{
				await NavHelper.DisplayAlert(
					MyApp.GetPhraze("QHelp"),
					MyApp.GetHelp(this.ToString()),
					MyApp.GetPhraze("Ok"));
			}
		}
	}
}
