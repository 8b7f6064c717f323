/*
 * Code-behind for a BoxView whose properties come from compiled XAML, applied when the constructor
 * calls InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Includes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewFooter : BoxView
    {
        public ListViewFooter()
        {
            InitializeComponent();
        }
    }
}
