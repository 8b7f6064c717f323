/*
 * XAML-compiled page built on BasePage; its constructor only loads the compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestConnection : BasePage
    {
        public TestConnection()
        {
            InitializeComponent();
        }
    }
}
