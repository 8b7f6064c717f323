/*
 * Sets up a page for entering a new product or editing an existing one. Init fills in the header,
 * wires the footer buttons and hands the product to the bound view model, whose handlers do the
 * adding, updating and deleting.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using mInventory.Includes;
using mInventory.Models;
using System;
using Xamarin.Forms;

namespace mInventory
{
    public partial class AddProductPage: BasePage
    {
        public AddProductPage()
        {
            InitializeComponent();

            Init();
        }

        public void Init(Product _product)
        {
            _pageHeader.SetIconProduct();

            _pageFooter.SetBackButton(async () =>
            {
                await NavHelper.PopAsync();
            });

            // This cast uses as, so binded is null when the BindingContext is not an
            // AddProductPageVM, and the next line would then throw.
            var binded = this.BindingContext as AddProductPageVM;

            binded.Init(_product);

            // A false flag is treated as an existing product.
            if (_product.isNewProduct == true)
            {
                _pageHeader.SetTitleH1(MyApp.GetPhraze("PageNewPrTitle"));

                _pageFooter.SetAdd(() =>
                {
                    binded.Add_Handle_Clicked();
                });
            }
            else
            {
                _pageHeader.SetTitleH1(MyApp.GetPhraze("PageUpdatePrTitle"));

                // Existing products get update and delete buttons only when this rule allows
                // adding; otherwise only the back button is wired.
                if (MyApp.Rules.CouldAddProduct())
                {
                    // Update calls the same view-model handler as Add.
                    _pageFooter.SetUpdate(() =>
                    {
                        binded.Add_Handle_Clicked();
                    });

                    _pageFooter.SetDelete(() =>
                    {
                        binded.Delete_Handle_Clicked();
                    });
                }
            }
        }
    }
}
