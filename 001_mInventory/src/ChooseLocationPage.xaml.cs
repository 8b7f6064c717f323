/*
 * Builds the page from compiled XAML, calls Init, then initializes its ChooseLocationPageVM
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseLocationPage : BasePage
	{
		public ChooseLocationPage ()
		{
			InitializeComponent ();
			Init ();
			(BindingContext as ChooseLocationPageVM).Init ();
		}
    }
}
