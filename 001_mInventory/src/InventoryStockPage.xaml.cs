/*
 * Sets up the stock page for one inventory. Init checks the inventory, fills the header with its
 * name and creation date, and attaches footer buttons that call the view model held in binded,
 * then hands the inventory to that view model. Stock-changing buttons appear only when the account
 * rules allow adding stock.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using mInventory.Includes;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryStockPage : BasePage
    {
        /// <summary>
        /// View model taken from the binding context; all footer handlers and OnAppearing delegate
        /// to it.
        /// </summary>
        InventoryStockPageVM binded;
        public InventoryStockPage()
        {
            this.binded = (this.BindingContext as InventoryStockPageVM);

            this.InitializeComponent();

            this.Init();
        }

        public bool Init(Inventory _inventory)
        {
            // Returns false before touching the header or footer, so the caller knows the page was
            // not set up.
            if (_inventory == null) { return false; }
            if (_inventory.inv_creation_date == null || _inventory.inv_name == null) { return false; }

            this._pageHeader.SetIconStock();
            this._pageHeader.SetTitleH3(MyApp.GetPhraze("CreatedInTitleH3") + _inventory.inv_creation_date.ToString("MMMM d, yyyy"));
            this._pageHeader.SetTitleH1(_inventory.inv_name);

            this._pageFooter.SetBackButton(() => {

                this.Navigation.PopAsync();
            });

            if (MyApp.Rules.CouldAddStock_Account() == true)
            {
                this._pageFooter.SetAdd(() => {

                    this.binded.Add_Handle_Tapped();
                });

                // Approve additionally requires the inventory's stock buffer button flag.
                if (_inventory.IsViewableStBuffBt == true)
                {
                    this._pageFooter.SetApprove(() => {

                        this.binded.Resolve_Buffer_Handle_Clicked();
                    });
                }

                if (MyApp.Rules.IsSharedInv(_inventory.lvl_id.Value) == true)
                {
                    this._pageFooter.SetLeave(() => {

                        this.binded.OnLeaveInvTapped();
                    });
                }
            }

            // Refresh is added regardless of account rules.
            this._pageFooter.SetRefresh(() => {

                this.binded.RefreshInvStockData();
            });

            this.HideBackTitle();

            this.binded.Init(_inventory);

            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.binded.OnAppearing();
        }
    }
}
