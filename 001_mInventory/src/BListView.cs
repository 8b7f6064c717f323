using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    //This is a class responsible for creating a ListView element with a Command Property
    public class BListView : ListView
    {
        //Define Command Property
        public static BindableProperty ItemClickCommandProperty = BindableProperty.Create("ItemClickCommand", typeof(ICommand), typeof(BListView), null);

        public ICommand ItemClickCommand
        {
            get { return (ICommand)GetValue(ItemClickCommandProperty); }
            set
            {
                SetValue(ItemClickCommandProperty, value);
            }
        }

        /// <summary>
        /// The tap handler is attached here, so any caching strategy gets the command behaviour.
        /// </summary>
        public BListView(ListViewCachingStrategy strategy) : base(strategy)
        {
            this.ItemTapped += OnItemTapped;
        }

        // Custom OnItemTapped. Resets the SelectedItem and sets CS command with Item parameter
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps with no item are ignored.
            if (e.Item != null)
            {
                // With no command bound, the tap does nothing but clear the selection.
                ItemClickCommand?.Execute(e.Item);
                this.SelectedItem = null;
            }
        }
    }
}
