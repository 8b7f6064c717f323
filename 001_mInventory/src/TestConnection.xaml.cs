using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestConnection : BasePage
    {
        public TestConnection()
        {
            // Sets no BindingContext, so the ProcessResult and Try command bindings stay empty
            // until one is assigned.
            InitializeComponent();
        }
    }
}
