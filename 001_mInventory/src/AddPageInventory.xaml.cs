/*
 * Sets up a page for adding or editing an inventory. The constructor sets the header icon and a
 * back button that pops the page. ConfigurePage then chooses the title and footer buttons by
 * whether the inventory is new, and routes each button to a handler on the AddInventoryPageVM
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

using Microsoft.AppCenter.Crashes;

using mInventory.Includes;

namespace mInventory
{
    public partial class AddPageInventory : BasePage
    {
        public AddPageInventory()
        {
            InitializeComponent();
            Init();

            _pageHeader.SetIconInventory();
            _pageFooter.SetBackButton( () => { this.Navigation.PopAsync(); } );
        }

        public void ConfigurePage( Inventory _inv ) {
            // The footer lambdas capture this view model, so BindingContext must already be set
            // when ConfigurePage is called.
            AddInventoryPageVM binded = (this.BindingContext as AddInventoryPageVM);
            
            if ( !_inv.isNewInventory ) {
                _pageHeader.SetTitleH1( MyApp.GetPhraze( "PageUpdateInvTitle" ) );

                _pageFooter.SetUpdate( () => { binded.Add_Handle_Clicked(); } );

                _pageFooter.SetDelete( () => { binded.Delete_Handle_Clicked(); } );

                _pageFooter.SetAddUser( () => {
                    binded.AddDelegate_Handle_Clicked();
                } );
            }
            else {
                _pageHeader.SetTitleH1( MyApp.GetPhraze( "PageNewInvTitle" ) );

                // A new inventory gets only an Add button; update, delete and add-user are offered
                // only for existing ones.
                _pageFooter.SetAdd( () => { binded.Add_Handle_Clicked(); } );
            }

        }

    }
}
