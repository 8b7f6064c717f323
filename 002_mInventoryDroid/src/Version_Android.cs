/*
 * Reports the installed app's version name and version code from the package manager, for shared
 * code that resolves IAppVersion through the Xamarin.Forms dependency service.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;

[assembly: Xamarin.Forms.Dependency(typeof(mInventory.Droid.Version_Android))]
namespace mInventory.Droid
{
    public class Version_Android: IAppVersion
    {
        public string GetVersion()
        {
            var context = Android.App.Application.Context;
            PackageManager manager = context.PackageManager;
            // Flags 0 asks for the basic package info, which already holds both version fields.
            PackageInfo info = manager.GetPackageInfo(context.PackageName, 0);
            return info.VersionName;
        }
        public int GetBuild()
        {
            var context = Android.App.Application.Context;
            PackageManager manager = context.PackageManager;
            PackageInfo info = manager.GetPackageInfo(context.PackageName, 0);
            return info.VersionCode;
        }
    }
}
