/*
 * File helper for the shared code, resolved through the Xamarin.Forms dependency service, that
 * keeps item images in an ItemsApp/ItemsImages folder under external storage.
 * ExternalStoragePathToFile builds that path and creates the folder when it is absent. CopyFile
 * and SaveBytesToFile both get their target through it, so a file name passed to them always lands
 * in that folder.
 */
using System;
using System.Linq;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(mInventory.Droid.FileOperations_Droid))]
namespace mInventory.Droid
{
    public class FileOperations_Droid : IFileHelper
    {
        /// <summary>
        /// Get the local path to an external file from Android Environment 
        /// </summary>
        public string ExternalStoragePathToFile(string filename = null, bool isReturnDir = false)
        {
            // The path is relative, so Path.Combine appends it to the external storage root.
            string dir_path = "ItemsApp/ItemsImages";
            var ext_path = (string)Android.OS.Environment.ExternalStorageDirectory;
            string final_path = System.IO.Path.Combine(ext_path, dir_path);
            var dirExists = System.IO.Directory.Exists(final_path);
            // Creating the folder here lets any caller write to the returned path straight away.
            if (!dirExists)
                System.IO.Directory.CreateDirectory(final_path);


            // The trailing slash means a null or empty file name returns the folder itself, e.g.
            // root/ItemsApp/ItemsImages/.
            string path = final_path+"/";
            if (!string.IsNullOrEmpty(filename))
            {
                path = Path.Combine(path, filename);
            }

            return path;
        }
        /// <summary>
        /// Copy a file to external storage.
        /// </summary>
        public string CopyFile(string sourceFile, string destinationFilename, bool overwrite = true)
        {
            // A missing source gives an empty string instead of an exception, so callers must
            // check for it.
            if (!File.Exists(sourceFile))
            {
                return string.Empty;
            }

            var destFile = this.ExternalStoragePathToFile(destinationFilename);
            File.Copy(sourceFile, destFile, overwrite);
            return destFile;
        }
        public bool FileExist(string sourceFile)
        {
            if (!File.Exists(sourceFile))
            {
                return false;
            }
            return true;
        }

        public bool DeleteFile(string sourceFile)
        {
            File.Delete(sourceFile);
            return true;
        }

        public string SaveBytesToFile (string fileName, byte[] file)
        {
            string path=null;
            try
            {
                path = this.ExternalStoragePathToFile(fileName);
                File.WriteAllBytes(path, file);
            }
            catch (Exception ex)
            {
                // Any failure, including creating the folder, gives null instead of a path.
                return null;
            }
            return path;
        }




    }
}
