using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Row state in the members list of an account or inventory, from the member's email. The
    /// signed-in user's own row (the owner, who edits the list) cannot be removed: it is disabled,
    /// has no delete icon, is greyed out and gets the crown-coloured icon.
    /// Parameter "opacity" gives 0.5 / 1, "icon" the icon file, "icon_color" the icon Color; no
    /// parameter gives the enabled / delete-icon-visible state.
    /// </summary>
    public class DelegateUsersListItemConv : IValueConverter
    {
        private App MyApp = Application.Current as App;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isOwnRow = string.Equals((value as string)?.Trim(), MyApp?.UserEmail, StringComparison.OrdinalIgnoreCase);

            switch (parameter as string)
            {
                case "opacity":
                    return isOwnRow ? 0.5 : 1.0;
                case "icon":
                    return "user_checked.png";
                case "icon_color":
                    string colorKey = isOwnRow ? "CrownColor" : "BrandColor";
                    return MyApp != null && MyApp.Resources.TryGetValue(colorKey, out object color) ? color : Color.Default;
                default:
                    return !isOwnRow;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
