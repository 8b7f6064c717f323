/*
 * Holds one inventory read from server JSON. Once the app signals that deserialization has
 * finished, it derives visibility flags, product and stock totals, and an icon with its color.
 * Assigning inv_id subscribes FinishedClassLoad to that event, and the handler unsubscribes itself
 * after one run.
 */
using System;
using Xamarin.Forms;
namespace mInventory
{
	public class Inventory
	{
		public bool isNewInventory;
        private int _inv_id;
        public int inv_id
        {
            get
            {
                return _inv_id;
            }
            set
            {
                // Json.NET runs this setter when the JSON carries inv_id, so each such inventory
                // waits for the end-of-deserialization event.
                _inv_id = value;
                MyApp.JsonObjDeserialized += FinishedClassLoad;
            }
        }
        public string inv_name { get; set; }
		public string inv_details { get; set; }
		public DateTime inv_creation_date { get; set; }
		public int? lvl_id { get; set; }
		public bool has_stock_buffer { get; set; }
		public Stock[] inv_stock { get; set; }
		public User[] inv_users { get; set; }
		public StockBuffer[] inv_buffered_stock { get; set; }
		public bool IsViewable { get; set; }
		public bool IsViewableStBuffBt { get; set; }
		public int InventoryProductsNum { get; private set; }
		public int InventoryStockNum { get; private set; }
        public string Products_And_Stock { get; set; }

        public string Icon { get; set; }
        public Color IconColor { get; set; }

		App MyApp = Xamarin.Forms.Application.Current as App;
        public Inventory()
        {
        }

		public void FinishedClassLoad(object sender, EventArgs e)
		{
			// A missing level becomes 0, so lvl_id.Value below cannot throw.
			lvl_id = lvl_id.HasValue ? lvl_id : 0;

			IsViewable = MyApp.Rules.InvCouldViewMe(lvl_id.Value);
			// IsViewableStBuffBt stays false unless the inventory has a stock buffer, and it then
			// selects the approve icons and the crown color below.
			if (has_stock_buffer)
				IsViewableStBuffBt = MyApp.Rules.CouldResolveInvBuffer(this);

			MyApp.JsonObjDeserialized -= FinishedClassLoad;

			if (inv_stock != null)
			{
				int totalQuantity = 0;
				// Example: stock rows with quantities 2, 0 and 5 give InventoryProductsNum 3 and
				// InventoryStockNum 7, shown as "3/7".
				foreach (Stock stock in inv_stock)
				{
					totalQuantity += stock.ProductQuantity;
				}

				InventoryStockNum = totalQuantity;
				InventoryProductsNum = inv_stock.Length;

			}
			else
			{
				InventoryStockNum = 0;
				InventoryProductsNum = 0;
			}

            Products_And_Stock = string.Format("{0}/{1}", InventoryProductsNum, InventoryStockNum);


            Icon = IsViewableStBuffBt ? "inventory_approve.png" : "inventory.png"; ;
            IconColor = IsViewableStBuffBt ? (Color)MyApp.Resources["CrownColor"] : (Color)MyApp.Resources["BrandColor"];

            // More than one user marks the inventory as shared, replacing the icon chosen just
            // above. The color still follows the buffer rule.
            if (inv_users != null  && inv_users.Length > 1)
            {
                Icon = IsViewableStBuffBt ? "inventory_shared_approve.png" : "inventory_shared.png";
                IconColor = IsViewableStBuffBt ? (Color)MyApp.Resources["CrownColor"] : (Color)MyApp.Resources["BrandColor"];

            }
                
		}
	}
}
