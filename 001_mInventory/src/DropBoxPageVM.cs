/*
 * Backs a page that backs up and restores the selected account's product images to Dropbox.
 * DropBoxService handles linking, listing, upload, download and delete, while MyApp and
 * MyApp.Media handle the local image records and files. SetLinked keeps IsDropBoxLinked and
 * IsDropBoxNotLinked opposite. Backup and restore run with IsBusyCritical set and turn exceptions
 * into an alert. Each step reports through SetStatusMessage, which can pause so the text stays
 * readable. Both use the account's ac_name as the remote sub-folder and match local and remote
 * images by Name.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using Flurl;

using Xamarin.Forms;



// ========================================================================
// DropBox testing internal page
// ------------------------------------------------------------------------
// DropBoxPageVM
// ========================================================================
namespace mInventory
{
    using System.Collections.Generic;
    using System.IO;
    using mInventory.services;

    public class DropBoxPageVM : BaseVM
    {

        /// <summary>
        /// One service per view model. Handlers added to its OnAuthenticated event stay attached
        /// for the view model's lifetime.
        /// </summary>
        private readonly DropBoxService dropBoxService = new DropBoxService();




        #region Binded Props & Properties

        /// <summary>
        /// Backing fields; they are set through the properties below so that changes are notified.
        /// </summary>
        public bool _IsDropBoxLinked, _IsDropBoxNotLinked;
        public string _StatusMessageTitle, _StatusMessage;


        public ICommand DropBoxAuthorize
        {
            get { return new Command(async () => { await OnDropBoxAuthorise(); }); }
        }

        public ICommand DropBoxDeAuthorize
        {
            get { return new Command(async () => { await OnDropBoxDeAuthorise(); }); }
        }


        public ICommand DeleteAllImagesCommand
        {
            get { return new Command(async () => { await DeleteAllImages(); }); }
        }


        public ICommand DropBoxDoBackup
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusyCritical is reset after the catch, so the busy state also ends when
                    // the backup throws.
                    IsBusyCritical = true;
                    try
                    {
                        await OnDoBackup();
                    }
                    catch (Exception ex)
                    {
                        await NavHelper.DisplayAlert("Exception!", ex.Message, "Ok");
                    }

                    IsBusyCritical = false;
                });
            }
        }


        public ICommand DropBoxRestore
        {
            get
            {
                return new Command(async () =>
                {
                    // As in the backup, any failure is shown and still clears the busy state.
                    IsBusyCritical = true;
                    try
                    {
                        await OnRestore();
                    }
                    catch (Exception ex)
                    {
                        await NavHelper.DisplayAlert("Exception!", ex.Message, "Ok");
                    }
                    IsBusyCritical = false;
                });
            }
        }



        public bool IsDropBoxLinked
        {
            get { return _IsDropBoxLinked; }
            set { SetValue(ref _IsDropBoxLinked, value); }
        }

        public bool IsDropBoxNotLinked
        {
            get { return _IsDropBoxNotLinked; }
            set { SetValue(ref _IsDropBoxNotLinked, value); }
        }



        public string StatusMessageTitle
        {
            get { return _StatusMessageTitle; }
            set { SetValue(ref _StatusMessageTitle, value); }
        }


        public string StatusMessage
        {
            get { return _StatusMessage; }
            set { SetValue(ref _StatusMessage, value); }
        }

        #endregion

        public DropBoxPageVM()
        {
            // The link state is read once at construction; it changes later only through authorize
            // or deauthorize.
            SetLinked(dropBoxService.IsLinked);
        }


        private void SetLinked(bool _linked)
        {
            IsDropBoxLinked = _linked;
            // Derived from the just-set value, so the two flags are always opposite.
            IsDropBoxNotLinked = !IsDropBoxLinked;
        }


        private async Task OnDropBoxAuthorise()
        {
            // Each run of the authorize command adds another handler. Every handler only calls
            // SetLinked(true), so extra handlers give the same result.
            dropBoxService.OnAuthenticated += (sender, e) => { SetLinked(true); };
            await dropBoxService.Authorize();
        }


        private async Task OnDropBoxDeAuthorise()
        {
            await dropBoxService.DeAuthorize();
            // Runs only after DeAuthorize completes without throwing; otherwise the link state is
            // unchanged.
            SetLinked(false);
        }



        /// <summary>
        /// Returns the file bytes, or null when File.ReadAllBytes throws ArgumentException, as for
        /// an empty or invalid path. Other I/O exceptions, such as a missing file, propagate to the
        /// caller.
        /// </summary>
        private byte[] ReadFileContent(string path)
        {

            var readall = new byte[1];

            // 1 - read file content:
            try
            {
                readall = File.ReadAllBytes(path);
            }
            catch (ArgumentException)
            {
                return null;
            }

            return readall;

        }



        private async Task SetStatusMessage(string msg, int waitMilliSec = 0)
        {
            // Sets both the pop-up message and the page's status text to the same value.
            PopMessage = msg;
            StatusMessage = msg;

            // A zero wait, the default, returns at once; a positive one holds the message on
            // screen for that many milliseconds.
            if (waitMilliSec > 0)
                await Task.Delay(waitMilliSec);

        }


        private async Task OnDoBackup()
        {

            if (MyApp.SelectedAccount == null)
            {
                await SetStatusMessage("No selected account!", delayLong);
                return;
            }

            string subFolder = MyApp.SelectedAccount.ac_name;

            await SetStatusMessage("Starting backup process..", delayMedium);


            // Only images in the selected account's sub-folder take part in the backup.
            List<LocalImage> _localFiles = await MyApp.GetAllImages(subFolder);

            if (_localFiles.Count <= 0)
            {
                await SetStatusMessage("No local images found, skipping backup", delayMedium);
                return;
            }


            await SetStatusMessage("Loading remote list..");

            var _remoteFiles = await dropBoxService.ListRootFolder(subFolder);

            // A null remote list does not stop the backup. The match loop below is skipped, so
            // every local image with media is uploaded.
            if (_remoteFiles == null)
            {
                await SetStatusMessage("Remote list empty or null", delayMedium);
            }



            var count = 0;
            string msg = "";

            foreach (var localFile in _localFiles)
            {
                count++;

                msg = $"Processing Image {count}/{_localFiles.Count}\n\n";
                await SetStatusMessage(msg);


                // The relative path is used to check and read the file; the file name is compared
                // with the remote entries' Path and used as the upload name.
                string _imgPath = MyApp.Media.GetImageRelativePath(localFile.Path);
                string _fileName = MyApp.Media.GetImageFileName(localFile.Path);

                // A record whose media file is missing is deleted locally, so it will not be
                // processed again.
                if (!MyApp.Media.CheckMediaExist(_imgPath))
                {
                    await SetStatusMessage(msg + "No media found for record!!, skipping file record", delayShort);
                    await MyApp.DeleteProductImage(localFile.Name);
                    continue;
                }


                bool alreadyUploaded = false;

                if (_remoteFiles != null && _remoteFiles.Count > 0)
                {

                    foreach (var remoteFile in _remoteFiles)
                    {

                        // For a remote entry with the same Name but a different Path, the old
                        // remote file is deleted and the search continues, so a fresh upload
                        // follows. For example, a local "p1" at b.jpg against a remote "p1" at
                        // a.jpg deletes a.jpg and then uploads b.jpg.
                        if (localFile.Name == remoteFile.Name)
                        {

                            if (_fileName != remoteFile.Path)
                            {

                                await SetStatusMessage(msg + "Image new version found, deleting old version on Dropbox ..", delayMedium);
                                await dropBoxService.DeleteFile(remoteFile.Path, subFolder);

                            }
                            else
                            {
                                //found match!
                                await SetStatusMessage(msg + "Image already uploaded", delayShort);
                                alreadyUploaded = true;
                                break;
                            }



                        }



                    }

                }

                // Only an exact Name and Path match skips the upload.
                if (alreadyUploaded)
                    continue;


                await SetStatusMessage(msg + "Uploading image..");

                // Uploads under the record's AccountName, and passes the bytes from
                // ReadFileContent, which may be null.
                var _t = await dropBoxService.UploadFile(_fileName, ReadFileContent(_imgPath), localFile.AccountName);

                if (_t)
                {
                    await SetStatusMessage(msg + "Image uploaded", delayShort);
                }
                else
                {
                    await SetStatusMessage(msg + "Image upload failed!", delayMedium);
                }

            }

        }



        private async Task OnRestore()
        {


            if (MyApp.SelectedAccount == null)
            {
                await SetStatusMessage("No selected account!", delayLong);
                return;
            }

            string subFolder = MyApp.SelectedAccount.ac_name;
            await SetStatusMessage("Loading remote list..", delayMedium);


            var _remoteFiles = await dropBoxService.ListRootFolder(subFolder);



            // A restore needs at least one remote entry; a null or empty list stops here.
            if (_remoteFiles == null || _remoteFiles.Count <= 0)
            {
                await SetStatusMessage("No remote files loaded!", delayExtraLong);
                return;
            }




            List<LocalImage> _localFiles = await MyApp.GetAllImages(null);
            int count = 0;
            string msg = "";
            foreach (var remoteFile in _remoteFiles)
            {
                count++;
                msg = $"Restoring Image {count}/{_remoteFiles.Count}\n\n";
                await SetStatusMessage(msg);

                bool localExists = false;

                if (_localFiles != null)
                {

                    // find all records on local based on name (for now)
                    foreach (var localFile in _localFiles)
                    {

                        // Only the first local record with a matching Name is examined, because
                        // both branches break. If its media file exists, the download is skipped.
                        // If not, the record is deleted and the image is downloaded again.
                        if (remoteFile.Name == localFile.Name)
                        {
                            // if found, check media, if not media delete local record:
                            var relImgPath = MyApp.Media.GetImageRelativePath(localFile.Path);

                            if (MyApp.Media.CheckMediaExist(relImgPath))
                            {
                                // good - continue to next remote record checking
                                await SetStatusMessage(msg + "Local image exists, skipping download", delayShort);
                                localExists = true;
                                break;
                            }

                            //local image not found:
                            await SetStatusMessage(msg + "Local image record with no file, deleting record..", delayMedium);
                            await MyApp.DeleteProductImage(localFile.Name);
                            break;
                        }
                    }

                }

                if (localExists)
                    continue;


                await SetStatusMessage(msg + "Downloading image..");
                // Downloads by remote Path; null bytes lead to the "data error" status below.
                byte[] _imagebytes = await dropBoxService.Download(remoteFile.Path, subFolder);


                if (_imagebytes != null)
                {

                    await SetStatusMessage(msg + "Saving image..");

                    // Saves the file under the remote Path name.
                    var saveimgResult = MyApp.Media.SaveFromStream(remoteFile.Path, _imagebytes, true);

                    // The save counts as good only when both a file name and a file path come
                    // back.
                    if (saveimgResult.fileName != null && saveimgResult.filePath != null)
                    {

                        // on iOS the file name is stored instead of the absolute path
                        var dbFilePath = Device.RuntimePlatform == Device.iOS ? remoteFile.Path : saveimgResult.filePath;
                        // The new record uses the remote Name; SaveProductImage reports success as
                        // a bool.
                        if (await MyApp.SaveProductImage(remoteFile.Name, dbFilePath))
                        {
                            await SetStatusMessage(msg + "Image saved", delayShort);
                        }
                        else
                        {
                            await SetStatusMessage(msg + "Image saving error!", delayLong);
                        }


                    }
                    else
                    {
                        await SetStatusMessage(msg + "Image saving to device error !", delayLong);
                    }
                }
                else
                {
                    await SetStatusMessage(msg + "Image data error !", delayLong);
                }

            }



        }




        /// <summary>
        /// Deletes only local data, the media file and the record for each image in the selected
        /// account's sub-folder; nothing on Dropbox is touched.
        /// </summary>
        private async Task DeleteAllImages()
        {
            if (MyApp.SelectedAccount == null)
            {
                await SetStatusMessage("No selected account!", delayLong);
                return;
            }

            string subFolder = MyApp.SelectedAccount.ac_name;


            var confirmed = await NavHelper.DisplayAlert(
                MyApp.GetPhraze("Attention"),
                "Are you sure?",
                MyApp.GetPhraze("Yes"),
                MyApp.GetPhraze("Cancel"));


            // Cancel leaves everything as it is.
            if (!confirmed)
            return;



            IsBusy = true;

            List<LocalImage> _localFiles = await MyApp.GetAllImages(subFolder);


            await SetStatusMessage("Deleting images..", delayShort);

            foreach (var img in _localFiles)
            {
                var relImgPath = MyApp.Media.GetImageRelativePath(img.Path);
                // The file is removed first, then its record.
                MyApp.Media.DeleteMedia(relImgPath);
                await MyApp.DeleteProductImage(img.Name);
            }



            IsBusy = false;


        }


    }


}
