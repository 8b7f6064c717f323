/*
 * Backs the settings screen and its links, notification toggle and sign-out. The constructor fills
 * the localized labels from MyApp.GetPhraze, copies the user's name and email, and reads the
 * notification permission once to set the button caption and the two icon flags. Each command
 * getter wraps one private handler in a new Command. The handlers open an external link from Keys,
 * push a page through NavHelper, toggle notifications through the device service, or share a store
 * link. All labels and flags are plain auto-properties without change notification, so they show
 * the state as it was when the view model was built.
 */
namespace mInventory
{
    using System.Windows.Input;
    using Plugin.Share;
    using Plugin.Share.Abstractions;
    using Xamarin.Forms;
    using System;
    public class SettingsPageVM : BaseVM
    {

        public string Ph_PageTitle { get; set; }
        public string Ph_ReportBug { get; set; }
        public string Ph_ReqFeature { get; set; }
        public string Ph_SuppForum { get; set; }
        public string Ph_DownlGuid { get; set; }
        public string Ph_RateAppTxt { get; set; }
        public string Ph_ShareApp { get; set; }
        public string Ph_WhatsApp { get; set; }
        public string Ph_Youtube { get; set; }
        public string Ph_Customize { get; set; }

        public string Name { get; set; }
        public string Email { get; set; }

        public string NotifButtonTitle { get; set; }
        public bool isNotifIconOn { get; set; }
        public bool isNotifIconOff { get; set; }

        /// <summary>
        /// Has no backing field, so every read calls CheckNotificationPermission on the platform
        /// service again.
        /// </summary>
        public bool NotifEnabled
        {
            get
            {
                return DependencyService.Get<ICustDeviceCommands>().CheckNotificationPermission();
            }
            
        }

        /// <summary>
        /// Each read of any of these command properties builds a new Command around the same
        /// handler.
        /// </summary>
        public ICommand NotificationComman
        {
            get
            {
                return new Command(onNotificationTapped);
            }
        }
        public ICommand ReqBugCommand
        {
            get
            {
                return new Command(onReqBugTapped);
            }
        }

        public ICommand ReqIdeaCommand
        {
            get
            {
                return new Command(onReqIdeaTapped);
            }
        }

        public ICommand SupportForumCommand
        {
            get
            {
                return new Command(onSupportForumTapped);
            }
        }

        public ICommand DownloadGuideCommand
        {
            get
            {
                return new Command(onDownloadGuideTapped);
            }
        }

        public ICommand RateAppCommand
        {
            get
            {
                return new Command(onRateAppTapped);                
            }
        }

        public ICommand ShareAppCommand
        {
            get
            {
                return new Command(onShareAppTapped);
            }
        }

        public ICommand WhatsAppReach
        {
            get
            {
                return new Command(onWhatsAppTapped);
            }
        }
        public ICommand YoutubeReach
        {
            get
            {
                return new Command(onYoutubeTapped);
            }
        }

        public ICommand CustomizeCommand
        {
            get
            {
                return new Command(onCustomizeTapped);
            }
        }
        public SettingsPageVM()
        {
            Ph_PageTitle = MyApp.GetPhraze("PageTitleSettings");
            Ph_ReportBug = MyApp.GetPhraze("ReportBug");
            Ph_ReqFeature = MyApp.GetPhraze("RequestF");
            Ph_SuppForum = MyApp.GetPhraze("SupportForum");
            Ph_DownlGuid = MyApp.GetPhraze("DownlGuide");
            Ph_RateAppTxt = MyApp.GetPhraze("RateAppTxt");
            Ph_ShareApp = MyApp.GetPhraze("ShareApp");
            Ph_WhatsApp = MyApp.GetPhraze("WhatsAppGroup");
            Ph_Youtube = MyApp.GetPhraze("YouTubeCh");
            Ph_Customize = MyApp.GetPhraze("Customize");

            Name = MyApp.UserName;
            Email = MyApp.UserEmail;

            // Exactly one of isNotifIconOn and isNotifIconOff is true, and the caption offers the
            // opposite of the current state. For example, permission granted gives the
            // "TurnOffNotif" caption with isNotifIconOn true.
            if (NotifEnabled)
            {
                NotifButtonTitle = MyApp.GetPhraze("TurnOffNotif");
                isNotifIconOn = true;
                isNotifIconOff = false;
            }
            else
            {
                NotifButtonTitle = MyApp.GetPhraze("TurnOnNotif");
                isNotifIconOn = false;
                isNotifIconOff = true;
            }
        }

        /// <summary>
        /// Being async void, the caller cannot await it or see its exceptions. LogOut runs only
        /// when the alert returns true, that is, when "Yes" is chosen.
        /// </summary>
        public async void Signout_Handle_Clicked()
        {
            bool sr = await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"),
                 MyApp.GetPhraze("SignoutConfirm"),
                 MyApp.GetPhraze("Yes"),
                 MyApp.GetPhraze("Cancel"));

            if (sr)
            {
                MyApp.LogOut();
            }
        }

        /// <summary>
        /// This handler and the YouTube, forum and guide handlers all open a fixed link from Keys
        /// in an external viewer through Device.OpenUri.
        /// </summary>
        void onWhatsAppTapped()
        {
            Device.OpenUri(new Uri(Keys.WhatsAppGroup_Invite));
        }
        void onYoutubeTapped()
        {
            Device.OpenUri(new Uri(Keys.Youtube_Channel));
        }

        /// <summary>
        /// Only asks the platform service to toggle. The caption and icon flags set in the
        /// constructor are not updated here.
        /// </summary>
        void onNotificationTapped()
        {
            DependencyService.Get<ICustDeviceCommands>().TurnOnOffNotifications();
        }

        async void onReqBugTapped()
        {
            ContactPage page = new ContactPage();
            // Passed to the contact page so it can pop itself off the stack. The PopAsync task is
            // discarded, so the pop is not awaited.
            void BackAction()
            {
                _ = NavHelper.PopAsync();
            }
            // The "bug" argument is the only thing that sets this handler apart from
            // onReqIdeaTapped, which passes "idea".
            page.Init("bug", BackAction);
            await NavHelper.PushAsync(page, false); 
        }
        async void onReqIdeaTapped()
        {
            ContactPage page = new ContactPage();
            void BackAction()
            {
                _ = NavHelper.PopAsync();
            }
            page.Init("idea", BackAction);
            await NavHelper.PushAsync(page, false);
        }

        async void onCustomizeTapped()
        {

            // Pushes without animation, like every other push in this file.
            await NavHelper.PushAsync(new CustomizePage(), false);
        }

        void onSupportForumTapped()
        {
            Device.OpenUri(new Uri(Keys.AppForumLink));
        }
        void onDownloadGuideTapped()
        {
            Device.OpenUri(new Uri(Keys.AppGuideLink));
        }

        /// <summary>
        /// Public and static, so it can be called without an instance. On a platform other than iOS
        /// or Android the URL stays empty and nothing is opened.
        /// </summary>
        public static void onRateAppTapped()
        {
            string url = string.Empty;
            if (Device.RuntimePlatform == Device.iOS)
            {
                url = Keys.StoreLink_iOS;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                url = Keys.StoreLink_Android;
            }
            if (!string.IsNullOrWhiteSpace(url))
            {
                Device.OpenUri(new Uri(url));
            }
        }

        async void onShareAppTapped()
        {
            string url = string.Empty;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // iOS sharing uses Keys.StorePLink_iOS, not the StoreLink_iOS key used for rating.
                // Android uses the same key for both.
                url = Keys.StorePLink_iOS;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                url = Keys.StoreLink_Android;
            }



            // When sharing is unsupported, an alert with only an Ok button is shown (the cancel
            // text is null) and the method returns without sharing.
            if (!CrossShare.IsSupported)
            {

                await NavHelper.DisplayAlert(MyApp.GetPhraze("Attention"), MyApp.GetPhraze("SharingNotSupp"), MyApp.GetPhraze("Ok"), null);
                return;
            }

            // The URL is not checked here the way rating checks it. On other platforms the message
            // goes out with an empty Url.
            await CrossShare.Current.Share(new ShareMessage
            {

                Title = MyApp.GetPhraze("AppNameFull"),
                Text = MyApp.GetPhraze("AppNameSharing"),
                Url = url,
            });
        }

    }
}
