using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace mInventory
{
    /// <summary>
    /// Account page view model
    /// </summary>
    public class AccountsPageVM : BaseVM
    {
        /// <summary>
        /// Resquest Account List loader
        /// </summary>
        private AccountsLoader _ItemsLoader;

        /// <summary>
        /// Selected account on page
        /// </summary>
        private Account _slectedItem;

        private bool _isEditMode;

        /// <summary>
        /// Observable account list, with appropriate event triggers
        /// </summary>
        public ObservableCollection<Account> ItemsList
        {
            get { return this._itemslist; }
            set => SetValue(ref _itemslist, value);
        }

        /// <summary>
        /// Command for manage accounts
        /// </summary>
        public ICommand ManageAccountsCommand => new Command(() => { MyApp.NavigateMainPage("ManageAccountPage"); });

        /// <summary>
        /// Command for Settings page
        /// </summary>
        public ICommand SettingsCommand => new Command(() => { MyApp.NavigateMainPage("SettingsPage"); });

        /// <summary>
        /// FOur account list page, longtap event is enabled to get Edit item view, this is view rendefiner toggler.
        /// </summary>
        public bool isEditMode { get => _isEditMode; set => SetValue(ref _isEditMode, value); }

        /// <summary>
        /// True when an existing account is selected for editing
        /// </summary>
        public bool isModifyItem { get; set; }

        /// <summary>
        /// Account to modify
        /// </summary>
        public Account toModifyItem { get; set; }

        /// <summary>
        /// Execute Event on operation success
        /// </summary>
        public event EventHandler AccountOperationSuccess;

        /// <summary>
        /// Item on account list tap detector
        /// </summary>
        public ICommand ItemClickedCommand => new Command((item) => { PlaylistItemSelected(item as Account); });

        /// <summary>
        /// Selected item
        /// </summary>
        public Account SelectedItem
        {
            get { return this._slectedItem; }
            set => SetValue(ref _slectedItem, value);
        }

        private ObservableCollection<Account> _itemslist = new ObservableCollection<Account>();

        /// <summary>
        /// Key-value phrases
        /// </summary>
        public string Phraze_PageTitle { get; set; }
        public string Phraze_LstHeadTitle { get; set; }
        public string Phraze_ManageAcc { get; set; }
        public string Phraze_SettingsP { get; set; }

        /// <summary>
        /// If new user, display welocome messagw "Welcome - You dont have aby account created, Tap on add icon to create your first account!"
        /// </summary>
        public bool isDisplayWelcomeMessage;
        public AccountsPageVM()
        {
            Phraze_PageTitle = MyApp.GetPhraze("PageManageAcc");
            Phraze_LstHeadTitle = MyApp.GetPhraze("LstTitle_Inventories_Products");
            Phraze_ManageAcc = MyApp.GetPhraze("ManageAcc");
            Phraze_SettingsP = MyApp.GetPhraze("SettingsPage");
        }

        /// <summary>
        /// Resets the pending edit state
        /// </summary>
        public void OnAppearing()
        {
            isModifyItem = false;
            toModifyItem = null;
        }

        /// <summary>
        /// Load items synchronously or asynchronously
        /// </summary>
        public void LoadItems(bool fromServer)
        {
            // A new loader is built on every call, so each load attaches parseResult to a fresh
            // instance; parseResult reads the loader that raised it.
            _ItemsLoader = new AccountsLoader(this.rm);
            _ItemsLoader.ParsedResultHandler += parseResult;
            _ItemsLoader.LoadItems(fromServer);
        }

        /// <summary>
        /// Parese results from post-async
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void parseResult(object sender, EventArgs e)
        {
            AccountsLoader loader = (AccountsLoader)sender;
            // A non-null list replaces the whole collection and ends here; the welcome alert is
            // shown only when the loader returns no list.
            if (loader.ItemsList != null) { this.ItemsList = loader.ItemsList; return; }
            this.ItemsList.Clear();

            // The flag is a plain field with no setter or notification, so it must be set before
            // the load finishes to take effect.
            if (isDisplayWelcomeMessage)
            {
              await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("EmptyAccountsWelcom"), MyApp.GetPhraze("Ok"), null);
            }
        }

        /// <summary>
        /// Collection tap detected. It has two view, 
        /// if the account is selected, if not edit mode, navigate the user to main Inventory Page with newly user selected accunt
        /// else if the user is in edit mode. If the item is owned be the user it navigates to-edit individual item
        /// </summary>
        public void PlaylistItemSelected(Account _item)
        {
            // A null tap arrives when SelectedItem is reset below, which re-fires selection;
            // returning here stops that second pass.
            if(_item ==null) { return; }

            // In edit mode only accounts the user may edit open the form; taps on other accounts
            // are ignored without a message.
            if (isEditMode)
            {
                //Edit flow only if the user is the owner
                if (_item.CouldEditMyDetails)
                {
                    isModifyItem = true;
                    toModifyItem = _item;
                    ToAddEditItem();//Call add -> modify 
                }
            }
            else
            {
                // The selected account must be stored before navigating, since pages that follow
                // read MyApp.SelectedAccount.
                MyApp.SelectedAccount = _item;
                MyApp.NavigateMainPage("AfterAccountSelected");
            }
            // Clearing the selection lets the same account be tapped again; without it the list
            // would not report a repeat tap.
            SelectedItem = null;
        }

        /// <summary>
        /// Toggles editMode if longtap is detected
        /// </summary>
        public void EditModeSwitchClicked()
        {
            isEditMode = !isEditMode;
        }

        /// <summary>
        /// Navigates to Add Edit page, 
        /// if you are in edit mode. (isEditMode) return error
        /// if at max item capacity. - constraint on number of items an account can generate (Effective free service) 
        /// </summary>
        public async void AddItemsTapped()
        {
            if (isEditMode)
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("TurnOffEdtMode"), MyApp.GetPhraze("Ok"), null); ;
                return;
            }
            // The limit applies only to new accounts; with a limit of 3 and 3 accounts listed,
            // adding is refused while editing still works.
            if (!isModifyItem & ItemsList.Count >= MyApp.Rules.MaxAccountsCount())
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("MaxAccWarn"), MyApp.GetPhraze("Ok"), null); ;
                return;
            }
            ToAddEditItem();
        }

        /// <summary>
        /// Navigate page to Add-Edit account page, and attaches event listener for Account operation closure
        /// </summary>
        private async void ToAddEditItem()
        {
            AddAccountPage P = new AddAccountPage();
            // SetCaller must run before the page opens so the form reads isModifyItem and
            // toModifyItem from this view model.
            P.SetCaller(this);
            AddAccountPageVM addAccountPageVM = (AddAccountPageVM)P.BindingContext;
            // A handler is attached on each push and never removed, so every opened form raises
            // its own success once.
            addAccountPageVM.AddAccountSuccess += HandleAddAccountSuccess;
            await NavHelper.PushAsync(P);
        }

        /// <summary>
        /// Event triggered when Accoubt operation have been performed , post server response, Hence reload items
        /// </summary>
        public async void HandleAddAccountSuccess(object sender, EventArgs e)
        {
            //Back to AccountPage
            await NavHelper.PopAsync();
            // Edit mode is switched off after any completed operation, so the list returns to
            // normal tap behaviour.
            if (isEditMode) { isEditMode = false; }//switch to non-editmode by default

            if (AccountOperationSuccess != null)
            {
                AccountOperationSuccess(this, EventArgs.Empty);
            }

            //Re-load accounts
            LoadItems(true);
        }
    }
}
