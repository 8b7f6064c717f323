/*
 * Shared constants for the app, kept as public static fields: reply and action names for server
 * requests, service and help addresses, input length limits, names of saved list settings, list
 * view options, page margins, access rule limits and a crash reporting switch. None of them is
 * const or readonly, so a value assigned at run time is seen by every reader. The loaders put the
 * retrieve action names into their request objects. RulesManager reads the rule limits, and
 * ListItemTemplateSelector compares the photo view setting against ListView_Photo.
 */
using System;
using Xamarin.Forms;

namespace mInventory
{
    public static class Keys
    {

        //Default Values
        /// <summary>
        /// The values are compared against reply text, so they must match it exactly, including
        /// case.
        /// </summary>
        public static string SvcSuccess = "Success";
        public static string SvcFail = "Fail";
        public static string IsUserLoginKey = "IsUserLogin";
        public static string UserNameKey = "UserName";
        public static string UserEmailKey = "UserEmail";
        public static string UserIDKey = "UserID";
        public static string UserRegDateKey = "UserRegDate";

        //Server Action Default Values
        /// <summary>
        /// Action names go into the Action field of a request, as the loaders do. They must match
        /// the server's names exactly, including their mixed styles with and without underscores.
        /// </summary>
        public static string ServerUserRegisterKey = "Register";
        public static string ServerUserLoginKey = "Login";
        public static string ServerUserPassResetKey = "PassReset";
        public static string ServerUserResendVerifKey = "ResendVerif";

        //Service Actions
        public static string ServerAddAccountKey = "Add_Account";
        public static string ServerModifyAccountKey = "Modify_Account";
        public static string ServeDeleteAccountKey = "Delete_Account";

        public static string ServerAddInventoryKey = "Add_Inventory";
        public static string ServerModifyInventoryKey = "ModifyInventory";
        public static string ServerDeleteInventoryKey = "DeleteInventory";

        public static string ServerAddProductKey = "AddProduct";
        public static string ServerAddLocationKey = "AddLocation";
        public static string ServerModifyProductKey = "ModifyProduct";
        public static string ServerModifyLocationKey = "ModifyLocation";
        public static string ServerDeleteProductKey = "DeleteProduct";
        public static string ServerDeleteLocationKey = "DeleteLocation";

        /// <summary>
        /// InventoriesLoader sends the first of these retrieve actions. ProductsLoader and
        /// LocationsLoader send the product and location ones, each with the selected account's id.
        /// </summary>
        public static string ServerGetInventoriesAndStockKey = "RetrieveInventoryAndStockList";
        public static string ServerGetAccountsActionKey = "RetrieveAccountsList";
        public static string ServerGetProductsActionKey = "RetrieveProductsList";
        public static string ServerGetLocationsActionKey = "RetrieveLocationsList";

        public static string ServerAddStockItemKey = "AddStockItem";
        public static string ServerAddUserToInv = "AddUserToInv";
        public static string ServerAddUserToAc = "AddUserToAc";
        public static string ServerReturnAppVersion = "ReturnCurrentVersion";
        public static string ServerDelUserFromInv = "DelUserFromInv";
        public static string ServerDelUserFromAc = "DelUserFromAc";

        public static string ServerApproveStockChange = "ApproveStockChange";
        public static string ServerStockApprove = "Approve";
        public static string ServerStockDeny = "Deny";

        public static string ServerGetTransactionsKey = "RetrieveTransactionsList";
        public static string ServerExportTransactionsKey = "ExportTransactionsList";

        public static string ServerContactForm = "SendContactForm";

        //Urls and Links
        public static string ServiceUrlInternet = "https://www.inventory-app.example/service/getdata.php";
        /// <summary>
        /// Four service addresses sit side by side here; nothing in this class chooses between
        /// them.
        /// </summary>
        public static string ServiceUrlInternetDebug = "http://203.0.113.35/service/test.php";
        public static string ServiceUrlLocaliOS = "http://localhost/minventory.inventory-app.example/service/";
        public static string ServiceUrlLocalDroid = "http://10.0.2.2/minventory.inventory-app.example/service/";

        public static string ServicePrivacyPolicyLink = "https://www.inventory-app.example/minventory/privacy_policy.html";
        public static string AppForumLink = "https://www.inventory-app.example/forum/";
        public static string AppGuideLink = "https://www.inventory-app.example/sources/minventory/mInventoryUserGuide_v1.pdf";
        public static string StoreLink_iOS = "itms-apps://itunes.apple.com/us/app/minventory-cloud-inventory/id1323787695?ls=1&mt=8";
        public static string StorePLink_iOS = "https://itunes.apple.com/us/app/minventory-cloud-inventory/id1323787695?ls=1&mt=8";
        public static string StoreLink_Android = "https://play.google.com/store/apps/details?id=com.mivilia.mInventory";
        public static string WhatsAppGroup_Invite = "https://chat.whatsapp.com/97evjeGSQpW5dqR5THIN3N";
        public static string Youtube_Channel = "https://www.youtube.com/playlist?list=PLAbPYrYto0hOsD4QxuofTLbx8r806zQax";


        //App Limits
        /// <summary>
        /// Maximum character counts for user input fields.
        /// </summary>
        public static int MaxLength_UserName = 18;
        public static int MaxLength_Email = 40;
        public static int MaxLength_Password = 30;

        public static int MaxLength_AccountName = 30;
        public static int MaxLength_AccountDetails = 55;

        public static int MaxLength_InventoryName = 30;
        public static int MaxLength_InventoryDetails = 55;

        public static int MaxLength_ProductName = 30;
        public static int MaxLength_ProductDetails = 55;

        public static int MaxLength_LocationName = 30;
        public static int MaxLength_LocationDetails = 65;

        public static int MaxLength_TransactionNote = 155;

        public static int MaxLength_ContactForm = 255;

        public static int MaxLength_DefaultName = 15;

        public static int ServerSecoundsTimeout = 20;

        //Image Naming
        public static string PhotoProductPrefix = "Product_";
        public static string ProductsPhotoViewKey = "ProductPhotoViewOption";
        public static string ProductsListSortKey = "ProductListSortBy";
        public static string LocationsListSortKey = "LocationsListSortBy";
        public static string CombinedListSortKey = "CombinedListSortBy";
        public static string StockListSortKey = "StockListSortBy";
        /// <summary>
        /// Names for saved list settings: one photo view option and one sort setting each for the
        /// products, locations, combined, stock and inventories lists.
        /// </summary>
        public static string InventoriesListSortKey = "InventoriesListSortBy";

        //List View
        /// <summary>
        /// Values of the photo view option. ListItemTemplateSelector uses the photo template only
        /// for ListView_Photo; any other value gets the icon template.
        /// </summary>
        public static string ListView_Photo = "Photo";
        public static string ListView_Default = "Default";

        //File Manager Dirs
        public static string iOS_ImagesDir_SystemFolder = "/Documents";
        /// <summary>
        /// MediaManager.GetRelativePath_iOS joins the media directory, this subfolder and the photo
        /// name with slashes. For example, "Product_x.jpg" becomes
        /// &lt;iOSMediaDirectory&gt;/ItemsImages/Product_x.jpg.
        /// </summary>
        public static string iOS_ImagesDir_SubFolder = "ItemsImages";

        //Page Margins
        /// <summary>
        /// iOS pages get a top inset of 20 and search pages 10; Android pages get none.
        /// </summary>
        public static Thickness AndroidPageMargin = new Thickness(0, 0, 0, 0);
        public static Thickness iOSPageMargin = new Thickness(0, 20, 0, 0);
        public static Thickness iOSSearchPageMargin = new Thickness(0, 10, 0, 0);

        //List vars
        public static int ListRow_Height = 75;

        //App Rules
        public static int Rules_AccUsers_MaxLevelAccountEdit = 2;
        /// <summary>
        /// The value above caps account editing: RulesManager.CouldEditAccount passes any level of
        /// 2 or less, including 0. This value is what RulesManager.MaxUsersPerAc returns for users
        /// outside its listed exceptions.
        /// </summary>
        public static int Rules_AccUsers_MaxUsersPerAc = 3;

        /// <summary>
        /// MediaManager.GetNewFileName appends an underscore, a timestamp and ".jpg" after whatever
        /// prefix it is given.
        /// </summary>
        public static string PhotoPrefix = "Image_";

        //Dropbox
        public static string DropBoxAppKey = "YOUR_DROPBOX_APP_KEY";
        public static string DropBoxAppRedirectURI = "https://www.inventory-app.example/";

        public static string DropBox_ImagesFolder = "/img";
        public static string DropBox_ImagesFolder_Products = "/products";

        public static bool EnableCrashReporting = false;

    }
}
