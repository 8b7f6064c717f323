using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// True when the request has notes (text that is not empty or only spaces), so the notes icon
    /// shows.
    /// </summary>
    public class IsPresentNotesBehavior : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
