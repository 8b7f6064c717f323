using System;

namespace mInventory.Models
{
    /// <summary> Base of the records kept in step between the device and the server </summary>
    public class SyncEntry
    {
    }

    public static class Utils
    {
        /// <summary> Trims the text and leaves one space where several stood </summary>
        public static string RemoveExtraSpaces(string text)
        {
            return System.Text.RegularExpressions.Regex.Replace(text ?? "", @"\s+", " ").Trim();
        }
    }
}
