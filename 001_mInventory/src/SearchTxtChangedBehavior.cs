using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Searches as the user types: every text change runs the SearchBar's SearchCommand (the
    /// two-way bound keyword is already updated when TextChanged fires).
    /// </summary>
    public class SearchTxtChangedBehavior : Behavior<SearchBar>
    {
        protected override void OnAttachedTo(SearchBar bar)
        {
            base.OnAttachedTo(bar);
            bar.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bar)
        {
            bar.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bar);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var bar = (SearchBar)sender;
            object parameter = bar.SearchCommandParameter ?? e.NewTextValue;
            if (bar.SearchCommand != null && bar.SearchCommand.CanExecute(parameter))
            {
                bar.SearchCommand.Execute(parameter);
            }
        }
    }
}
