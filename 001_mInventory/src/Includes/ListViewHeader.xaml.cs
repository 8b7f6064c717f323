/*
 * Code-behind for a StackLayout whose children come from compiled XAML, built when the constructor
 * calls InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Includes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewHeader : StackLayout
    {
        public ListViewHeader()
        {
            InitializeComponent();
        }
    }
}
