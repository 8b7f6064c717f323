using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory.Behaviors
{
    /// <summary>
    /// Location row icon (an SVG file name for TintedCachedImage.SvgSource): a folder for a
    /// location that holds sub-locations, else the plain location pin.
    /// </summary>
    public class LocationListIconConv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool hasSubLocations && hasSubLocations ? "foldercont.svg" : "loc.svg";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
