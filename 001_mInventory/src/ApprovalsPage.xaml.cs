/*
 * Page built from compiled XAML; its constructor creates the controls, then calls Init.
 */
using Xamarin.Forms.Xaml;

namespace mInventory
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalsPage : BasePage
    {
        public ApprovalsPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the XAML-defined controls already exist.
            Init();
        }

    }
}
