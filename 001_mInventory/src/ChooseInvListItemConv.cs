/*
 * Returns false for the list row whose Inventory id equals the id in the parameter Label's text.
 * It returns true for every other row, and also for a non-Inventory value or label text that
 * doesn't parse.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
	public class ChooseInvListItemConv : IValueConverter
	{
		private RulesManager _rules = new RulesManager();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool result = true;
			Inventory model = value as Inventory;

			if (model != null)
			{
				Label label = parameter as Label;
				int invId = model.inv_id;
				int selectedInvId;

				// For example, inv_id 3 with label "3" gives false, and label "4" gives true.
				if (Int32.TryParse(label.Text, out selectedInvId))
				{
					result = invId != selectedInvId;
				}
			}

			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
