/*
 * Gets photos from the camera or the gallery through the Media plugin and copies each one under a
 * new timestamped name into app storage through the platform IFileHelper service. The stored name
 * and path come back as a FileInfoObject. TakePhoto and PickPhoto follow one path: initialize the
 * plugin, check support, get a MediaFile, then CopyFile, which copies it, builds the result and
 * deletes the plugin's own file. The MediaFile is disposed in finally on every exit. A missing
 * feature or an exception shows an alert and returns null, and a null file from the plugin returns
 * null without one.
 */
using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;

using Xamarin.Forms;
using DLToolkit.Forms.Controls;

namespace mInventory
{
    public class MediaManager
    {
        /// <summary>
        /// Resolved from DependencyService when the object is created; every file operation in this
        /// class goes through it.
        /// </summary>
        public IFileHelper _fileHelper = DependencyService.Get<IFileHelper>();
        public string iOSMediaDirectory
        {
            get
            {
                // The helper is asked for the storage path with a null file name; iOS image paths
                // are built on this value.
                return _fileHelper.ExternalStoragePathToFile(null, true);
            }
        }

        private App MyApp = Application.Current as App;

        public MediaManager() 
        {
        }

        public async Task<FileInfoObject> TakePhoto(String name)
        {
            MediaFile file = null;
            try
            {
                await CrossMedia.Current.Initialize();

                if(!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await MyApp.MainPage.DisplayAlert("No Camera", ":( No camera available.", "OK");
                    return null;
                }

                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions {
                    Name = name,
                    AllowCropping = true,
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 75,
                    RotateImage = false
                });
                if (file == null)
                {
                    return null;
                }
                // CopyFile runs before finally disposes the file, so file.Path is still readable
                // while it is copied and then deleted.
                return CopyFile(file, name);
            }
            catch(Exception e)
            {
                await NavHelper.DisplayAlert("Error", "Error:" + e.Message + "\nIf this error is related to permissions, please make sure to enable 'Camera'/'Storage' permissions for this app in your settings", "OK");
                return null;
            }
            finally
            {
                if(file != null)
                {
                    file.Dispose();
                }
            }
        }

        public async Task<FileInfoObject> PickPhoto(String name)
        {
            MediaFile file = null;
            try
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await MyApp.MainPage.DisplayAlert("No Gallery", ":( Gallery not allowed.", "OK");
                    return null;
                }

                file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 75
                });

                if(file == null)
                {
                    return null;
                }
                return CopyFile(file, name);
            }
            catch(Exception e)
            {
                await NavHelper.DisplayAlert("Error", "Error:" + e.Message + "\nIf this error is related to permissions, please make sure to enable 'Camera'/'Storage' permissions for this app in your settings", "OK");
                return null;
            }
            finally
            {
                if(file != null)
                {
                    file.Dispose();
                }
            }
        }

        private FileInfoObject CopyFile(MediaFile file, String name)
        {
            String final_path;
            // The caller's name becomes the prefix of a timestamped file name, so repeated
            // captures under one name get separate files.
            String newFileName = GetNewFileName(name);

            final_path = _fileHelper.CopyFile(file.Path, newFileName, true);

            FileInfoObject fileInfo = new FileInfoObject();
            fileInfo.fileName = newFileName;
            fileInfo.filePath = final_path;

            // The plugin's own copy is removed after copying, so only the renamed file remains;
            // the result of the delete is not checked.
            DeleteMedia(file.Path);

            return fileInfo;
        }

        public FileInfoObject SaveFromStream(String name, byte[] file, Boolean isFullName = false)
        {
            // If isFullName is true, name is used as the file name unchanged. If false, name is
            // only the prefix of a timestamped name.
            String newFileName = isFullName ? name : GetNewFileName(name);

            String path = _fileHelper.SaveBytesToFile(newFileName, file);

            FileInfoObject fileInfo = new FileInfoObject();
            fileInfo.fileName = newFileName;
            fileInfo.filePath = path;

            return fileInfo;
        }

        public Boolean CheckMediaExist(String path)
        {
            if (_fileHelper.FileExist(path))
            {
                return true;
            }
            return false;
        }

        public Boolean DeleteMedia(String path)
        {
            return _fileHelper.DeleteFile(path); 
        }

        public static string GetNewFileName(String prefix)
        {
            // The stamp is year, two-digit day, month without padding, then 24-hour hours, minutes
            // and seconds. Two calls with one prefix in the same second give the same name.
            return string.Format("{0}_{1}.jpg", prefix, DateTime.Now.ToString("yyyyddMHHmmss"));
        }

        public String GetImageRelativePath(String _photo_name)
        {
            // On iOS a stored photo name is expanded into a full path under the media directory;
            // on other platforms it comes back unchanged.
            if(Device.RuntimePlatform == Device.iOS)
            {
                return GetRelativePath_iOS(_photo_name);
            }

            return _photo_name;
        }

        public String GetImageFileName(String _path)
        {
            String fileName = "";
            if (Device.RuntimePlatform == Device.iOS)
            {
                fileName = _path;
            }
            else
            {
                // On non-iOS platforms only the text after the last '/' is kept. For example,
                // "/data/files/Product_x.jpg" gives "Product_x.jpg". A path with no '/' makes
                // LastIndexOf return -1, so Substring(0) returns it whole.
                int pos = _path.LastIndexOf("/");
                fileName = _path.Substring(pos+1);
            }

            return fileName;
        }

        private String GetRelativePath_iOS(String _savedPhoto)
        {
            // Reads the directory through MyApp.Media, the app's shared instance, which need not
            // be this object.
            return MyApp.Media.iOSMediaDirectory + "/" + Keys.iOS_ImagesDir_SubFolder + "/" + _savedPhoto;
        }

    }
}
