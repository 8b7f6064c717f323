/*
 * A reusable page header that pages fill in by calling one icon setter and the two title setters.
 * Each icon setter passes a fixed image file to ConstructContent, which builds a tinted image and
 * places it in the icon grid's first cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace mInventory.Includes
{
    public partial class PageHeader : Grid
    {
        public PageHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call adds a new image to cell 0,0 of Grid_Icons without removing earlier ones, so
        /// calling two setters puts both icons in that cell.
        /// </summary>
        private void ConstructContent(string _icon, bool isSVG = false)
        {
            TintedCachedImage newContent = new TintedCachedImage();
            // SVG files need SvgImageSource, while other names are assigned as a string that
            // Xamarin.Forms converts to a file source.
            if (isSVG)
            {
                newContent.Source = SvgImageSource.FromFile(_icon);
            }
            else
            {
                newContent.Source = _icon;
            }
            // The tint is read from the application's resource dictionary by key, so a missing key
            // throws here.
            newContent.TintColor = (Color)Application.Current.Resources["BrandOverlay1"];
            newContent.VerticalOptions = LayoutOptions.End;
            Grid_Icons.Children.Add(newContent, 0, 0);
        }

        public void SetIconCloud()
        {
            ConstructContent("cloudlogin.png");
        }

        public void SetIconProduct()
        {

            ConstructContent("product.svg", true);
        }
        public void SetIconAccount()
        {

            ConstructContent("warehouse.png");
        }
        public void SetIconInventory()
        {

            ConstructContent("inventory.png");
        }
        public void SetIconStock()
        {

            ConstructContent("stock.png");
        }
        public void SetIconUser()
        {

            ConstructContent("user_checked.png");
        }
        public void SetIconForm()
        {

            ConstructContent("submit.png");
        }
        public void SetIconBug()
        {

            ConstructContent("bug.png");
        }
        public void SetIconNewFeature()
        {

            ConstructContent("idea.svg", true);
        }

        public void SetIconLocation()
        {

            ConstructContent("location.png");
        }
        public void SetTitleH3(string text)
        {
            TitleH3.Text = text;
        }
        public void SetTitleH1(string text)
        {
            TitleH1.Text = text;
        }
    }
}
