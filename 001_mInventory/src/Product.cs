/*
 * Models a product read from server JSON and maps its pr_ fields onto the shared display
 * properties of BaseModel. Setting pr_id subscribes FinishedClassLoad to
 * MyApp.JsonObjDeserialized, so when that event fires the name, details, creation date and stock
 * count are copied and the icon set before the base handler runs.
 */
using System;
using Flurl.Http;
using Flurl;

namespace mInventory
{
    public class Product : BaseModel
    {
        public string pr_name { get; set; }
        public string pr_details { get; set; }
        private int _pr_id;
        public int pr_id {
            get
            {
                return _pr_id;
            }
            set
            {
                _pr_id = value;
                // Each assignment adds another subscription, so setting pr_id twice makes the
                // handler run twice per event.
                MyApp.JsonObjDeserialized += FinishedClassLoad;
            }
        }
        public DateTime pr_creation_date { get; set; }
        public int pr_account_id { get; set; }
        public int total_stock { get; set; }
        public int pr_location_id { get; set; }
        //Supporting properties
        public string LocationName { get; set; }

        //Local Properties
        public string LocalPhotoPath { get; set; }


        public bool isNewProduct = false;
        public Action successCallback = null;
        public bool isViewOnly = false;

        public string[] SearchableProperties = { "pr_name", "pr_details" };
       
        public Product()
        {
            Name = pr_name;
            Details = pr_details;
        }
        protected override void FinishedClassLoad(object sender, EventArgs e)
        {
            Name = pr_name;
            Details = pr_details;
            Icon = "product.svg";
            CreationDate = pr_creation_date;
            ContentCount = total_stock.ToString();

            //Raise event
            base.FinishedClassLoad(sender, e);
        }
    }
}
