/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory.PageTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Add_Update_Template : ContentPage
    {
        public Add_Update_Template()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
