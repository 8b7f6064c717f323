/*
 * Sets up a page for adding or updating a stock item. The constructor builds the view and keeps
 * its binding context as the view model, and Init(sender) fills the header, wires the footer
 * buttons and hands the sender to that view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace mInventory
{ 
    public partial class AddStockItemPage : BasePage
    {
        AddStockItemPageVM binded;
        public AddStockItemPage()
        {
            InitializeComponent();
            Init();
            HideBackTitle();
            // The cast gives null if the binding context is another type; Init(sender) uses this
            // field, so call it only after construction.
            binded = this.BindingContext as AddStockItemPageVM;
        }

        public void Init(InventoryStockPageVM sender)
        {
            // Without an inventory the header and footer stay unset and the view model is never
            // initialized.
            if (sender._Inventory == null)
                return;
            Inventory _Inventory = sender._Inventory;
            _pageHeader.SetIconProduct();
            _pageHeader.SetTitleH1(_Inventory.inv_name);


            //initialize back button
            _pageFooter.SetBackButton(async () =>
            {
                await NavHelper.PopAsync();
            });

            //initialize main button
            if (sender.isModifyAction)
            {
                // Both modes call the same view model handler and differ only in title and button.
                _pageHeader.SetTitleH3(MyApp.GetPhraze("AddStockTitleH3_Update"));
                _pageFooter.SetUpdate(() =>
                {
                    binded.Add_Handle_Clicked();
                });
            }
            else
            {
                _pageHeader.SetTitleH3(MyApp.GetPhraze("AddStockTitleH3_Add"));
                _pageFooter.SetAdd(() =>
                {
                    binded.Add_Handle_Clicked();
                });
            }
            
            //bind variables to all business logic
            binded.Init(sender);
        }
  }
}
