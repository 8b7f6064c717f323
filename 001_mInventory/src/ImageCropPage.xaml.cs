/*
 * Shows an image in a crop view, links the page to its view model, and exports the cropped result
 * as JPEG bytes.
 */
using DLToolkit.Forms.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mInventory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageCropPage : BasePage
    {
        public ImageCropPage()
        {
            InitializeComponent();
            Init();
        }

        public async Task<byte[]> GetBytesFromImag()
        {
            try
            {
                // A failure here or while copying falls to the catch, so callers get null rather
                // than an exception.
                Stream imgStream = await cropView.GetImageAsJpegAsync(quality: 90);
                byte[] arr;
                using (MemoryStream memory = new MemoryStream())
                {
                    imgStream.CopyTo(memory);
                    // The source stream is released once its bytes are copied, before the array is
                    // taken.
                    imgStream.Dispose();
                    arr = memory.ToArray();
                }
                return arr;
            }
            catch (Exception)
            {
                return null;
            }

        }

        public void Init(ImageSource source_img)
        {
            // BindingContext must already hold an ImageCropPageVM; otherwise model is null and
            // SetParent throws.
            var model = BindingContext as ImageCropPageVM;
            model.SetParent(this);
            cropView.Source = source_img;
        }

    }
}
