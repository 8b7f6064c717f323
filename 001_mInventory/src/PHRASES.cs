/*
 * Builds the app's in-memory table of user-facing text, keyed by short string IDs, and answers
 * lookups with numbered placeholder substitution. Construction calls Init, which creates a fresh
 * dictionary, loads the built-in entity names under the dPh_ keys, and then builds every other
 * phrase. Many phrases are composed from the Ph_ entity names, which use the app's saved custom
 * names and fall back to those built-ins. Composition happens once, so each derived phrase is a
 * snapshot, and Init must run again before changed custom names show up. ReturnPhrase is the read
 * path and returns the key itself for unknown IDs.
 */
using mInventory.Models;
using Plugin.Media;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Each instance holds one snapshot of phrases. MyApp is set by a field initializer, which runs
    /// before the constructor body, so Application.Current must already be an App when a PHRASES is
    /// created. If it is not, MyApp is null and BuildPhrases fails at its first MyApp.AppP access.
    /// </summary>
    public class PHRASES
    {
        /// <summary>
        /// Prefix placed at the start of each point in the multi-point help texts near the end of
        /// BuildPhrases, so every point reads as its own bulleted item.
        /// </summary>
        private string b = "❖";
        /// <summary>
        /// Public and reassignable. Init replaces it with a new instance instead of clearing it, so
        /// code that kept a reference to the earlier dictionary still sees the earlier phrases.
        /// Keys use the default case-sensitive ordinal comparison, so lookups must match the exact
        /// casing used here.
        /// </summary>
        public IDictionary<string, string> LangDictionary;
        /// <summary>
        /// Provides the custom entity names (AppP) and the account limit (Rules) that are read
        /// while phrases are built.
        /// </summary>
        App MyApp = Application.Current as App;

        /// <summary>
        /// An instance is fully populated as soon as it is constructed, so the first build needs no
        /// separate Init call.
        /// </summary>
        public PHRASES()
        {
            Init();
        }

        /// <summary>
        /// Rebuilds the whole table. It must start from a new dictionary because Dictionary.Add
        /// throws ArgumentException on a key that already exists, so a second pass over the same
        /// instance would fail on the first key. Calling Init after custom names change refreshes
        /// every composed phrase, such as page titles and help texts.
        /// </summary>
        public void Init ()
        {
            LangDictionary = new Dictionary<string, string>();

            // Must run before BuildPhrases. Every Ph_ fallback reads a dPh_ entry through the
            // indexer, which throws KeyNotFoundException if that key has not been added yet.
            SetDefaultNames();

            BuildPhrases();
        }

        /// <summary>
        /// Built-in singular and plural names of the app's main entities. They stay in the table
        /// even when a custom name is in use, so the original wording can still be read through its
        /// dPh_ key.
        /// </summary>
        void SetDefaultNames ()
        {
            LangDictionary.Add("dPh_Account", "Account");
            LangDictionary.Add("dPh_Accounts", "Accounts");
            LangDictionary.Add("dPh_Inventory", "Inventory");
            LangDictionary.Add("dPh_Inventories", "Inventories");
            LangDictionary.Add("dPh_Product", "Product");
            LangDictionary.Add("dPh_Products", "Products");
            LangDictionary.Add("dPh_Transaction", "Transaction");
            LangDictionary.Add("dPh_Transactions", "Transactions");
            LangDictionary.Add("dPh_Location", "Location");
            LangDictionary.Add("dPh_Locations", "Locations");
            LangDictionary.Add("dPh_Stock", "Stock");
        }

        /// <summary>
        /// Adds every remaining phrase in one pass, and order matters throughout. An entry that
        /// reads another key through the indexer must come after that key's Add, or the indexer
        /// throws KeyNotFoundException. Each key may be added only once, because a second Add of
        /// the same key throws ArgumentException. Values are plain strings fixed at build time, so
        /// none of them follow later changes to custom names or rules.
        /// </summary>
        void BuildPhrases ()
        {
            // AppName goes first because AppNameFull, AppNameSharing and several later texts read
            // it back through the indexer.
            LangDictionary.Add("AppName", "mItems");

            // Composed from AppName, just added above; with the built-in value this yields "mItems
            // App".
            LangDictionary.Add("AppNameFull", LangDictionary["AppName"] + " App");
            // With the built-in name this reads "Checkout mItems App! for all your items
            // management needs".
            LangDictionary.Add("AppNameSharing", "Checkout " + LangDictionary["AppName"] + " App! for all your items management needs");

            // Each Ph_ name is the custom name when one is set and the dPh_ built-in otherwise.
            // The ?? operator replaces only null, so any non-null custom value is used as it
            // stands. Example: with no custom account name this gives "Account"; with a saved name
            // of "Project" it gives "Project", and every phrase below that reads Ph_Account then
            // says Project.
            LangDictionary.Add("Ph_Account", MyApp.AppP.Phraze_Account ?? LangDictionary["dPh_Account"]);
            LangDictionary.Add("Ph_Accounts", MyApp.AppP.Phraze_Accounts ?? LangDictionary["dPh_Accounts"]);
            LangDictionary.Add("Ph_Inventory", MyApp.AppP.Phraze_Inventory ?? LangDictionary["dPh_Inventory"]);
            LangDictionary.Add("Ph_Inventories", MyApp.AppP.Phraze_Inventories ?? LangDictionary["dPh_Inventories"]);
            LangDictionary.Add("Ph_Product", MyApp.AppP.Phraze_Product ?? LangDictionary["dPh_Product"]);
            LangDictionary.Add("Ph_Products", MyApp.AppP.Phraze_Products ?? LangDictionary["dPh_Products"]);
            LangDictionary.Add("Ph_Transaction", MyApp.AppP.Phraze_Transaction ?? LangDictionary["dPh_Transaction"]);
            LangDictionary.Add("Ph_Transactions", MyApp.AppP.Phraze_Transactions ?? LangDictionary["dPh_Transactions"]);
            LangDictionary.Add("Ph_Location", MyApp.AppP.Phraze_Location ?? LangDictionary["dPh_Location"]);
            LangDictionary.Add("Ph_Locations", MyApp.AppP.Phraze_Locations ?? LangDictionary["dPh_Locations"]);
            // Stock has only a singular form, unlike the other entities, so every phrase below
            // uses Ph_Stock for both singular and plural wording.
            LangDictionary.Add("Ph_Stock", MyApp.AppP.Phraze_Stock ?? LangDictionary["dPh_Stock"]);

            // Fixed labels from here on do not depend on custom names.
            LangDictionary.Add("Register", "Sign Up");
            LangDictionary.Add("Login", "Sign In");
            LangDictionary.Add("Logout", "Sign Out");
            LangDictionary.Add("ResetPass", "Reset Pass");

            LangDictionary.Add("Add", "Add");
            LangDictionary.Add("EditOff", "Edit Off");
            LangDictionary.Add("Edit", "Edit");
            LangDictionary.Add("EditOn", "Edit On");
            LangDictionary.Add("Refresh", "Refresh");

            // Holds the same text as Ph_Locations under a second key. The value is copied at build
            // time, not linked, so the two keys only stay equal because both are rebuilt together
            // by Init.
            LangDictionary.Add("Locations", LangDictionary["Ph_Locations"]);

            LangDictionary.Add("ViewIcon", "View");
            LangDictionary.Add("UpdateIcon", "Update");
            LangDictionary.Add("Update", "Update");
            LangDictionary.Add("DeleteIcon", "Delete");
            LangDictionary.Add("AddUser", "Add User");
            LangDictionary.Add("Approve", "Approve");
            LangDictionary.Add("Export", "Export");
            LangDictionary.Add("Submit", "Submit");
            LangDictionary.Add("ViewBy", "View By");
            LangDictionary.Add("ViewOptions", "View Options");

            LangDictionary.Add("Policy", "Policy");
            LangDictionary.Add("Crop", "Crop");


            LangDictionary.Add("SearchAll", "All");
            LangDictionary.Add("SearchName", "Name");
            LangDictionary.Add("SearchDetails", "Details");
            // Search filter labels. The transaction filters embed the current inventory and
            // product names, for example "From Inventory", "To Inventory" and "Product Name" with
            // the built-in names.
            LangDictionary.Add("SearchTrFromInv", "From " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("SearchTrToInv", "To " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("SearchTrPrName", LangDictionary["Ph_Product"] + " Name");
            LangDictionary.Add("SearchTrByUser", "By User");
            LangDictionary.Add("SearchTrDate", "By Date");
            LangDictionary.Add("SearchTrNotes", "Notes");

            // Each sort label starts with an arrow followed by U+FE0E, the Unicode
            // text-presentation selector, which asks the renderer to draw the arrow as a plain
            // text glyph rather than as an emoji.
            LangDictionary.Add("SortNameAsc", "⬆\uFE0E Name ASC");
            LangDictionary.Add("SortNameDesc", "⬇\uFE0E Name DESC");
            LangDictionary.Add("SortDateAsc", "⬆\uFE0E Date Oldest");
            LangDictionary.Add("SortDateDesc", "⬇\uFE0E Date Newest");
            // With the built-in names these read "⬆ Stock Largest" and "⬇ Stock Lowest". Only the
            // caption text is defined here; the ordering is applied by whichever code acts on the
            // chosen key.
            LangDictionary.Add("SortQuantAsc", "⬆\uFE0E " + LangDictionary["Ph_Stock"] + " Largest");
            LangDictionary.Add("SortQuantDesc", "⬇\uFE0E " + LangDictionary["Ph_Stock"] + " Lowest");

            LangDictionary.Add("Ph_Help", "☀ Help");
            LangDictionary.Add("Copy", "Copy");
            LangDictionary.Add("Leave", "Leave");
            LangDictionary.Add("Retry", "Retry");

            LangDictionary.Add("FL_Name", "Name");
            LangDictionary.Add("FL_Email", "Email");
            LangDictionary.Add("FL_Password", "Password");
            LangDictionary.Add("FL_PasswordVr", "Verify Password");

            LangDictionary.Add("Ph_Settings", "Settings");
            LangDictionary.Add("Ph_Notes", "Notes");

            LangDictionary.Add("Ph_From", "From");
            LangDictionary.Add("Ph_To", "To");
            LangDictionary.Add("Ph_Message", "Message");
            LangDictionary.Add("Ph_Field", "Field");

            LangDictionary.Add("Success", "Success");
            LangDictionary.Add("Error", "Error!");
            LangDictionary.Add("LoError", "Logical Error!");
            LangDictionary.Add("ConError", "Connection Error!");
            LangDictionary.Add("Attention", "Attention!");
            LangDictionary.Add("Ok", "Ok");
            LangDictionary.Add("Cancel", "Cancel");
            LangDictionary.Add("Delete", "Delete");
            LangDictionary.Add("Yes", "Yes");
            LangDictionary.Add("QHelp", "Quick Help");
            LangDictionary.Add("PassErr", "Password Error!");
            LangDictionary.Add("NameErr", "Name Error!");
            LangDictionary.Add("EmailErr", "Email Error!");
            LangDictionary.Add("LogMsg", "Log Message!");
            LangDictionary.Add("ExpList", "Export List");
            LangDictionary.Add("PhotoSrc", "Photo Source");

            LangDictionary.Add("SourceCamera", "Camera");
            LangDictionary.Add("SourceGallery", "Gallery");
            LangDictionary.Add("SourceCrop", "Crop Photo");

            // The trailing space in this value and the leading space in FoundErrsIn_fldWord leave
            // gaps around a field name placed between them, for example "Found errors in Email
            // field:".
            LangDictionary.Add("FoundErrsIn", "Found errors in ");
            LangDictionary.Add("FoundErrsIn_fldWord", " field:");

            // These validation texts match the Field_Is_Empty, FL_Min_Length and
            // FL_PersonNamePolicy entries below word for word but use separate keys, so changing
            // one wording leaves its twin as it was.
            LangDictionary.Add("FldIsEmpty", "Field is empty!");
            LangDictionary.Add("FldIsShort", "Field length is less than 3!");
            LangDictionary.Add("FldPersonNameValid", "Only alphabets and spaces are allowed in Person Name");

            LangDictionary.Add("TurnOffEdtMode", "Please turn off edit mode");
            LangDictionary.Add("ExitAppConf", "Do you want to exit the application?");
            LangDictionary.Add("ConnectionError", "Something went wrong when connecting to the service");
            LangDictionary.Add("LogutFailTit", "Logout failed!, Please check your internet connection");
            LangDictionary.Add("LogicalErrUnkown", "Parsing error!, Please contact admin");
            // Composed from both Ph_Product and Ph_Account. With the built-in names it reads
            // "Product info updated, but you need to refresh data by exiting and re-entering this
            // Account"; LocationNeedRefresh follows the same pattern with the location name.
            LangDictionary.Add("ProductNeedRefresh", LangDictionary["Ph_Product"] + " info updated, but you need to refresh data by exiting and re-entering this " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("LocationNeedRefresh", LangDictionary["Ph_Location"] + " info updated, but you need to refresh data by exiting and re-entering this " + LangDictionary["Ph_Account"]);

            //Error codes
            //[Var1] = ErrorNum
            LangDictionary.Add("GenericError", "Error [[Var1]]: Please contact admin.");

            //UI Validators
            LangDictionary.Add("Please_Valid_Email", "Please enter valid email");
            // Second set of validator texts; which set a page shows depends only on the key its
            // code passes.
            LangDictionary.Add("Field_Is_Empty", "Field is empty!");
            LangDictionary.Add("FL_Min_Length", "Field length is less than 3!");
            LangDictionary.Add("FL_PersonNamePolicy", "Only alphabets and spaces are allowed in person name");

            //Error Msgs for Login and registration
            LangDictionary.Add("RegEntValidEmail", "Please enter valid email");
            // Registration and login prompts; these are fixed wording and do not depend on entity
            // names.
            LangDictionary.Add("RegEntValidPass", "Please enter valid password");
            LangDictionary.Add("RegEntVerifPass", "Please verify your password");
            LangDictionary.Add("LogEntValidEmail", "Please enter your account email");
            LangDictionary.Add("LogEntValidPass", "Please enter your account password");
            LangDictionary.Add("DoResendEmailVerif", "Do you want to re-send the verification email?");

            //Account Logic Msgs
            LangDictionary.Add("AccountDelWarn", "Deleting the " + LangDictionary["Ph_Account"] + " will delete all " + LangDictionary["Ph_Account"] + " " + LangDictionary["Ph_Inventories"] + ", " + LangDictionary["Ph_Products"] + " and " + LangDictionary["Ph_Transactions"] + ". ARE YOU SURE?");
            // The account limit is fetched from MyApp.Rules once, while phrases are built, and
            // goes into {0}; {1} takes the plural account name. With a limit of 3 and the built-in
            // names this gives "You are allowed to create a max of 3 Accounts". A later change to
            // the limit needs another Init before it shows up here.
            LangDictionary.Add("MaxAccWarn", string.Format("You are allowed to create a max of {0} {1}", MyApp.Rules.MaxAccountsCount(), LangDictionary["Ph_Accounts"]));

            //Common Logic Msgs
            LangDictionary.Add("ViewByPsPhoto", LangDictionary["Ph_Product"] + " Photo");
            // View-mode captions; ViewByPsPhoto above is composed from the product name, so it
            // reads "Product Photo" by default.
            LangDictionary.Add("BasicView", "Basic View");
            LangDictionary.Add("ConfirmDelPhoto", "Are you sure you want to delete this " + LangDictionary["Ph_Product"] + "?");
            LangDictionary.Add("StoringImgFail", "Storing image failed!");
            LangDictionary.Add("DelImgFail", "Delete image failed!");

            // Confirmation and warning texts for deleting, sharing and stock changes. Numbers
            // inside the wording, such as the two-user sharing limit, are only text; nothing in
            // this class enforces them.
            LangDictionary.Add("DelUsrConfirm", "Are you sure you want to delete this user?");
            LangDictionary.Add("DelAllStchMsg", "Please delete all stock to allow deleting this " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("DelInventConf", "Are you sure you want to delete this " + LangDictionary["Ph_Inventory"] + "?");
            LangDictionary.Add("DelInventConfMe", "Are you sure you want to un-share yourself from this " + LangDictionary["Ph_Inventory"] + "?");
            LangDictionary.Add("ShareInvUserLimitMsg", "You cannot share an " + LangDictionary["Ph_Inventory"] + " with more than 2 users");
            LangDictionary.Add("FirstCreateAddUsrLater", "First create the " + LangDictionary["Ph_Inventory"] + " then add users later");
            LangDictionary.Add("AddUsr_EntUsrEmail", "Please enter the user email");
            LangDictionary.Add("AddUsr_AddSelfWarn", "You cannot add yourself!");
            LangDictionary.Add("DelLocConf", "Are you sure you want to delete this  " + LangDictionary["Ph_Location"] + "?");
            LangDictionary.Add("PlzAddProduct", "Please choose a " + LangDictionary["Ph_Product"]);
            // The escaped quotes put literal double quotes around the word numeric in the
            // displayed text.
            LangDictionary.Add("PlzEntrNumericValue", "Please provide \"numeric\" quantity");
            LangDictionary.Add("PlzEntrPositiceVal", "Please enter positive value for new stock item");
            LangDictionary.Add("PlzEntrPositiceValOrZero", "Please enter positive value or '0'");
            LangDictionary.Add("QuantityOutOfStock", "Quantity out of stock");
            LangDictionary.Add("StocknotChanged", LangDictionary["Ph_Stock"] + " not changed!");
            // Both slots take the same Ph_Inventory value, giving "Source Inventory should be
            // different than target Inventory" with the built-in names.
            LangDictionary.Add("SourceInvSameDestWarn", "Source " + LangDictionary["Ph_Inventory"] + " should be different than target " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("PlzRefreshStockLst", "Please navigate back to home to refresh stock lists");
            LangDictionary.Add("UserNotes", "User Notes");
            LangDictionary.Add("ConfirmTransMove", "Are you sure you want to approve this transaction?");
            LangDictionary.Add("ConfirmTransDeny", "Are you sure you want to deny this transaction?");
            LangDictionary.Add("TrListExportMsg", "Transactions list will be sent to your email in '.csv' format. Do you wish to proceed?");
            LangDictionary.Add("NoTrToTransport", "There is no transactions to export");
            LangDictionary.Add("SignoutConfirm", "Are you sure you want to sign out?");
            LangDictionary.Add("SharingNotSupp", "Sharing is not supported :(");
            LangDictionary.Add("Txt_SearchBy", "Search By");
            LangDictionary.Add("Txt_ErrorMsg", "Some default names are not saved");
            // The \n in this value is a real line break in the C# string, so the message shows as
            // two lines.
            LangDictionary.Add("AppUpdate_Msg", "You need to update your app.\nIf you ignored updating your app, you might run into bugs or strange app behaviour.");

            // Button captions built from the singular product and location names, for example "Add
            // New Product" and "Add Existing Location".
            LangDictionary.Add("AddNewProductButton", "Add New " + LangDictionary["Ph_Product"]);
            LangDictionary.Add("AddExistingProductButton", "Add Existing " + LangDictionary["Ph_Product"]);
            LangDictionary.Add("AddNewLocationButton", "Add New " + LangDictionary["Ph_Location"]);
            LangDictionary.Add("AddExistingLocButton", "Add Existing " + LangDictionary["Ph_Location"]);

            /****************
             * Labels and Titles
             ******************/

            //Page Titles
            LangDictionary.Add("PageLoginRegTitle", "Sign Up/In");
            // Page titles; most of them splice in an entity name, so a custom name renames the
            // matching pages once Init has run.
            LangDictionary.Add("PageLoginTitle", "Sign In");
            LangDictionary.Add("PageRegisterTitle", "Sign Up");
            LangDictionary.Add("PageManageAcc", "Manage " + LangDictionary["Ph_Accounts"]);
            LangDictionary.Add("PageTitleHome", "Home");
            // The Products, Inventories and Locations page titles are just the plural entity name:
            // "Products" by default, or the saved custom plural.
            LangDictionary.Add("PageTitlePrs", LangDictionary["Ph_Products"] ?? "");
            LangDictionary.Add("PageTitleInvs", LangDictionary["Ph_Inventories"] ?? "");
            LangDictionary.Add("PageTitleAddEditAcc", "Add/Update " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("PageTitleAddUpdInv", "Add/Update " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("PageTitleAddUser", "Add User");
            LangDictionary.Add("PageTitleLocations", LangDictionary["Ph_Locations"] ?? "");
            LangDictionary.Add("PageTitleAddLocations", "Add/Update " + LangDictionary["Ph_Location"]);
            LangDictionary.Add("PageTitlePickLocations", "Choose " + LangDictionary["Ph_Location"]);
            LangDictionary.Add("PageTitlePickProduct", "Choose " + LangDictionary["Ph_Product"]);
            LangDictionary.Add("PageTitlePickInventory", "Choose " + LangDictionary["Ph_Inventory"]);
            // Two entity names joined by a single space, "Inventory Stock" by default.
            LangDictionary.Add("PageTitleInvStock", LangDictionary["Ph_Inventory"] + " " + LangDictionary["Ph_Stock"]);
            LangDictionary.Add("PageTitleAddStock", "Add " + LangDictionary["Ph_Stock"]);
            LangDictionary.Add("PageTitleUpdateStock", "Update " + LangDictionary["Ph_Stock"]);
            LangDictionary.Add("PageTitleApprovalsPage", LangDictionary["Ph_Inventory"] + " Requests");
            LangDictionary.Add("PageTitleTransDetails", LangDictionary["Ph_Transaction"] + " Details");
            LangDictionary.Add("TrNotes", LangDictionary["Ph_Transaction"] + " Notes");
            LangDictionary.Add("PageTitleSettings", "Settings");
            LangDictionary.Add("PageTitleCrop", "Image Crop");
            LangDictionary.Add("PageTitleSearchPr", "Search " + LangDictionary["Ph_Products"]);
            LangDictionary.Add("PageTitleSearchLoc", "Search " + LangDictionary["Ph_Locations"]);
            LangDictionary.Add("PageTitleSearchTr", "Search " + LangDictionary["Ph_Transactions"]);
            LangDictionary.Add("PageTitleLocContent", LangDictionary["Ph_Location"] + " Contents");
            LangDictionary.Add("PageTitleCustomize", "Customize App");
            // Uses AppName rather than any custom entity name, so it reads "About mItems".
            LangDictionary.Add("PageTitleAboutApp", "About " + LangDictionary["AppName"]);

            //Page H1 Titles
            LangDictionary.Add("PageRegHeTitle1", "Create Your " + LangDictionary["Ph_Account"]);
            // Heading texts. Several of them repeat wording from the page-title keys under
            // different keys, so each one has to be changed on its own.
            LangDictionary.Add("PageLoginHTitle", LangDictionary["Ph_Account"] + " Sign In");
            LangDictionary.Add("PageAddAcHTitle", "New " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("PageUpdateAcHTitle", "Update " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("PageNewPrTitle", "New " + LangDictionary["Ph_Product"]);
            LangDictionary.Add("PageUpdatePrTitle", "Update " + LangDictionary["Ph_Product"]);
            LangDictionary.Add("PageUpdateInvTitle", "Update " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("PageNewInvTitle", "New " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("PageNewLocTitle", "New " + LangDictionary["Ph_Location"]);
            LangDictionary.Add("PageUpdateLocTitle", "Update " + LangDictionary["Ph_Location"]);
            LangDictionary.Add("PageAddInvUsrTitleH3", LangDictionary["Ph_Inventory"] + " Sharing");
            LangDictionary.Add("PageAddAcUsrTitleH3", LangDictionary["Ph_Account"] + " Sharing");
            LangDictionary.Add("PageAddInvUsrTitleH1", "Share With User");
            // Ends with a space, as UsrJoinedIn does, so text joined after it is separated by one
            // space.
            LangDictionary.Add("CreatedInTitleH3", "Created ");
            LangDictionary.Add("AddStockTitleH3_Update", "Update " + LangDictionary["Ph_Stock"] + " For");
            LangDictionary.Add("AddStockTitleH3_Add", "Add " + LangDictionary["Ph_Stock"] + " To");
            LangDictionary.Add("ContactPageTitleH3", "Contact Form");
            LangDictionary.Add("DetailsFldRecommEmpty", "It's recommended not to leave 'Details' field empty");
            LangDictionary.Add("TotalStock", "Total " + LangDictionary["Ph_Stock"]);

            LangDictionary.Add("Quantity", "Quantity");
            LangDictionary.Add("SourceInv", "Source " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("ToInv", "To " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("ByUser", "By User");
            LangDictionary.Add("OnDate", "On Date");

            //Label and Information Msgs
            LangDictionary.Add("LRWelcomeTxt1", "Welcome to " + LangDictionary["AppName"]);
            LangDictionary.Add("LRWelcomeTxt2", "Your Smart Cloud Items Gateway");
            LangDictionary.Add("EnterLoginInfo", "Please enter your login information");
            // Describes the password rule in words only; this class does not check it.
            LangDictionary.Add("RegisterPassReq", "Password; minimum 6 characters + minimum 1 number");
            LangDictionary.Add("PrivacyTxt1", "By registering you consent you have read and accepted our Privacy Policy statement");
            LangDictionary.Add("PrivacyTxtLnk", "Click here to view privacy/policy statement");
            LangDictionary.Add("PlzEntYourLogInf", "Please enter your login information");
            // Joined with a slash, "Inventories/Products" by default.
            LangDictionary.Add("LstTitle_Inventories_Products", LangDictionary["Ph_Inventories"] + "/" + LangDictionary["Ph_Products"]);
            LangDictionary.Add("ManageAcc", "Manage " + LangDictionary["Ph_Accounts"]);
            LangDictionary.Add("SettingsPage", "Settings Page");

            // Built from five entity names in one concatenation. With the built-in names it reads:
            // "Your first step is to add 'Accounts' from 'Manage Accounts' page. Each Account is
            // unique and holds Inventories, Products, Locations and Stock".
            LangDictionary.Add("EmptyAccountsWelcom", 
                "Your first step is to add '" + LangDictionary["Ph_Accounts"] +
                "' from 'Manage " + LangDictionary["Ph_Accounts"] + "' page. " +
                "Each " + LangDictionary["Ph_Account"] + " is unique and holds " + 
                LangDictionary["Ph_Inventories"] + ", " + 
                LangDictionary["Ph_Products"] + ", " + LangDictionary["Ph_Locations"] + 
                " and " + LangDictionary["Ph_Stock"]);

            LangDictionary.Add("Enter_FldAcName", LangDictionary["Ph_Account"] + " Name");
            LangDictionary.Add("Enter_FldDetails", LangDictionary["Ph_Account"] + " Details");
            LangDictionary.Add("YouArVieAcc", "You are viewing " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("CreatedOn", "Created On");
            LangDictionary.Add("Creator", "Creator");
            
            LangDictionary.Add("TotInv", "Total " + LangDictionary["Ph_Inventories"]);
            LangDictionary.Add("TotPr", "Total " + LangDictionary["Ph_Products"]);
            LangDictionary.Add("UsrJoinedIn", "Joined ");

            LangDictionary.Add("MenuItemHome", "Home ");
            LangDictionary.Add("EnterPrName", LangDictionary["Ph_Product"] + " Name");
            LangDictionary.Add("EnterPrDetails", "Enter " + LangDictionary["Ph_Product"] + " Details");
            LangDictionary.Add("LstTitle_Prs_Stock", LangDictionary["Ph_Products"] + "/" + LangDictionary["Ph_Stock"]);
            LangDictionary.Add("Enter_FldInvName", LangDictionary["Ph_Inventory"] + " Name");
            LangDictionary.Add("Enter_FldInvDetails", LangDictionary["Ph_Inventory"] + " Details");
            LangDictionary.Add("AddUsr_EmailWarnTxt", "Note: Email for the user must be registered with the application otherwise the system will not authorize non existing users");
            LangDictionary.Add("AddUsr_UsrEmailFld", "User Email");
            LangDictionary.Add("EnterLocName", LangDictionary["Ph_Location"] + " Name");

            LangDictionary.Add("EnterLocDet", LangDictionary["Ph_Location"] + " Details");
            LangDictionary.Add("ProductStock", LangDictionary["Ph_Product"] + " " + LangDictionary["Ph_Stock"]);
            LangDictionary.Add("Fld_AddNotes", "Add Notes ..");
            LangDictionary.Add("Fld_TotStock", "Total " + LangDictionary["Ph_Stock"]);
            LangDictionary.Add("Fld_TrNotes", LangDictionary["Ph_Transaction"] + " Notes");
            // Reuses PageTitlePickProduct, which is itself composed earlier, so this entry must
            // stay after it. By default it reads "- Choose Product -".
            LangDictionary.Add("TxtChooseProduct", "- " + LangDictionary["PageTitlePickProduct"] + " -");
            LangDictionary.Add("TxtChooseInventory", "(Optional) Source " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("RequestBy", "Request By");
            LangDictionary.Add("RequestDate", "Request Date");
            LangDictionary.Add("TurnOffNotif", "Turn Off Notifications");
            LangDictionary.Add("TurnOnNotif", "Turn On Notifications");
            LangDictionary.Add("ReportBug", "Report Bug");
            LangDictionary.Add("RequestF", "Request Feature");
            LangDictionary.Add("SupportForum", "Support Forum");
            LangDictionary.Add("DownlGuide", "Download Guide");
            LangDictionary.Add("RateAppTxt", "Like this App? Rate it");
            LangDictionary.Add("ShareApp", "Share this App");
            LangDictionary.Add("WhatsAppGroup", "WhatsApp Group");
            LangDictionary.Add("YouTubeCh", "YouTube Channel");
            LangDictionary.Add("Customize", "Customize");
            LangDictionary.Add("TitleBugReport", "Bug Report");
            LangDictionary.Add("TitleNewFeature", "New Feature Request");
            LangDictionary.Add("MaxChars", "Max. characters length, 250");

            // C# does not interpret &#x0a;, so the string holds those six characters as written.
            // They become a line feed only where the text passes through an XML parser.
            LangDictionary.Add("NoInternetMsg", "Please restart the App&#x0a;after connecting to the Internet");
            LangDictionary.Add("EverforgotMsg", "Ever forgot where you placed an item in your crowded house?. This is the simplest app you will find to help you arranging your items and searching them back by location");
            LangDictionary.Add("OrganizeYourItems", "Organize Your Items");
            // Unlike most entries, this one names the entities with fixed words, so custom names
            // do not change it. The \n\n puts a blank line between its two sentences.
            LangDictionary.Add("CreateAccountsMsg", "Create Accounts that hold Products, Locations and Inventories.\n\n Share Inventories with other family members.");
            LangDictionary.Add("ComplexYetSimple", "Complex Yet Simple");
            LangDictionary.Add("UseAppWhileMsg", "Use the app for a while. After login, from settings page, watch small video. Request more features. Discuss what you liked or didnt like directly with me, the app developer.");
            // The keys are case-sensitive, so this key and YouTubeCh above are two separate
            // entries with separate text.
            LangDictionary.Add("YoutubeCh", "Youtube Channel");

            // Labels for the settings list items that open the names customization and about
            // pages.
            LangDictionary.Add("Item_CustNamesName", "Default Names");
            LangDictionary.Add("Item_AboutApp", "About " + LangDictionary["AppName"]);
            LangDictionary.Add("Item_CustNamesDetails", "Customize default names (Accounts, Products, Inventories ..)");
            LangDictionary.Add("Item_CustAboutDetails", "App version number and other controls.");
            // Plain text; the Retry button it mentions comes from the separate Retry entry.
            LangDictionary.Add("DispRetryErr", "If you didn't see the 'Retry' button, please close the App and re-open it");

            // Captions only; the version and build values shown next to them come from elsewhere.
            LangDictionary.Add("AppVersion", "App Version");
            LangDictionary.Add("VersionNum", "Version Number");
            LangDictionary.Add("BuildNum", "Build Number");
            LangDictionary.Add("Ph_Debugging", "Debugging");
            LangDictionary.Add("VerboseMode", "Verbose Mode");


            //Server Messages
            //Success Msgs
            LangDictionary.Add("User_Created", "You have successfully signed up. Please check your Inbox/Spam folder for activation email from " + LangDictionary["AppName"] + " after-which you can login to the App");
            // Success messages for server operations; most splice in an entity name, for example
            // "Account update success" by default.
            LangDictionary.Add("Pass_Reset_Success", "A reset link was sent to your email. Please check Inbox/Spam folder");
            LangDictionary.Add("Account_Modified", LangDictionary["Ph_Account"] + " update success");
            // Uses the plural name, giving "Accounts delete success" by default.
            LangDictionary.Add("Account_Deleted", LangDictionary["Ph_Accounts"] + " delete success");
            LangDictionary.Add("Product_Added", LangDictionary["Ph_Product"] + " add success");
            LangDictionary.Add("Product_Modified", LangDictionary["Ph_Product"] + " modify success");
            LangDictionary.Add("Inventory_Added", LangDictionary["Ph_Inventory"] + " add success");
            LangDictionary.Add("Inventory_Modified", LangDictionary["Ph_Inventory"] + " modify success");
            LangDictionary.Add("User_Added_ToInv", "User add success");
            LangDictionary.Add("User_Del_Success", "User delete success");
            LangDictionary.Add("Location_Deleted", LangDictionary["Ph_Location"] + " delete success");
            LangDictionary.Add("Location_Updated", LangDictionary["Ph_Location"] + " update success");



            // The \n splits the message into two lines: first the stock confirmation, then the
            // note that the other inventory owner must approve.
            LangDictionary.Add("Stock_Buffered", LangDictionary["Ph_Stock"] + " buffered successfully. \n Waiting other " + LangDictionary["Ph_Inventory"] + " owner to approve stock change");
            LangDictionary.Add("Stock_Added", LangDictionary["Ph_Stock"] + " added successfully");
            LangDictionary.Add("Stock_Updated", LangDictionary["Ph_Stock"] + " updated successfully");
            LangDictionary.Add("Stock_Deleted", LangDictionary["Ph_Stock"] + " deleted successfully");
            // A denied buffered change is reported with the stock name, "Stock change denied
            // successfully" by default.
            LangDictionary.Add("Buffer_Deleted", LangDictionary["Ph_Stock"] + " change denied successfully");
            LangDictionary.Add("Tr_List_Exported", "Transactions list sent to your email");
            LangDictionary.Add("Message_Sent", "Message sent successfully");

            //Failure Msgs
            LangDictionary.Add("Email_Not_Exist", "There is no user account with the email you specified");
            // Failure messages for server responses follow; several embed entity names in the same
            // way as the success messages.
            LangDictionary.Add("Password_Mismatch", "Invalid Password!");
            LangDictionary.Add("No_Accounts_ForUser", "Please add " + LangDictionary["Ph_Accounts"]);
            LangDictionary.Add("No_Products_ForAccount", "Please add " + LangDictionary["Ph_Products"]);
            LangDictionary.Add("No_Inventories_ForAccount", "Please add " + LangDictionary["Ph_Inventories"]);
            // The \n puts the activation instructions on a line of their own.
            LangDictionary.Add("Email_Not_Activated", "You need to activate your email! \n Please check your mailbox/spam folder for email confirmation or re-send confirmation email from next step");
            // The \n starts the instruction on its own line, and the product name appears twice,
            // for example "This Product have stock! Please delete Product stock first".
            LangDictionary.Add("Product_Delete_HaveStock", "This " + LangDictionary["Ph_Product"] + " have stock! \nPlease delete " + LangDictionary["Ph_Product"] + " stock first");
            LangDictionary.Add("No_Transaction_Found", "No transactions found on server!");
            LangDictionary.Add("No_Locations_ForAccount", "Please add " + LangDictionary["Ph_Locations"]);
            LangDictionary.Add("No_Transactions_ForAccount", "No transactions found for this " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("SendMail_Fail", "Failed to send verification email!. Please try again later or contact admin");
            LangDictionary.Add("Email_Exist", "Email Exist!. Please enter different Email.");
            LangDictionary.Add("Empty_Required_Data", "Some important data missing !!");
            LangDictionary.Add("Invalid_Request", "Invalid request to Server");
            LangDictionary.Add("Pass_Reset_Fail", "Failed to reset password!\nPlease try again later");
            LangDictionary.Add("Account_Delete_Failed", "Failed to delete " + LangDictionary["Ph_Account"]);
            LangDictionary.Add("Inventory_Add_Failed", "Failed to add " + LangDictionary["Ph_Inventory"]);
            LangDictionary.Add("Inventory_Has_Stock", LangDictionary["Ph_Inventory"] + " has stock, please refresh your data");
            LangDictionary.Add("User_NotFound_InInv", "Shared user was not found on this " + LangDictionary["Ph_Inventory"] + ", please refresh your data");
            LangDictionary.Add("Inventory_not_found", "Target " + LangDictionary["Ph_Inventory"] + " not found!, please refresh inventories list");
            LangDictionary.Add("Product_not_found", LangDictionary["Ph_Product"] + " not found!, please refresh " + LangDictionary["Ph_Products"] + " list");
            LangDictionary.Add("Source_inventory_not_found", "Source " + LangDictionary["Ph_Inventory"] + " not found!, please refresh inventories list");
            LangDictionary.Add("FromInv_To_Deduct_NegativeVal", "Negative value stock not allowed");
            // This entry and FromInv_OutOf_Stock below hold identical text under different keys.
            LangDictionary.Add("FromInv_OutOf_Stock_NegativeVal", "Source " + LangDictionary["Ph_Inventory"] + " out of stock!");
            LangDictionary.Add("FromInv_OutOf_Stock", "Source " + LangDictionary["Ph_Inventory"] + " out of stock!");
            LangDictionary.Add("TRBuffer_Not_Exist", LangDictionary["Ph_Stock"] + " buffer doesn't exist, please refresh " + LangDictionary["Ph_Account"] + " data");
            LangDictionary.Add("SendMail_Error", "Failed to send email!");
            LangDictionary.Add("Message_Send_Fail", "Sending message failed, \nPlease contact admin on support@items-app.example");

            //Unkown failures
            LangDictionary.Add("ErrorDB", "An error occurred in the data base, please contact admin");
            // General failure texts that are not tied to any particular entity.
            LangDictionary.Add("ErrorDB_Duplicate", "A duplicate item was found with the exact same info, please refresh your data.");
            LangDictionary.Add("UnKnownError", "Something went wrong on the cloud, please try again later or contact admin");

            // Shown after the verification email is sent again; the wording is fixed.
            LangDictionary.Add("ConfirmationSent", "A confirmation email was re-sent to you mailbox, please check mailbox/spam folder");



            //Tooltips, Quick messages
            LangDictionary.Add("mInventory.LoginRegPage",
                b + " This App will be part of your life if you know how to use it well.\n" +
                b + " Every thing is synced on the cloud through the account you are about to create" +
                " except for any item photoes where local storage is used instead. \n" +
                b + " To make the best of this App, interact with me by sending your thoughts, bugs and suggestions" +
                " from settings page(after logging in).");
            // Help texts use keys of the form mInventory.<Name>. The whole dotted string is the
            // key, so ReturnPhrase must receive it in full. Each point begins with b and ends with
            // \n, so the points appear on separate lines.
            LangDictionary.Add("mInventory.RegisterPage",
                b + " Remember to use real email" +
                " because your account email will need verification before you could log in.\n" +
                b + " Check the spam folder in your mailbox if you didnt find the validation email.");
             // The \n\n pairs leave a blank line between the points of this text.
             LangDictionary.Add("mInventory.LoginPage", 
                b + " If you forgot your password, type in your account email then tap 'Reset Pass' then" +
                " follow from your mailbox. \n\n" +
                b + " If you didn't recieve the validation email, just type in your email and password and the system will give you an" +
                " option to re-send validation email.\n\n" +
                b + " Don't forget to check 'spam folder' for the reset email.");
            // With the built-in name this reads "❖ Use the edit mode switch to toggle between
            // editing an/a 'Account' details and browsing it's content."
            LangDictionary.Add("mInventory.AccountsPage",
                b + " Use the edit mode switch to toggle between editing an/a '" + LangDictionary["Ph_Account"] +"' details and browsing it's content.");
            // Uses the singular name in the deletion warning and the plural name in the sharing
            // point, so a custom plural appears inside sentences here.
            LangDictionary.Add("mInventory.AddAccountPage",
                b + " Never delete an/a '" + LangDictionary["Ph_Account"] +
                "' unless you are sure you no longer need the data within, it will then be UNRECOVERABLE.\n " +
                b + " If you add a user to this " + LangDictionary["Ph_Accounts"] +
                ", this user will have full control over the " + LangDictionary["Ph_Accounts"] +
                " data except deleting or modifying " + LangDictionary["Ph_Accounts"] + " name/details.");
            // Composed from both the singular and the plural account names; all three slots are
            // fixed when Init runs.
            LangDictionary.Add("mInventory.MainHome",
                b + " Tip: To refresh " + LangDictionary["Ph_Account"] + " data at once, navigate back to the " +
                LangDictionary["Ph_Accounts"] + " list then navigate back in, this will force the app to get all " +
                LangDictionary["Ph_Account"] + " data from the server.");

            // Combines the product and stock names, for example "Tap 'Refresh' if you changed any
            // Product Stock" by default.
            LangDictionary.Add("mInventory.ProductsPage",
                     b + " Toggle list view between basic list and photo view by using the 'View' button in the bottom controls.\n " +
                     b + " Tap 'Refresh' if you changed any " + LangDictionary["Ph_Product"] + " " + LangDictionary["Ph_Stock"] +
                     " to get the list updated.");
            // The three points are joined with \n, so each one starts on a new line after the b
            // prefix.
            LangDictionary.Add("mInventory.AddProductPage",
                     b + " To add a " + LangDictionary["Ph_Product"] + " photo, first add the " + LangDictionary["Ph_Product"] + " then navigate back to" +
                     " this page to add the photo.\n " +
                     b + " Photoes are 'SAVED ON LOCAL DEVICE' they are not saved on the cloud such as all the" +
                     " rest of your data. If you un-install the app or switched device, photoes will be gone.\n" +
                     b + " When adding/modifying/cropping a photo, no need to tap the 'update' button.");

            // The longest help text; it tells the user that the entered number replaces the total
            // stock and that 0 removes the entry. This class only stores that wording and does not
            // carry out those rules.
            LangDictionary.Add("mInventory.AddStockItemPage",
                     b + " Choose 'Source " + LangDictionary["Ph_Inventory"] + "' only if you want to move a/an " +
                     LangDictionary["Ph_Product"] + " " + LangDictionary["Ph_Stock"] + " from other " +
                     LangDictionary["Ph_Inventories"] + ". \n" +
                     b + " The number you add here is the TOTAL " + LangDictionary["Ph_Stock"] + " so you have to make the sum yourself" +
                     " if you are updating a/an " + LangDictionary["Ph_Product"] + " " + LangDictionary["Ph_Stock"] + ". \n" +
                     b + " If you want to delete a/an " + LangDictionary["Ph_Product"] + " " + LangDictionary["Ph_Stock"] + " for this " + LangDictionary["Ph_Inventory"] + ", just" +
                     " put '0' in the " + LangDictionary["Ph_Stock"] + " and tap update.\n " +
                     b + " Notes added here will appear only in the " + LangDictionary["Ph_Transaction"] + " record, they will not be persistent with the " +
                     LangDictionary["Ph_Product"] + " " + LangDictionary["Ph_Stock"] + ".");

            // The last point appends Keys.MaxLength_DefaultName, read once while phrases are
            // built; concatenation turns it into its string form.
            LangDictionary.Add("mInventory.CustomizeNames",
                     b + " Here you could change the default names of popular app components. \n " +
                     b + " Custom names are saved locally not on the cloud. \n " +
                     b + " Any changes you make are saved whenever you navigate away from this page. \n " +
                     b + " Try to use short abbreviated names to keep your App UI clean. \n " +
                     b + " Maximum characters per name are: " + Keys.MaxLength_DefaultName
                );

        } //ENDMETHOD

        /// <summary>
        /// Looks up a phrase and fills its numbered placeholders. Arguments map by position:
        /// args[0] replaces every [Var1], args[1] every [Var2], and so on. Placeholders without an
        /// argument stay in the text, and extra arguments are ignored. Example:
        /// ReturnPhrase("GenericError", "42") turns "Error [[Var1]]: Please contact admin." into
        /// "Error [42]: Please contact admin.", because the outer brackets are literal.
        /// </summary>
        public string ReturnPhrase(string _key, params string[] args)
        {
            // An unknown key does not throw; the key itself is returned, so a missing entry shows
            // on screen as its key text.
            if (LangDictionary.ContainsKey(_key)) {
                string data = LangDictionary[_key];

                // With no arguments the stored phrase comes back unchanged, placeholders included.
                if (args.Length > 0) { 
                    // The loop counts from 1 to match the 1-based [VarN] names while indexing args
                    // from 0. Each id ends with a closing bracket, so [Var1] cannot match inside
                    // [Var10].
                    for (var i = 1; i <= args.Length; i++) 
                    { 
                        string id = string.Format("[Var{0}]", i);
                        // String.Replace is ordinal and replaces every occurrence, so a
                        // placeholder used twice gets the same argument both times; a null
                        // argument removes the placeholder.
                        data = data.Replace(id, args[i-1]); 
                    }
                }
                return data;
            } else {
                // Returning the key rather than null means callers never need a null check on the
                // result.
                return _key;
            }
        }


    } //ENDCLASS

} //ENDNAMESPACE
