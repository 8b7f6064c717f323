/*
 * Checks a text entry and returns localized messages from App.GetPhraze, or an empty list when it
 * passes. The input is trimmed first. An empty result stops with a single message; otherwise
 * length and, for PersonName, a letters-and-spaces pattern are checked.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace mInventory
{
    public class BaseEntryValidation
    {
        public List<string> BasicValidation(string txt, string type = "default")
        {
            App MyApp = Application.Current as App;
            List<string> MyMessages = new List<string>();
            string inputTxt = txt?.Trim();

            //  Check is empty
            if(string.IsNullOrEmpty(inputTxt))
            {
                MyMessages.Add(MyApp.GetPhraze("FldIsEmpty"));
                return MyMessages;
            }

            // Check length
            if(inputTxt.Length < 3)
            {
                // The checks continue, so "a1" as PersonName gets both this message and the name
                // message.
                MyMessages.Add(MyApp.GetPhraze("FldIsShort"));
            }

            // Special conditions of the main field
            switch (type)
            {
                case "PersonName":
                    // "Anna Lee" matches, while "O'Neil" fails on the apostrophe.
                    Regex regex = new Regex(@"^[a-zA-Z ]*$");
                    if (!regex.IsMatch(inputTxt))
                        MyMessages.Add(MyApp.GetPhraze("FldPersonNameValid"));
                    break;
            }

            return MyMessages;
        }
    }
}
