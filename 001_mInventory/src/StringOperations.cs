using System.Collections.Generic;

namespace mInventory
{
    /// <summary>
    /// Text checks that answer with one message: null when the text passed, else the error text.
    /// </summary>
    public static class StringOperations
    {
        public static string BasicValidation(string txt, string type = "default")
        {
            List<string> messages = new BaseEntryValidation().BasicValidation(txt, type);
            return messages.Count == 0 ? null : string.Join("\n", messages);
        }
    }
}
