using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// True gives full opacity (1); false gives the parameter's opacity (e.g. "0.5"), or 0.5 when
    /// the parameter is missing or not a number.
    /// </summary>
    public class GenericBoolToOpacity : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b && b) { return 1.0; }
            double opacity;
            return double.TryParse(parameter?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out opacity) ? opacity : 0.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
