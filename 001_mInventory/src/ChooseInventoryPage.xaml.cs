/*
 * Page built from compiled XAML; its constructor loads the layout, then calls Init.
 */
using System.ComponentModel.Design;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChooseInventoryPage : BasePage
	{
        public ChooseInventoryPage()
		{
			InitializeComponent();
            // Runs after InitializeComponent, so the XAML-declared elements already exist.
            Init();
		}


	}
}
