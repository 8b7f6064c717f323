/*
 * Holds plain settings values, the callback signatures that pages use to report button presses,
 * row taps, list refreshes, popup picks and child-page results, and the two HTTP body encodings.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace mInventory.Models
{
    public class SettingsHelper
    {
        public int UserTheme { get; set; }
        public int BrandColor { get; set; }
        public string LastBackupName { get; set; }
        public DateTime LastBackupDt { get; set; }
        public string LastSyncTime { get; set; }
        /// <summary>
        /// Kept as a string, not as the BarcodeTemplate enum, so conversion is left to whoever
        /// reads or writes it.
        /// </summary>
        public string BarcodeTemplate { get; set; }
    }

    public delegate void ButtonPressedCallback(string buttonName, object pageObj);
    public delegate void RowPressedCallback(string viewName, object pageObj);
    public delegate void ListViewRefreshCallback(int selRowId, int listLoadingType);
    public delegate void PopupListResultCallback(int selRowId, object pageObj);
    public delegate void ChildPageResultCallback(string pageIndex, object pageObj);

    public enum HttpContentType
    {
        Json = 0 ,
        FormUrlEncoded = 1
    }
}
