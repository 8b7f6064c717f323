/*
 * Maps an offline flag to an opacity or an enabled state, chosen by the string parameter. The
 * parameter "opacity" gives 0.5 when offline and 1 when online; any other parameter gives false
 * when offline and true when online.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
	public class AddInvConv : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool isOffline = (bool)value;
			if (isOffline)
			{
				string strIn = (string)parameter;
				if (strIn == "opacity")
				{
					return 0.5;
				}
				else
					return false;
			}
			else
			{
				string strIn = (string)parameter;
				if (strIn == "opacity")
				{
					return 1;
				}
				else
					return true;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
