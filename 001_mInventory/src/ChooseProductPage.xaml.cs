/*
 * Builds this page's controls from its compiled XAML layout, then calls Init.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseProductPage : BasePage
	{
		public ChooseProductPage ()
		{
			InitializeComponent ();

            Init();
		}
    }
}
