/*
 * Backs an image crop page: it provides localized titles and crop and cancel commands. Crop asks
 * the page in CropperView for the cropped bytes and raises EventCropSuccess with them; Cancel
 * closes the modal page.
 */
using System;
using Xamarin.Forms;
using System.Windows.Input;

namespace mInventory
{
    // ========================================================================
    // Image Crop
    // ------------------------------------------------------------------------
    //  Pops-up when user selected a new image to upload (after taking a new
    //  photo or selecting one)
    // ========================================================================
    public class ImageCropPageVM : BaseVM
    {
        public string Ph_PageTitle { get; set; }
        public string Ph_Cancel { get; set; }
        public string Ph_Crop { get; set; }

        

        
        public event EventHandler EventCropSuccess;

        public ICommand CropCommand
        {
            get { return new Command(Crop_Handle_Clicked); }
        }

        public ICommand CancelCommand
        {
            get { return new Command(Cancel_Handle_Clicked); }
        }


        public ImageCropPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleCrop");
            Ph_Cancel = MyApp.GetPhraze("Cancel");
            Ph_Crop = MyApp.GetPhraze("Crop");

        }



        private async void Crop_Handle_Clicked()
        {

            // With no cropper view attached, Crop does nothing.
            if (CropperView == null)
                return;



            // CropperView must be an ImageCropPage, or this cast throws.
            byte[] _result = await ((ImageCropPage)CropperView).GetBytesFromImag();


            // The byte array is passed as the event's sender, so handlers must cast sender to
            // byte[]. Null bytes raise no event.
            if (_result != null && EventCropSuccess!=null)
            EventCropSuccess(_result, EventArgs.Empty);

        }



        private async void Cancel_Handle_Clicked()
        {

            await NavHelper.PopModalAsync();


        }
    }
}
