/*
 * Builds the master page from its XAML, runs the inherited Init, hides the navigation bar and sets
 * a page margin chosen by platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMaster : BasePage
    {
        public MainMaster()
        {
            InitializeComponent();

            Init();

            NavigationPage.SetHasNavigationBar(this, false);

            // Platforms other than Android and iOS match no case, so this code leaves Padding
            // unchanged for them.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    Padding = Keys.AndroidPageMargin;
                    break;
                case Device.iOS:
                    Padding = Keys.iOSPageMargin;
                    break;
            }
        }
    }
}
