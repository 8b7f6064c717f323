using mInventory.Models;
using mInventory.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginRegPage : BasePage
    {
        public LoginRegPage()
        {

            // Builds the XAML tree, so it must run before Init.
            InitializeComponent();
            Init();

            HideBackTitle();

        }


    }
}
