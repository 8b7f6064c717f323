/*
 * Builds a search screen: the constructor loads the XAML, runs base setup, hides the back-button
 * title, then appends a result list to Container. Each row shows an item's Name with its Details
 * beneath, colored from application resources. Each time the page appears, focus moves to the
 * search bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : BasePage
    {
        public SearchPage()
        {
            InitializeComponent();
            Init();
            HideBackTitle();
            BuildPage();
        }

        private void BuildPage()
        {
            // RecycleElement reuses row cells while scrolling and rebinds them to new items, so
            // cells must get all their state from bindings.
            var searchResultList = new BListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = new DataTemplate(() =>
                {

                    var textCell = new TextCell
                    {
                        TextColor = (Color)Application.Current.Resources["GrayGrade1"],
                        DetailColor = (Color)Application.Current.Resources["GrayGrade3"],
                    };

                    textCell.SetBinding(TextCell.TextProperty, new Binding(nameof(SearchObject.Name)));
                    textCell.SetBinding(TextCell.DetailProperty, new Binding(nameof(SearchObject.Details)));

                    return textCell;
                }),
                SeparatorColor = (Color)Application.Current.Resources["GrayGrade4_2"]
            };

            // ItemsList and ItemClickedCommand are resolved against whatever BindingContext the
            // page has, so the list only fills and responds to taps once that context is a
            // SearchPageVM.
            searchResultList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding(nameof(SearchPageVM.ItemsList)));
            searchResultList.SetBinding(BListView.ItemClickCommandProperty, new Binding(nameof(SearchPageVM.ItemClickedCommand)));

            Container.Children.Add(searchResultList);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returning from another page.
            searchBar.Focus();
        }
    }
}
