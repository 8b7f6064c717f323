/*
 * Products page that connects its footer buttons to a ProductsPageVM taken from the binding
 * context and passes page appearances on to it. The constructor links the view model, sets the
 * footer actions, gives the page to the view model, then loads items with false. The footer's
 * refresh action loads with true instead.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    public partial class ProductsPage : BasePage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base page handling on each appearance.
            binded.OnAppearing();
        }

        public ProductsPage()
        {
            binded = BindingContext as ProductsPageVM;
            
            InitializeComponent();

            Init();

            _pageFooter.SetBackButton(() =>
            {
                MessagingCenter.Send<object>(this, "PresentMaster");
            });
            // The add button is set only when the app rules allow adding products.
            if (MyApp.Rules.CouldAddProduct())
            {
                _pageFooter.SetAdd(() =>
                {
                    binded.AddItemsTapped();
                });
            }
            _pageFooter.SetRefresh(() =>
            {
                binded.LoadItems(true);
            });
            _pageFooter.SetLocation(() =>
            {
                binded.LocationTapped();
            });
            _pageFooter.SetPhotoView(() =>
            {
                binded.PhotoViewOptionTapped();
            });
            binded.SetParent(this);
            binded.LoadItems(false);
        }
        

        public string ViewBy => viewBy;


        ProductsPageVM binded;
        string viewBy = "Icon";//Icon or Photo
    }
}
