/*
 * Grid-based list item icon whose XAML layout is compiled at build time rather than parsed at
 * runtime.
 */
using mInventory.Includes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Includes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewItemIcon : Grid
    {
        public ListViewItemIcon()
        {
				// Builds the children declared in XAML; without this call the grid stays empty.
				this.InitializeComponent();
			}
	}
}
