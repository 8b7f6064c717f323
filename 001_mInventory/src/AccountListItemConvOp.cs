/*
 * Computes an opacity for an account row: 0.5 when the bound bool is true, the parameter Label's
 * text parses as an account id and the rules refuse editing it; otherwise 1.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    public class AccountListItemConvOp : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double opacity;
            int accId;
            if (Int32.TryParse((parameter as Label).Text, out accId))
            {
                opacity = _rules.CouldEditAccount(accId) ? 1 : 0.5;
            }
            else
            {
                opacity = 1;
            }

            // A false flag overrides the rules result, so the id lookup above is discarded in that
            // case.
            if(!(bool)value)
            {
                opacity = 1;
            }

            return opacity;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Its own RulesManager, created when the converter is constructed.
        /// </summary>
        private RulesManager _rules = new RulesManager();
    }
}
