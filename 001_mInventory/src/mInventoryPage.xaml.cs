/*
 * Master-detail page that creates its view model as the binding context and gives it a reference
 * back to the page.
 */
using mInventory.Resx;
using Xamarin.Forms;

namespace mInventory
{
    public partial class mInventoryPage : Xamarin.Forms.MasterDetailPage
    {

        mInventoryPageVM binded;

        public mInventoryPage()
        {
            BindingContext = new mInventoryPageVM();
            binded = BindingContext as mInventoryPageVM;
            binded.SetParent(this);
            InitializeComponent();
            // Called after InitializeComponent so that the elements defined in XAML already exist.
            binded.ConfigurePage();
        }

    }

}
