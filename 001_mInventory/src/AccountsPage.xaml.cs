using mInventory.Includes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountsPage : BasePage
    {
        public AccountsPageVM binded;
        public AccountsPage()
        {
            InitializeComponent();
            Init();
            // Casts the view model set up by the XAML; if the binding context is not an
            // AccountsPageVM, binded is null and each later call on it throws.
            binded = this.BindingContext as AccountsPageVM;
            _pageFooter.SetBackButton(() => MyApp.NavigateMainPage("FirstPageAfterLogin"));
            _pageFooter.SetAdd(() => binded.AddItemsTapped());
            _pageFooter.SetEditModeSwitch(() => binded.EditModeSwitchClicked());
            // Refresh reloads with true, while the first load below passes false.
            _pageFooter.SetRefresh(() => binded.LoadItems(true));
            binded.AccountOperationSuccess += OnServerOperationSuccess;
            binded.SetParent(this);
            binded.LoadItems(false);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            binded.OnAppearing();
        }
        public void OnServerOperationSuccess(object sender, EventArgs e)
        {
            // Returns the footer's edit-mode switch to its reset state after the view model
            // reports a successful account operation.
            _pageFooter.resetEditModeSwitch();
        }
    }
}
