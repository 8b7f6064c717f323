/*
 * Connects an inventory list page's footer buttons and item selection to its InventoryPageVM view
 * model, which does the work. The constructor reads the view model, enables add and edit controls
 * according to its permission flags, loads items once and maps refresh to a reload.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using mInventory.Includes;

[assembly: ExportFont("Montserrat-Bold.ttf", Alias = "MontserratBold")]
[assembly: ExportFont("Montserrat-Regular.ttf", Alias = "MontserratRegular")]

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPage : BasePage
    {
        public InventoryPageVM binded;
        public InventoryPage()
        {
            InitializeComponent();
            Init();

            // Every later line uses binded, so BindingContext must already hold an InventoryPageVM
            // after the two calls above.
            binded = BindingContext as InventoryPageVM;

            _pageFooter.SetBackButton(() =>
            {
                MessagingCenter.Send<object>(this, "PresentMaster");
            });


            if (binded.CouldAddInv)
            {
                _pageFooter.SetAdd(() =>
                {
                    binded.AddItemsTapped(false);
                });

                // Nested inside the add check, so the edit switch and success handler need both
                // CouldAddInv and CouldEditInv.
                if (binded.CouldEditInv)
                {
                    _pageFooter.SetEditModeSwitch(() =>
                    {
                        binded.EditModeSwitchClicked();
                    });

                    binded.InventoryOperationSuccess += OnInventoryOperationSuccess;
                }
            }


            binded.LoadItems(false);

            _pageFooter.SetRefresh(() =>
            {
                binded.LoadItems(true);
            });
        }

        public void OnInventoryOperationSuccess(object sender, EventArgs e)
        {
            _pageFooter.resetEditModeSwitch();
        }

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A selection that is not an Inventory reaches the view model as null through the as
            // cast.
            binded.PlaylistItemSelected(e.SelectedItem as Inventory);
        }
    }
}
