/*
 * Grid-based list item view whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.Includes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListViewItemPhoto : Grid
    {
        public ListViewItemPhoto()
        {
            InitializeComponent();
        }
    }
}
