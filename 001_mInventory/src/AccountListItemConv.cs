/*
 * Converts a bound bool into another bool, reading an account id from the Label passed as the
 * converter parameter. The result is false only when the flag is true, the label text parses as an
 * integer and the app's rules refuse editing that account.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    public class AccountListItemConv : IValueConverter
    {
        private App MyApp = Application.Current as App;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result;
            bool res = (bool)value;
            if (res)
            {
                int accId;
                // For example, text "7" with CouldEditAccount(7) false gives false, while text
                // that doesn't parse gives true.
                if (Int32.TryParse((parameter as Label).Text, out accId))
                {
                    result = MyApp.Rules.CouldEditAccount(accId) ? true : false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
