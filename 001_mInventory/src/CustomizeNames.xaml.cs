/*
 * A Xamarin.Forms page that takes its view model from BindingContext and has it save the names
 * each time the page disappears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace mInventory
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class CustomizeNames : BasePage
    {
        CustomizeNamesVM binded;
        public CustomizeNames()
        {
            InitializeComponent();
            Init();
            HideBackTitle();
            // Read after InitializeComponent and Init, so any BindingContext they set is picked
            // up.
            binded = BindingContext as CustomizeNamesVM;
        }

        protected override void OnDisappearing()
        {
            binded.SaveNamesApp();
            base.OnDisappearing ();

        }
    }
}
