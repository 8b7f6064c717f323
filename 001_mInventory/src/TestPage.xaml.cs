/*
 * Compiled XAML page whose bindings resolve against a fresh TestPageVM.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : ContentPage
    {

        public TestPage()
        {
            // Set before InitializeComponent, so elements inherit this view model as they are
            // created.
            BindingContext = new TestPageVM();
            InitializeComponent();
        }
    }
}
