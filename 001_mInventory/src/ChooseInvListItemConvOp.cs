/*
 * Gives the row whose Inventory id matches the id in the parameter Label's text an opacity of 0.5,
 * and every other row 1.0. This mirrors ChooseInvListItemConv's false/true result for the same
 * inputs.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    public class ChooseInvListItemConvOp : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The opacity stays 1.0 when the value is not an Inventory or the label text doesn't
            // parse.
            double opacity = 1.0;

            Inventory model = value as Inventory;
            if(model != null)
            {
                Label label = parameter as Label;
                int invId = model.inv_id;
                int selectedInvId;
                if (Int32.TryParse(label.Text, out selectedInvId))
                {
                    opacity = invId == selectedInvId ? 0.5 : 1.0;
                }
            }

            return opacity;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
