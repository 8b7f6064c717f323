/*
 * Supplies an about screen with localized captions fetched by key through MyApp.GetPhraze, the app
 * version and build number, and the verbose-mode flag, all read once in the constructor;
 * OnVerboseSwitchChanged writes the switch state back to MyApp.AppP.
 */
using Xamarin.Forms;

using Plugin.Media;
using Plugin.Media.Abstractions;
using SQLite;
using Flurl;
using Flurl.Http;

using DLToolkit.Forms.Controls;

namespace mInventory
{
    public class AboutAppPageVM : BaseVM
    {
        public string PH_PageTitle { get; set; }
        public string Ph_AppVr { get; set; }
        public string Ph_VrNum { get; set; }
        public string Ph_BuildNum { get; set; }
        public string Ph_Debug { get; set; }
        public string Ph_VrbMode { get; set; }
        public string AppVersion { get; set; }
        public int AppBuild { get; set; }
        /// <summary>
        /// A plain auto-property without SetValue, so it keeps the value read at construction and
        /// raises no change notice when the switch writes to MyApp.AppP.
        /// </summary>
        public bool VerboseMode { get; set; }

        public AboutAppPageVM()
        {
            PH_PageTitle = MyApp.GetPhraze("PageTitleAboutApp");
            Ph_AppVr = MyApp.GetPhraze("AppVersion");
            Ph_VrNum = MyApp.GetPhraze("VersionNum");
            Ph_BuildNum = MyApp.GetPhraze("BuildNum");
            Ph_Debug = MyApp.GetPhraze("Ph_Debugging");
            Ph_VrbMode = MyApp.GetPhraze("VerboseMode");

            AppVersion = MyApp.GetAppVersion();
            AppBuild = MyApp.GetAppBuild();
            VerboseMode = MyApp.AppP.VerboseMode;
        }

        public void OnVerboseSwitchChanged(bool val)
        {
            MyApp.AppP.VerboseMode = val;
        }
    }
}
