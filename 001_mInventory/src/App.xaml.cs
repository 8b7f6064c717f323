using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

namespace mInventory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    
    using Xamarin.Forms;
    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;

    public partial class App : Application
    {
        /// <summary> Local storage Accounts </summary>
        private List<Account> _accounts;
        /// <summary> Local storage Products </summary>
        private Product[] _products;
        /// <summary> Local storage Locations </summary>
        private Location[] _locations;
        /// <summary> Local storage Inventories </summary>
        private Inventory[] _inventories;
        /// <summary> Local storage Transactions </summary>
        private Transaction[] _transactions;
        /// <summary> Account currently selected</summary>
        public Account SelectedAccount { get; set; }

        /// <summary> Local storage Resource </summary>
        AppResourceManager _resourceManager;
        /// <summary> Local storage DB </summary>
        LocalDBManager DB;
        /// <summary> Local storage Current page </summary>
        private ContentPage _CurrentPage;
        /// <summary> Local storage Phrases </summary>
        private PHRASES Phrases;
        /// <summary> True if the app version has already been received from the server </summary>
        public bool gotServerAppVersion;
        /// <summary> True if showing the activity indicator is paused </summary>
        public bool pauseShowActivityIndicator = false;
        
        
        /// <summary> Raised when a JSON object has been deserialized </summary>
        public event EventHandler JsonObjDeserialized;

        #region GLOBAL VARIBLES
        /// <summary> Width of the display screen </summary>
        public static double DisplayScreenWidth;
        /// <summary> Height of the display screen </summary>
        public static double DisplayScreenHeight;
        /// <summary> Scale factor of the display </summary>
        public static double DisplayScaleFactor;
        /// <summary> Half of the screen width minus a margin of 10 </summary>
        public static double HalfWidth;
        /// <summary> Half of HalfWidth </summary>
        public static double QuarterWidth;
        /// <summary> Background colour of the tool bar </summary>
        public static Color StyleToolBarMenuBack;
        /// <summary> Text colour of the tool bar </summary>
        public static Color StyleToolBarTxtColor;
        /// <summary> Text size of the tool bar </summary>
        public static float StyleToolBarTxtSize;

        #endregion
        // identifier when deep link is received
        public const string NotificationReceivedKey = "NotificationReceived";
        /// <summary> Get this instance. </summary>
        public static App Instance;
        /// <summary> True if device is a phone </summary>
        public bool isPhone { private set; get; }


        //ManagersInitialisation
        public MediaManager Media;
        public ServerConnectionManager Server;
        public EventsManager Events;
        public RulesManager Rules;
        public AppPropertiesManager AppP;
        public string iOSImageSave_SubDir
        {
            get { return Keys.iOS_ImagesDir_SubFolder; }
        }

        /// <summary> The current page; setting it sends the "CurrentPageChanged" message </summary>
        public ContentPage CurrentPage
        {
            get => _CurrentPage;
            set
            {
                _CurrentPage = value;
                // The cast makes the sender type object, so only subscribers registered as
                // MessagingCenter.Subscribe<object>(..., "CurrentPageChanged") receive it. It is
                // sent on every assignment, even when the same page is set again.
                MessagingCenter.Send(this as object, "CurrentPageChanged");
            }
        }
        /// <summary> Whether the user is logged in, kept in the app Properties</summary> 
        bool IsUserLogin
        {
            // A missing key reads as false. The cast only succeeds if the stored value was put
            // there as a bool, as the setter does.
            get => Properties.ContainsKey(Keys.IsUserLoginKey) && (bool) Properties[Keys.IsUserLoginKey];
            set
            {
                Properties[Keys.IsUserLoginKey] = value;
                // Each assignment starts a save but does not wait for it. LogOut awaits one final
                // save after changing all values.
                SavePropertiesAsync();
            }
        }

        /// <summary> Local storage user name</summary>
        public string UserName
        {
            get => Properties.ContainsKey(Keys.UserNameKey) ? Properties[Keys.UserNameKey].ToString() : "";
            set
            {
                if (value != null)
                {
                    Properties[Keys.UserNameKey] = value;
                    SavePropertiesAsync();
                }
                else
                    Properties.Remove(Keys.UserNameKey);
            }
        }
        /// <summary> Local storage user email</summary>
        public string UserEmail
        {
            get => Properties.ContainsKey(Keys.UserEmailKey) ? Properties[Keys.UserEmailKey].ToString() : "";
            set
            {
                if (value != null)
                {
                    Properties[Keys.UserEmailKey] = value;
                    SavePropertiesAsync();
                }
                else
                    Properties.Remove(Keys.UserEmailKey);
            }
        }
        /// <summary> Local storage user register date</summary>
        public string UserRegDate
        {
            get => Properties.ContainsKey(Keys.UserRegDateKey) ? Properties[Keys.UserRegDateKey].ToString() : "";
            set
            {
                if (value != null)
                {
                    Properties[Keys.UserRegDateKey] = value;
                    SavePropertiesAsync();
                }
                else
                    Properties.Remove(Keys.UserRegDateKey);
            }
        }
        /// <summary> Local storage user ID</summary>
        public int UserID
        {
            // 0 stands for "no user". The setter removes the key for 0, so a stored value is never
            // 0. Unboxing requires the stored value to be an int.
            get => Properties.ContainsKey(Keys.UserIDKey) ? (int) Properties[Keys.UserIDKey] : 0;
            set
            {
                if (value != 0)
                {
                    Properties[Keys.UserIDKey] = value;
                    SavePropertiesAsync();
                }
                else
                    Properties.Remove(Keys.UserIDKey);
            }
        }
        /// <summary> Local storage Accounts</summary>
        public List<Account> Accounts
        {
            get
            {
                if (_accounts != null)
                    return _accounts;
                return null;
            }
            set
            {
                _accounts = value;
            }
        }
        /// <summary> Local storage Products</summary>
        public Product[] Products
        {
            get
            {
                if (_products != null)
                    return _products;
                return null;
            }
            set
            {
                _products = value;
            }
        }
        /// <summary> Local storage Locations</summary>
        public Location[] Locations
        {
            get
            {
                if (_locations != null)
                    return _locations;
                return null;
            }
            set
            {
                _locations = value;
            }
        }
        /// <summary> Local storage Inventories</summary>
        public Inventory[] Inventories
        {
            get
            {
                if (_inventories != null)
                    return _inventories;
                return null;
            }
            set
            {
                _inventories = value;
            }
        }
        /// <summary> Local storage Transactions</summary>
        public Transaction[] Transactions
        {
            get
            {
                if (_transactions != null)
                    return _transactions;
                return null;
            }
            set
            {
                _transactions = value;
            }
        }
        #region INVENTORY PAGE FUNCTIONS
        /// <summary> Returns specified inventory from the array </summary>
        /// <param name="id">inv_id of the inventory to return</param>
        /// <returns>Inventory object</returns>
        public Inventory ReturnMyInv(int id)
        {
            // Inventories must be set before calling. Unlike ReturnProduct there is no null check,
            // and foreach over null throws. The first inventory with a matching inv_id wins.
            foreach (var ni in Inventories)
            {
                if (ni.inv_id == id)
                {
                    return ni;
                }
            }
            return null;
        }
        #endregion

        //ON SETUP
        /// <summary> Right app name </summary>
        public string myName = "mInventory";
        
        /// <summary> Constructor for App class
        /// Instantiates the managers and phrases, calls InitializeComponent(),
        /// sets the tool bar style and navigates to the first page.</summary>
        public App()
        {
            var initServices = new Locator();
            //Instance
            Instance = this;
            //Is the device a phone?
            isPhone = Device.Idiom == TargetIdiom.Phone;

            // Reads whatever DisplayScreenWidth holds at construction time. For 360 this gives
            // HalfWidth 170 and QuarterWidth 85. If nothing was assigned yet, the static is 0,
            // giving -10 and -5.
            HalfWidth = (DisplayScreenWidth / 2) - 10;
            QuarterWidth = HalfWidth / 2;

            _resourceManager = new AppResourceManager();
            _resourceManager.AlterResources();
            Media = new MediaManager();

            DB = new LocalDBManager();
            Events = new EventsManager();
            Events.Init();
            Server = new ServerConnectionManager();
            Rules = new RulesManager();
            AppP = new AppPropertiesManager();
            

            Phrases = new PHRASES();

            // Must run before the Resources lookups below, which load from the XAML. A missing key
            // throws instead of returning null.
            InitializeComponent();

            StyleToolBarMenuBack = (Color)Resources["GrayGrade1"];  // GrayGrade1
            StyleToolBarTxtColor = (Color)Resources["GrayGrade4_2"]; //GrayGrade4_2
            // AlterResources above has already lowered this on low-resolution screens.
            StyleToolBarTxtSize = FontSize_13;

            if (IsUserLogin)               // User config exists and user has already logged in
            {
                NavigateMainPage("FirstPageAfterLogin");
            }
            else
            {
                NavigateMainPage("LoginRegPage");
            }
        }
        public object ReturnData()
        {
            return null;
        }
        #region APP EVENTS
        /// <summary> (Xamarin)App event</summary>
        protected override void OnStart()
        {
            AppCenter.Start("ios=APPCENTER_IOS_APP_SECRET;" +
                  "android=APPCENTER_ANDROID_APP_SECRET;",
                  typeof(Analytics), typeof(Crashes));
        }

        /// <summary> (Xamarin)App event</summary>
        protected override void OnSleep()
        {
        }

        /// <summary> (Xamarin)App event</summary>
        protected override void OnResume()
        {
        }
        #endregion

        #region LANGUAGE AND PHRASE FUNCTIONS
        /// <summary> public method to interface Phrases.ReturnPhrase
        /// <param name="_key">The key for the pair</param>
        /// <param name="args">string[] of args</param>
        /// <returns>associated string to _key</returns>
        public string GetPhraze(string _key, params string[] args)
        {
            return Phrases.ReturnPhrase(_key, args);
        }
        /// <summary> Forces a rebuild of all the phrases disregarding the key of "built" </summary>
        public void RebuildPhrases()
        {
            Phrases.Init();
        }
        /// <summary> Returns a help phrase without parameter substitution.</summary>
        /// <param name="_key">The phrase help key</param>
        /// <returns>The help phrase as a string</returns>
        public string GetHelp(string _key)
        {
            return Phrases.ReturnPhrase(_key);
        }
        #endregion
        /// <summary> Handles the hardware back button.
        /// Returns false while a server call is running. On the root of a NavigationPage the user is asked
        /// to confirm leaving the app; on the root of a MasterDetailPage the menu is shown instead.</summary>
        public async Task<bool> AndroidHardwareBack()
        {
            // A back press during a server call is always refused.
            if (Server.isRunningServerCall)
                return false;

            bool rVar = true;

            var nav = MainPage as NavigationPage;
            var md = Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
            if (nav != null)
            {
                // With pages above the root the result is true, the same value as a confirmed
                // exit.
                if (nav.Navigation.NavigationStack.Count > 1)
                    rVar = true;
                else
                {
                    // "Cancel" is passed as the first button and "Yes" as the second. The result
                    // is negated, so rVar depends on which of the two the user picks.
                    rVar = !await NavHelper.DisplayAlert(GetPhraze("Attention"), GetPhraze("ExitAppConf"), GetPhraze("Cancel"), GetPhraze("Yes"));
                }
                return rVar;
            }

            if (md != null)
            {
                //Android only
                if (md.Detail.Navigation.NavigationStack.Count <= 1 && !md.IsPresented)
                {
                    md.IsPresented = true;
                    return false;
                }

                return rVar; 
            }

            // Neither page type matched. The same confirmation is shown, and the result is negated
            // at the return.
            rVar = await NavHelper.DisplayAlert(GetPhraze("Attention"), GetPhraze("ExitAppConf"), GetPhraze("Cancel"), GetPhraze("Yes"));

            return !rVar;
        }
        /// <summary> Stores the details of the logged in user and
        /// navigates to the first page after login.
        /// </summary>
        public void OnLogin(User user)
        {
            if (user == null)
                return;
            // The login flag is stored first. Each setter starts its own save. Navigation happens
            // only after all user values are set.
            IsUserLogin = true;
            UserName = user.usr_name;
            UserEmail = user.usr_email;
            UserID = user.usr_id;
            // The date is stored as text in the current culture's format.
            UserRegDate = user.usr_reg_date.ToString();
            DependencyService.Get<IDeviceAzureReg>().RegisterDevice(user.usr_id);
            NavigateMainPage("FirstPageAfterLogin");
        }
        /// <summary> Clears the user data and returns to the login page </summary>
        public async void LogOut()
        {
            IsUserLogin = false;
            // Null (and 0 for UserID) removes the keys. The awaited save below is what persists
            // those removals.
            UserName = null;
            UserEmail = null;
            UserID = 0;
            UserRegDate = null;
            Products = null;
            Inventories = null;
            Accounts = null;
            Locations = null;
            Transactions = null;
            SelectedAccount = null;
            DependencyService.Get<IDeviceAzureReg>().UnRegisterDevice();
            await SavePropertiesAsync();
            NavigateMainPage("LoginRegPage");
        }
        /// <summary> Sets MainPage according to the given key. </summary>
        public void NavigateMainPage(string key)
        {
            // Keys not listed here leave MainPage unchanged.
            switch (key)
            {
                case "LoginRegPage":
                    MainPage = new NavigationPage(new LoginRegPage());
                    break;
                case "ReturnToAccounts":
                    // Account-scoped data is cleared before the account list is shown, so nothing
                    // from the previous account is reused after a new selection.
                    Products = null;
                    Inventories = null;
                    Transactions = null;
                    SelectedAccount = null;
                    Locations = null;
                    MainPage = new AccountsDisplayPage();
                    break;
                case "FirstPageAfterLogin":
                    // Deferred to the main thread, so MainPage changes after this call returns.
                    // When called from the constructor, MainPage is still unset when the
                    // constructor ends.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage = new AccountsDisplayPage();
                    });
                    break;
                case "AfterAccountSelected":
                    MainPage = new mInventoryPage();
                    break;
                case "ManageAccountPage":
                    
                       // Each case builds a new page, so the previous navigation stack is
                       // discarded.
                       MainPage = new NavigationPage(new AccountsPage());
                    
                    break;
                case "SettingsPage":
                    MainPage = new NavigationPage(new SettingsPage());
                    break;
            }
        }
        /// <summary> Raises the JsonObjDeserialized event. </summary>
        public void FireJsonObjDeserialized()
        {
            //check for null
            if (JsonObjDeserialized != null) JsonObjDeserialized(this, EventArgs.Empty);
        }
        /// <summary> Removes all handlers of the JsonObjDeserialized event,
        /// so that a handler is not called twice. </summary>
        public void ResetJsonObjDeserializedHandler()
        {
            // Drops every subscriber, not only the caller's own handler.
            JsonObjDeserialized = null;
        }
        /// <summary> Method to add an image to the local database </summary>
        public async Task<bool> SaveProductImage(string key, string image_source)
        {
            return await DB.AddImage(key, image_source);
        }
        /// <summary> Returns an image after finding it in the database
        /// <param name="key">The key for the image to return</param> </summary>
        public string GetProductImage(string key)
        {
           return DB.GetImage(key);
        }
        /// <summary> Updates an image in the local database</summary>
        public bool UpdateProductImage(string key, string image_source)
        {
            return DB.UpdateImage(key, image_source);
        }
        /// <summary> Returns true if the operation to delete an image is successfull.
        /// <param name="key">The key of the image to delete</param> </summary> 
        public async Task<bool> DeleteProductImage(string key)
        {
            return await DB.DeleteImage(key);
        }
        ///<summary> Returns all images, optionally for the given account. </summary>
        public async Task<List<LocalImage>> GetAllImages(string account = null)
        {
            return await DB.GetImageData(account);
        }
        /// <summary> Returns a product from the array by ID </summary>
        /// <param name="id">ID of the product to return </param> 
        /// <returns> Product object</returns>
        public Product ReturnProduct(int id)
        {
            if (Products == null)
            {
                return null;
            }
            // Array.Find returns the first match, or null when no product has this pr_id.
            return Array.Find(Products, e => e.pr_id == id);
        }
        /// <summary> Returns a location from the array by ID </summary>
        /// <param name="id">The ID of the location to return</param>
        /// <returns>Location object </returns>
        public Location ReturnLocation(int id)
        {
            if (Locations == null)
            {
                return null;
            }
            return Array.Find(Locations, e => e.id == id);
        }

        /// <summary> Compares apps build with db_apps_version </summary>
        public async void ProcessAppVersion(int appvr_server)
        {
            int appvr_device = GetAppBuild();

            // The prompt is shown only when the server build is strictly greater. Equal or older
            // builds skip it.
            if (appvr_server > appvr_device)
            {
                var updateNow = await NavHelper.DisplayAlert(Instance.GetPhraze("Attention"),
                    Instance.GetPhraze("AppUpdate_Msg"), Instance.GetPhraze("Update"), 
                    Instance.GetPhraze("Cancel"));
                if (updateNow)
                {
                    SettingsPageVM.onRateAppTapped();
                }
            }
            // Set only after the alert is dismissed when one is shown, whichever button was
            // chosen.
            gotServerAppVersion = true;
        }
        /// <summary> gets the app build from iOS, Android or Win platform implementation</summary>
        public int GetAppBuild()
        {
            // DependencyService.Get returns null when no platform implementation is registered,
            // and the call then throws.
            return DependencyService.Get<IAppVersion>().GetBuild();
        }
        /// <summary> Gets the app version from iOS, Android or Win platform implementation</summary>
        public string GetAppVersion()
        {
            return DependencyService.Get<IAppVersion>().GetVersion();
        }

        public int FontSize_10 { get; set; } = 10;

        public int FontSize_11 { get; set; } = 11;

        public int FontSize_12 { get; set; } = 12;

        public int FontSize_13 { get; set; } = 13;

        public int FontSize_14 { get; set; } = 14;

        public int FontSize_16 { get; set; } = 16;

        public int FontSize_18 { get; set; } = 18;

        public int FontSize_19 { get; set; } = 19;

        public int FontSize_20 { get; set; } = 20;

        public int FontSize_22 { get; set; } = 22;

        public int FontSize_24 { get; set; } = 24;
    }
}
