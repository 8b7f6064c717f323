/*
 * Collects a product, a quantity and notes for one destination inventory, either as a new stock
 * entry or as a change to an existing stock line, and sends it to the server as a single stock
 * change. Init decides the mode from the calling stock page. In modify mode the source inventory
 * is locked and the product tap opens product details instead. Without a modify target the user
 * may pick a source inventory first; this switches the product picker from the account's product
 * list to that source's stock lines. Add_Handle_Clicked checks the input in a fixed order, then
 * SubmitData builds the request, and a server success raises ItemAddSucess.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class AddStockItemPageVM : BaseVM
    {
        public string Ph_PageTitle
        {
            get { return _Ph_PageTitle; }
            set { this.SetValue(ref _Ph_PageTitle, value); }
        }
        private string _Ph_PageTitle;

        public string Ph_Stock { get; set; }
        public string Ph_Notes { get; set; }
        public string Ph_FldAddNotes { get; set; }
        

        /// <summary>
        /// Product used when no source inventory is chosen. It comes from the account product list,
        /// or in modify mode from Init, which builds it from the stock line. SubmitData reads only
        /// its pr_id, and ToProductDetails needs it to be non-null.
        /// </summary>
        private Product SelectedProduct { get; set; }
        /// <summary>
        /// A field rather than a property so TryParse in Add_Handle_Clicked can write it as an out
        /// argument. SubmitData reads the parsed value afterwards.
        /// </summary>
        private int ProductQuantity;
        public Inventory SelectedInventory { get; set; }


        /// <summary>
        /// Non-null only in modify mode. It allows a zero quantity, rejects an unchanged quantity,
        /// and makes SubmitData send a difference instead of an absolute amount.
        /// </summary>
        private Stock SelectedItemToModify { get; set; }

        /// <summary>
        /// Set by the inventory chooser and cleared again on a same-inventory pick or by the remove
        /// command. While set, products come from its stock and SubmitData sends its inv_id as
        /// FromInvID.
        /// </summary>
        public Inventory SelectedSourceInventory { get; set; }
        /// <summary>
        /// Stock line picked from the source inventory. Add_Handle_Clicked caps the quantity at its
        /// ProductQuantity.
        /// </summary>
        private Stock SelectedStockProduct { get; set; }

        public bool isEnabledChooseFromInv
        {
            get { return _isEnabledChooseFromInv; }
            set { this.SetValue(ref _isEnabledChooseFromInv, value); }
        }
        private bool _isEnabledChooseFromInv = true;

        public bool isEnabledChooseFromInvIcon
        {
            get { return _isEnabledChooseFromInvIcon; }
            set { this.SetValue(ref _isEnabledChooseFromInvIcon, value); }
        }
        private bool _isEnabledChooseFromInvIcon = false;

        /// <summary>
        /// Cleared in modify mode, where Products_Handle_Tapped opens the product's details instead
        /// of a picker.
        /// </summary>
        private bool isEnabledChoosePr = true;

        public double viewSourceInvOpacity
        {
            get { return _viewSourceInvOpacity; }
            set { this.SetValue(ref _viewSourceInvOpacity, value); }
        }
        /// <summary>
        /// Lowered to 0.5 in modify mode, alongside isEnabledChooseFromInv being cleared.
        /// </summary>
        private double _viewSourceInvOpacity = 1;

        public string toModifyProductName
        {
            get { return _toModifyProductName; }
            set { this.SetValue(ref _toModifyProductName, value); }
        }
        private string _toModifyProductName;

        public string fromInventoryName
        {
            get { return _fromInventoryName; }
            set { this.SetValue(ref _fromInventoryName, value); }
        }
        private string _fromInventoryName;

        public string ProductQuantityTxt
        {
            get { return _productQuantityTxt; }
            set { this.SetValue(ref _productQuantityTxt, value); }
        }
        private string _productQuantityTxt;


        public string TransNotes
        {
            get { return _notes; }
            set { this.SetValue(ref _notes, value); }
        }
        private string _notes;

        public event EventHandler ItemAddSucess;

        /// <summary>
        /// Each read of these properties builds a new Command instance around the handler.
        /// </summary>
        public ICommand ProductChooseCommand => new Command(Products_Handle_Tapped);
        public ICommand FromInvChooseCommand => new Command(FromInv_Handle_Tapped);
        public ICommand FromInvChooseCommandDel => new Command( RemoveFromInventory_Handle_Tapped);

        public ICommand ProductDetailsCommand => new Command(ToProductDetails);

        /// <summary>
        /// The two label fields are written directly rather than through their properties, so
        /// SetValue is not involved at construction.
        /// </summary>
        public AddStockItemPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleAddStock");
            Ph_Stock = MyApp.GetPhraze("Fld_TotStock");
            Ph_Notes = MyApp.GetPhraze("Fld_TrNotes");
            Ph_FldAddNotes = MyApp.GetPhraze("Fld_AddNotes");

            _toModifyProductName = MyApp.GetPhraze("TxtChooseProduct");
            _fromInventoryName = MyApp.GetPhraze("TxtChooseInventory");

        }

        /// <summary>
        /// The destination inventory always comes from the sender. Everything else changes only
        /// when the sender is in modify mode; otherwise the constructor's defaults stay.
        /// </summary>
        public void Init(InventoryStockPageVM senderObj)
        {
            SelectedInventory = senderObj._Inventory;

            if (senderObj.isModifyAction)
            {
                Ph_PageTitle = MyApp.GetPhraze("PageTitleUpdateStock");
                isEnabledChooseFromInv = false;
                viewSourceInvOpacity = 0.5;
                isEnabledChoosePr = false;
                SelectedItemToModify = senderObj.SelectedItemToModify;
                toModifyProductName = SelectedItemToModify.ProductName;

                // Only id and name are copied. This is enough for SubmitData and for
                // ToProductDetails, which looks the full product up by pr_id.
                SelectedProduct = new Product() { pr_id = SelectedItemToModify.ProductID, pr_name = SelectedItemToModify.ProductName};

                ProductQuantityTxt = SelectedItemToModify.ProductQuantity.ToString();
            }
           
        }

        public async void Add_Handle_Clicked()
        {
            string msg_error_txt = MyApp.GetPhraze("Error");
            string msg_ok_txt = MyApp.GetPhraze("Ok");
            // On failure TryParse sets ProductQuantity to 0. The result is checked only after the
            // product check, so a missing product is reported first.
            bool success = Int32.TryParse(ProductQuantityTxt, out ProductQuantity);

            // Non-short-circuit & evaluates both sides. The alert appears only when neither an
            // account product nor a source stock line has been chosen.
            if (SelectedProduct == null & SelectedStockProduct == null)
            {
                await NavHelper.DisplayAlert(msg_error_txt, MyApp.GetPhraze("PlzAddProduct"), msg_ok_txt);
                return;
            }


            if (!success)
            {
                await NavHelper.DisplayAlert(msg_error_txt, MyApp.GetPhraze("PlzEntrNumericValue"), msg_ok_txt);
                return;
            }

            // New entries need a strictly positive amount. In modify mode 0 is allowed, so a stock
            // line can be set to zero, but negatives are refused by the next check.
            if (ProductQuantity <= 0 & SelectedItemToModify == null)
            {
                await NavHelper.DisplayAlert(msg_error_txt, MyApp.GetPhraze("PlzEntrPositiceVal"), msg_ok_txt);
                return;
            }

            if (SelectedItemToModify != null & ProductQuantity < 0)
            {
                await NavHelper.DisplayAlert(msg_error_txt, MyApp.GetPhraze("PlzEntrPositiceValOrZero"), msg_ok_txt);
                return;
            }

            // Source check example: the source holds 5 and the user enters 8, so the
            // QuantityOutOfStock alert is shown. Entering 5 passes.
            if(SelectedStockProduct != null)
            {
                if(ProductQuantity > SelectedStockProduct.ProductQuantity)
                {
                    await NavHelper.DisplayAlert(msg_error_txt, MyApp.GetPhraze("QuantityOutOfStock"), msg_ok_txt);
                    return;
                }
               
            }
            else if (SelectedItemToModify != null)
            {
                // Modify check example: the current quantity is 10 and the user enters 10, so the
                // request is refused as unchanged. Entering 7 goes on to SubmitData.
                if (ProductQuantity == SelectedItemToModify.ProductQuantity)
                {
                    await NavHelper.DisplayAlert(msg_error_txt, MyApp.GetPhraze("StocknotChanged"), msg_ok_txt);
                    return;
                }
            }
           


            SubmitData();

        }

        private void SubmitData()
        {
            // Both IDs stay 0 when the matching branch does not set them. FromInvID 0 is what a
            // request without a source inventory carries.
            int FromInventoryID = 0;
            int ProductID = 0;
            bool force_Add = false;

            // With a source inventory the product id comes from the chosen stock line, not from
            // SelectedProduct, which FromInv_Handle_Tapped cleared.
            if (SelectedSourceInventory != null)
            {
                FromInventoryID = SelectedSourceInventory.inv_id;
                ProductID = SelectedStockProduct.ProductID;
                
                //if forced add of stock
                if (MyApp.Rules.CouldAddStock(SelectedSourceInventory))
                    force_Add = true;
                    
            }
            else
            {
                ProductID = SelectedProduct.pr_id;
            }

            // In modify mode the server gets the difference: current 10 and entered 7 gives -3,
            // while entered 12 gives +2. A new entry of 4 is sent as 4.
            int quantityChange = SelectedItemToModify != null ? ProductQuantity - SelectedItemToModify.ProductQuantity : ProductQuantity;
            // Add new stock
            SubmittedStockChange submittedWorkflowChange = new SubmittedStockChange()
            {
                AccountID = MyApp.SelectedAccount.ac_id,
                FromInvID = FromInventoryID,
                ToInvID = SelectedInventory.inv_id,
                ProductID = ProductID,
                QuantityChange = quantityChange,
                OwnerID = MyApp.UserID,
                Action = Keys.ServerAddStockItemKey,
                ForceAdd = force_Add,
                Notes = TransNotes
            };

            // Only the success callback acts, by raising ItemAddSucess. The timeout and fail
            // callbacks have empty bodies in this class.
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, submittedWorkflowChange, false, null, false);


        }
        private async void Products_Handle_Tapped()
        {

            // In modify mode the product is fixed, so the tap is redirected to the product details
            // flow.
            if (!isEnabledChoosePr)
            {
                ToProductDetails();
                return;
            }


            var _page = new ChooseProductPage();
            ChooseProductPageVM page_binding = _page.BindingContext as ChooseProductPageVM;

            string source_object = "Account";
            Inventory _sourceInventory = null;

            // With a source inventory the chooser is initialised in "Stock" mode over that
            // inventory's stock lines. Otherwise it uses "Account" mode, which loads the product
            // list.
            if (SelectedSourceInventory != null)
            {
                source_object = "Stock";
                _sourceInventory = SelectedSourceInventory;
                // ChooseProductPageVM passes the tapped item as the event sender. An item of
                // another type casts to null, and the handler returns without closing the chooser.
                page_binding.ProcessItemSelected += async (source, args) =>
                {
                    SelectedStockProduct = source as Stock;
                    if (SelectedStockProduct is null)
                    {
                        return;
                    }
                    toModifyProductName = SelectedStockProduct.ProductName;
                    await NavHelper.PopAsync();
                };

            }
            else
            {
                // Same pattern for account products. The picked product's name replaces the
                // placeholder label before the chooser is popped.
                page_binding.ProcessItemSelected += async (source, args) =>
                {
                    SelectedProduct = source as Product;
                    if (SelectedProduct is null)
                    {
                        return;
                    }
                    toModifyProductName = SelectedProduct.pr_name;
                    await NavHelper.PopAsync();
                };
            }


            // The handler is attached before Init and the push, so a selection arriving from the
            // chooser always finds a subscriber.
            page_binding.Init(source_object,_sourceInventory);
            await NavHelper.PushAsync(_page, false);

        }


        /// <summary>
        /// The product and stock line are cleared first because a product picked from the account
        /// list or an earlier source's stock would no longer match the new source site.
        /// </summary>
        private async void FromInv_Handle_Tapped()
        {
            //empty product link
            SelectedProduct = null;
            SelectedStockProduct = null;
            toModifyProductName = MyApp.GetPhraze("TxtChooseProduct");


            var _page = new ChooseInventoryPage();
            ChooseInventoryPageVM page_binding = _page.BindingContext as ChooseInventoryPageVM;

            // The chooser receives the destination's id as its target.
            page_binding.Init(SelectedInventory.inv_id);
            // ChooseInventoryPageVM raises this event with itself as sender, so the handler reads
            // the chooser's SelectedItem rather than the sender.
            page_binding.ProcessItemSelected += async (source, args) =>
            {
                SelectedSourceInventory = page_binding.SelectedItem;
                ChosenFromInventory();
                await NavHelper.PopAsync();
            };
            await NavHelper.PushAsync(_page, false);
        }

        /// <summary>
        /// Refuses a source equal to the destination by clearing SelectedSourceInventory again. The
        /// caller does not await this async void method, so its PopAsync continues once this method
        /// reaches its first await.
        /// </summary>
        private async void ChosenFromInventory()
        {
            int SourceInventoryID = SelectedSourceInventory.inv_id;
            int DestInventoryID = SelectedInventory.inv_id;
            if (SourceInventoryID == DestInventoryID)
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("SourceInvSameDestWarn"), MyApp.GetPhraze("Ok"));
                SelectedSourceInventory = null;
                return;
            }

            fromInventoryName = SelectedSourceInventory.inv_name;
            // Set here and cleared by RemoveFromInventory_Handle_Tapped.
            isEnabledChooseFromInvIcon = true;

        }
        /// <summary>
        /// Undoes a source choice completely. The page returns to account-product mode with both
        /// labels showing their placeholders.
        /// </summary>
        private void RemoveFromInventory_Handle_Tapped()
        {

            SelectedSourceInventory = null;
            SelectedProduct = null;
            SelectedStockProduct = null;
            fromInventoryName = MyApp.GetPhraze("TxtChooseInventory");
            toModifyProductName = MyApp.GetPhraze("TxtChooseProduct");

            isEnabledChooseFromInvIcon = false;

        }

        public void TimoutCallBack()
        {
            
        }

        /// <summary>
        /// The message and payload are ignored; subscribers only learn that the request succeeded.
        /// </summary>
        public void ResponseCallBack_Success(string msg,object e)
        {
            ItemAddSucess?.Invoke(this, EventArgs.Empty);
        }

        public void ResponseCallBack_Fail(string msg)
        {
            
        }

        /// <summary>
        /// Does nothing unless SelectedProduct is set, so it has no effect after a product is
        /// picked from a source's stock.
        /// </summary>
        public void ToProductDetails()
        {
            if (SelectedProduct != null)
            {
                // When the global product list is not loaded yet, it is loaded first. The lookup
                // then runs from the loader's completion handler, so MyApp.ReturnProduct has data
                // to search.
                if(MyApp.Products == null)
                {
                    var loader = new ProductsLoader();

                    loader.ParsedResultHandler += (object sender, EventArgs object_e) =>
                   {
                       toProductFunc(SelectedProduct.pr_id);

                    };
                    loader.LoadItems(true);
                    return;
                }
                
                toProductFunc(SelectedProduct.pr_id);

            }
        }

        /// <summary>
        /// If no product with this id is found, nothing is sent and no page opens.
        /// </summary>
        private void toProductFunc(int pr_id)
        {
            var prod_item = MyApp.ReturnProduct(pr_id);
            if (prod_item != null)
            {
                prod_item.successCallback = ProductModifySuccess;
                // The product is handed over through MessagingCenter with ProductModifySuccess
                // attached as its callback. A successful edit then returns here to warn the user
                // and pop a page.
                MessagingCenter.Send<object, Product>(this, "InitProductAddModify", prod_item);
            }
        }


        public async void ProductModifySuccess()
        {
            await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"),
          MyApp.GetPhraze("ProductNeedRefresh"),
          MyApp.GetPhraze("Ok"));

            await NavHelper.PopAsync();
        }
    }
}
