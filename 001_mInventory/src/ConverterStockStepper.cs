using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Links a Stepper's Value (double) and a quantity text such as ProductQuantityTxt: both ways
    /// the value becomes a whole number, as a string when the target is text, else as a double.
    /// Text that is not a number counts as 0.
    /// </summary>
    public class ConverterStockStepper : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToTarget(value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToTarget(value, targetType);
        }

        static object ToTarget(object value, Type targetType)
        {
            double number;
            if (!double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float,
                                 CultureInfo.InvariantCulture, out number))
            {
                number = 0;
            }
            int quantity = (int)Math.Round(number);
            if (targetType == typeof(string)) { return quantity.ToString(CultureInfo.InvariantCulture); }
            if (targetType == typeof(int)) { return quantity; }
            return (double)quantity;
        }
    }
}
