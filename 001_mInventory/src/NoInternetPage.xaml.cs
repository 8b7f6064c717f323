/*
 * Page code-behind that loads its XAML layout and then runs the base page's Init.
 */
using mInventory.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    public partial class NoInternetPage : BasePage
    {

		public NoInternetPage()
		{
			InitializeComponent();
            Init();
		}
	}
}
