/*
 * Builds the customize page from its compiled XAML, then runs inherited setup calls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomizePage : BasePage
	{
		public CustomizePage ()
		{
			InitializeComponent ();
			Init();
			HideBackTitle();
		}
	}
}
