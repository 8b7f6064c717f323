/*
 * Constructs the main page by loading its XAML components, calling Init, then fading the page.
 */
using Xamarin.Forms;

namespace mInventory
{
    public partial class MainHome : BasePage
    {
        public MainHome()
        {
            InitializeComponent();
            Init();
            new AnimatePage(this).Fade(null);
        }
    }
}
