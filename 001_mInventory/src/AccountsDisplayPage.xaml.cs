/*
 * Builds the accounts page, then sets the welcome-message flag on its view model and starts
 * loading items.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountsDisplayPage : BasePage
	{
		public AccountsDisplayPage()
		{
			InitializeComponent();
			Init();
			AccountsPageVM vm = BindingContext as AccountsPageVM;
			// The flag is set before LoadItems is called.
			vm.isDisplayWelcomeMessage = true;
			vm.LoadItems(false);
		}
	}
}
