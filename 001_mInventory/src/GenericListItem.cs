/*
 * List row data: a name, details and an action run on click.
 */
using System;
namespace mInventory
{
	public class GenericListItem
	{
		public string Name { get; set; }
		public string Details { get; set; }
		public Action ClickAction;

		public GenericListItem()
		{
		}
	}
}
