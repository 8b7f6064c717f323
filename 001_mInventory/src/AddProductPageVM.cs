/*
 * View model for the add or edit product page. Init picks the mode from the Product passed in. An
 * existing product fills the fields, the location and a photo, which is looked up under a
 * prefix-plus-product-id key in the app's image table and dropped if the file is gone. A new
 * product takes only a location. Add_Handle_Clicked validates the name, and SubmitData sends one
 * ProductObject whose action key means delete, modify or add. The success callback removes the
 * local photo after a delete, then runs the caller's callback. The photo handlers take, pick,
 * crop, replace or delete the local file and keep the image table in step with it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using mInventory.Helpers;
using mInventory.Models;
using mInventory.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    public class AddProductPageVM : BaseVM
    {
        /// <summary>
        /// Phrase texts are read once in the constructor for the page bindings.
        /// </summary>
        public string Phraze_DetailsNotEmpty { get; set; }
        public string Phraze_FldPrName { get; set; }
        public string Phraze_FldPrDetails { get; set; }

        // Product ID is assigned only if modifying, otherwise left to SQL server to create new number
        int toModifyPrID;
        // Properties used to send requests to SQL server.
        // When user add a new product all of the object's values are changed.
        // When just a photo is deleted, only the PrID and Action key are relevant.
        bool isDelete, isPhotoExist;
        /// <summary>
        /// Image-table key, set only in Init's modify branch to PhotoProductPrefix followed by the
        /// product id.
        /// </summary>
        string PhotoName;
        /// <summary>
        /// Set by the location chooser, or by Init in add mode. When not null it overrides the
        /// product's stored location in SubmitData and toLocationFunc.
        /// </summary>
        Location SelectedLocation;

        // If user is comming from Product list item, it means that the modify mode
        // is on, otherwise, if comming from price, it is add-mode
        bool isModify;
        private string _inputName;

        // Visible on Admin Profile only, helps to get the photo path and blur
        public bool isImgSrcVisible { get; set; }

        public string InputName
        {
            get
            {
                return _inputName;
            }
            set
            {
                SetValue(ref _inputName, value);
            }
        }

        private string _inputDetails;

        public string InputDetails
        {
            get
            {
                return _inputDetails;
            }
            set
            {
                SetValue(ref _inputDetails, value);
            }
        }

        private string _inputLocation;

        public string ProductLocation
        {
            get
            {
                return _inputLocation;
            }
            set
            {
                SetValue(ref _inputLocation, value);
            }
        }

        /// <summary>
        /// Placeholder image name shown until Init finds a stored photo whose file exists.
        /// </summary>
        string _photoImagePath = "no_image_back";

        public string PhotoImagePath
        {
            get
            {
                return _photoImagePath;
            }
            set
            {
                SetValue(ref _photoImagePath, value);
            }
        }

        /// <summary>
        /// Copied from Product.successCallback and run after each successful server reply.
        /// </summary>
        private Action callbackSuccess;

        public AddProductPageVM()
        {
            // Only for UserID 1 or 2. isImgSrcVisible is a plain auto-property, so bindings see
            // only the value set here.
            if (MyApp.UserID == 1 || MyApp.UserID == 2)
            {
                isImgSrcVisible = true;
            }

            // Assign phrazes
            Phraze_DetailsNotEmpty = MyApp.GetPhraze("DetailsFldRecommEmpty");
            Phraze_FldPrName = MyApp.GetPhraze("EnterPrName");
            Phraze_FldPrDetails = MyApp.GetPhraze("EnterPrDetails");
        }

        bool _isPhotoAreaVisible;
        public bool isPhotoAreaVisible
        {
            get
            {
                return _isPhotoAreaVisible;
            }

            set
            {
                SetValue(ref _isPhotoAreaVisible, value);
            }
        }

        Product toModifyProduct;
        public void Init(Product _product)
        {
            if (_product == null) { return; }
            // isNewProduct true means add mode; anything else edits the given product.
            isModify = _product.isNewProduct ? false : true;
            if (isModify)
            {
                // MODIFY MODE
                toModifyProduct = _product;
                toModifyPrID = _product.pr_id;
                InputName = _product.pr_name;
                InputDetails = _product.pr_details;
                ProductLocation = _product.LocationName;

                // The photo area is shown only in modify mode, because the photo key needs an
                // existing product id.
                isPhotoAreaVisible = true;
                PhotoName = Keys.PhotoProductPrefix + toModifyPrID.ToString();
                // Returns the stored path text, or null when no photo row exists for this key.
                string photo_query_res = MyApp.GetProductImage(PhotoName);

                // If there is a photo saved, display it
                if (photo_query_res != null)
                {
                    // SetImage stores only the file name on iOS, so the stored value goes through
                    // GetImageRelativePath before the file check.
                    string path = MyApp.Media.GetImageRelativePath(photo_query_res);

                    // Now, check if file exist in the defined dir
                    if (MyApp.Media.CheckMediaExist(path))
                    {
                        isPhotoExist = true;
                        PhotoImagePath = path;
                    }
                    else
                    {
                        // No file exist, hence delete this entry
                        MyApp.DeleteProductImage(PhotoName);
                    }
                }
            }
            else
            {
                // ADD NEW MODE  
                // Check if user was comming from ChooseLocation page
                if (_product.pr_location_id > 0)
                {
                    ProductLocation = _product.LocationName;
                    // Array.Find gives null when no location id matches. SelectedLocation then
                    // stays null and SubmitData sends location 0.
                    SelectedLocation = Array.Find(MyApp.Locations, l => l.id == _product.pr_location_id);
                }
                else
                {
                    ProductLocation = "- Select Location ";
                }
            }

            // The callback is replaced only when the product carries one; a new view model
            // otherwise keeps null.
            if (_product.successCallback != null)
            {
                callbackSuccess = _product.successCallback;
            }
        }

        public async void Add_Handle_Clicked()
        {
            BaseEntryValidation baseEntryValidation = new BaseEntryValidation();
            // Only the name is validated. An empty error list lets SubmitData run at once.
            List<string> errors = baseEntryValidation.BasicValidation(InputName, "default");

            string errStr = "";

            if (errors.Count > 0)
            {
                // there are entry errors!
                errStr = errStr + MyApp.GetPhraze("FoundErrsIn") + MyApp.GetPhraze("EnterPrName") + MyApp.GetPhraze("FoundErrsIn_fldWord") + "@";
                // '@' separates the header and each message; the Replace below turns each one into
                // a newline, e.g. header@err1@ becomes two lines plus a trailing newline.
                foreach (string er in errors)
                {
                    errStr = errStr + er + "@";
                }
                errStr = errStr.Replace("@", Environment.NewLine);
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), errStr, MyApp.GetPhraze("Ok"), null);
            }
            else
            {
                // No errors, all good, continue with request
                SubmitData();
            }
        }

        public async void Delete_Handle_Clicked()
        {
            if (await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("ConfirmDelPhoto"), MyApp.GetPhraze("Yes"), MyApp.GetPhraze("Cancel")))
            {
                // The flag makes SubmitData send the delete key and makes the success callback
                // remove the photo file.
                isDelete = true;
                SubmitData();
            }
        }

        private void SubmitData()
        {
            // Request and assign fields to send to MSSQL
            string action;

            // Delete takes precedence over modify and add.
            if (isDelete)
            {
                action = Keys.ServerDeleteProductKey;
            }
            else
            {
                action = isModify ? Keys.ServerModifyProductKey : Keys.ServerAddProductKey;
            }

            // toModifyProduct is set only in modify mode, so it is read only behind isModify.
            var pr_id = isModify ? toModifyProduct.pr_id : 0;
            int location_id = 0;
            // A chooser pick wins, then the product's stored location in modify mode, then 0. E.g.
            // editing a product with pr_location_id 7 sends 7, and picking location 3 sends 3.
            if (SelectedLocation != null)
            {
                location_id = SelectedLocation.id;
            }
            else
            {
                location_id = isModify ? toModifyProduct.pr_location_id : 0;
            }
            
            ProductObject productSendObject = new ProductObject()
            {
                PrID = pr_id,
                PrName = InputName,
                PrDetail = InputDetails,
                Action = action,
                ActionOwner = MyApp.UserID,
                AccountID = MyApp.SelectedAccount.ac_id,
                LocationID = location_id
            };
            // Send request
            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, productSendObject, false, null, false);
        }

        public void TimoutCallBack()
        {
        }

        public void ResponseCallBack_Success(string msg, object e)
        {
            // The photo file is removed only after the server confirms the delete, and only if a
            // photo exists.
            if (isDelete && isPhotoExist)
            {
                DeleteImage();
            }

            if (callbackSuccess != null)
            {
                // Runs for add, modify and delete replies alike.
                callbackSuccess();
            }

        }

        /// <summary>
        /// Clearing the flag makes the next submit an add or modify again.
        /// </summary>
        public void ResponseCallBack_Fail(string msg)
        {
            // Reset before display
            isDelete = false;
        }

        public ICommand locationCommand
        {
            get
            {
                // Each read of the property builds a new Command.
                return new Command(Locations_Handle_Tapped);
            }
        }

        public async void Locations_Handle_Tapped()
        {
            // Open list of location to select from
            ChooseLocationPage _page = new ChooseLocationPage();
            ChooseLocationPageVM _vm = (_page.BindingContext as ChooseLocationPageVM);
            // The chooser passes the picked Location as the sender. Any other sender returns early
            // and leaves the chooser open; a valid pick updates the label and pops the page.
            _vm.ProcessItemSelected += async (source, args) =>
            {
                SelectedLocation = source as Location;
                if (SelectedLocation == null) { return; }
                ProductLocation = SelectedLocation.loc_name;
                await NavHelper.PopAsync();
            };
            // The handler is attached before the push, so a pick made on the new page reaches it.
            await NavHelper.PushAsync(_page, false);
        }

        #region Product Photos handles

        public ICommand addPhotoCommand
        {
            get
            {
                return new Command(AddPhoto_Handle_Clicked);
            }
        }

        public async void AddPhoto_Handle_Clicked()
        {
            string action;
            string txt_title = MyApp.GetPhraze("PhotoSrc");
            string txt_cancel = MyApp.GetPhraze("Cancel");
            string txt_del = MyApp.GetPhraze("Delete");
            string txt_camera = MyApp.GetPhraze("SourceCamera");
            string txt_gallery = MyApp.GetPhraze("SourceGallery");
            string txt_crop = MyApp.GetPhraze("SourceCrop");
            // Crop is offered only when a photo exists, because the crop page starts from
            // PhotoImagePath. Delete is the destructive button.
            if (isPhotoExist)
            {
                string[] btns = { MyApp.GetPhraze("SourceCamera"), MyApp.GetPhraze("SourceGallery"), MyApp.GetPhraze("SourceCrop") };
                action = await NavHelper.DisplayActionSheet(txt_title, txt_cancel, txt_del, btns);
            }
            else
            {
                string[] btns = { MyApp.GetPhraze("SourceCamera"), MyApp.GetPhraze("SourceGallery") };
                action = await NavHelper.DisplayActionSheet(txt_title, txt_cancel, null, btns);
            }

            // The choice is matched against the same phrase texts. Cancel or dismissal matches
            // none, so nothing happens.
            if (action == txt_del)
            {
                DeleteImage();
            }
            else if (action == txt_camera)
            {
                // Camera
                SetImage(await MyApp.Media.TakePhoto(PhotoName));
            }
            else if (action == txt_gallery)
            {
                // Gallery
                SetImage(await MyApp.Media.PickPhoto(PhotoName));
            }
            else if (action == txt_crop)
            {
                // Crop gallery image
                ImageCropPage _page = new ImageCropPage();
                var _vm = _page.BindingContext as ImageCropPageVM;
                // The crop page gets the current image path before it is pushed.
                _page.Init(PhotoImagePath);
                // The crop page passes the cropped bytes as the sender. CropSuccess saves them as
                // a replacement, then the modal page closes.
                _vm.EventCropSuccess += async (_sender, _e) =>
                {
                    CropSuccess(_sender);
                    await NavHelper.PopModalAsync();
                };

                await NavHelper.PushModalAsync(_page);
            }
        }

        private async void SetImage(FileInfoObject path_object)
        {
            try
            {
                var filename = path_object.fileName != null ? path_object.fileName : null;
                var fullpath = path_object.filePath != null ? path_object.filePath : null;
                // iOS keeps only the file name and other platforms the full path; Init later reads
                // this value back.
                string pathSave = Device.RuntimePlatform == Device.iOS ? filename : fullpath;

                // Both the name and the path must be present, otherwise nothing changes.
                if (fullpath != null & filename != null)
                {
                    // With an existing photo, the file and table row are replaced; otherwise a new
                    // row is inserted and the flag is set only if saving succeeds.
                    if (isPhotoExist)
                    {
                        // replacing current image
                        ImageReplaced(filename, fullpath);
                    }
                    else
                    {
                        // Display image
                        PhotoImagePath = fullpath;

                        // Save image path in a table
                        if (await MyApp.SaveProductImage(PhotoName, pathSave))
                        {
                            isPhotoExist = true;
                        }
                        else
                        {
                            await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("StoringImgFail"), MyApp.GetPhraze("Ok"), null);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void ImageReplaced(string filename, string fullpath)
        {
            // The old file is deleted while PhotoImagePath still holds its path, so this must come
            // before the assignment below.
            MyApp.Media.DeleteMedia(PhotoImagePath);
            var pathSave = Device.RuntimePlatform == Device.iOS ? filename : fullpath;
            MyApp.UpdateProductImage(PhotoName, pathSave);
            PhotoImagePath = fullpath;
        }

        private async void DeleteImage()
        {
            // The table row is cleared and the state reset only if the file deletion succeeds;
            // otherwise an alert shows and the row stays.
            if (MyApp.Media.DeleteMedia(PhotoImagePath))
            {
                MyApp.DeleteProductImage(PhotoName);
                PhotoImagePath = null;
                isPhotoExist = false;
            }
            else
            {
                await NavHelper.DisplayAlert(MyApp.GetPhraze("Error"), MyApp.GetPhraze("DelImgFail"), MyApp.GetPhraze("Ok"), null);
            }
        }

        public void CropSuccess(object sender)
        {
            // SaveFromStream writes the bytes under PhotoName and returns the new name and path.
            byte[] _imagebytes = sender as byte[];

            var resp = MyApp.Media.SaveFromStream(PhotoName, _imagebytes, false);
            // The replacement runs only when both the name and the path came back.
            if (resp.fileName != null & resp.filePath != null)
            {
                ImageReplaced(resp.fileName, resp.filePath);
            }
        }

        #endregion Product Photos handles

        #region Location

        public ICommand LocationDetailsCommand
        {
            get
            {
                return new Command(ToLocationDetails);
            }
        }

        public void ToLocationDetails()
        {
            // With no cached locations, the server list is loaded first and navigation continues
            // from ParsedResultHandler.
            if (MyApp.Locations == null)
            {
                // Items buffer was never assigned
                LocationsLoader _loader = new LocationsLoader();
                _loader.ParsedResultHandler += (sender, object_e) =>
                {
                    toLocationFunc();
                };

                _loader.LoadItems(true);
            }
            else
            {
                toLocationFunc();
            }
        }

        private void toLocationFunc()
        {
            Location locationToDetail = null;
            if (SelectedLocation != null)
            {
                locationToDetail = SelectedLocation;
            }
            else
            {
                // In modify mode, the product's stored location is looked up. In add mode with no
                // pick, the method does nothing.
                locationToDetail = isModify ? MyApp.ReturnLocation(toModifyProduct.pr_location_id) : null;
            }

            // LocationModifySuccess is added to the location's successCallback, and the detail
            // page is requested through the "InitLocationContentPage" message.
            if (locationToDetail != null)
            {
                // Add success event
                locationToDetail.successCallback += LocationModifySuccess;
                // Do the redering
                MessagingCenter.Send<object, Location>(this, "InitLocationContentPage", locationToDetail);
            }
        }

        public async void LocationModifySuccess()
        {
            // The alert is awaited first, then the current page is popped.
            await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("LocationNeedRefresh"), MyApp.GetPhraze("Ok"), null);
            await NavHelper.PopAsync();
        }

        #endregion Location
    }
}
