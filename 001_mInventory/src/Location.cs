/*
 * Location record from server JSON. Once the app signals that deserialization is done, it copies
 * its own fields into BaseModel's shared display properties. Assigning id subscribes the handler.
 */
using System;
namespace mInventory
{
    public class Location : BaseModel
    {
        private int _id;
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                // Json.NET calls this setter when the JSON carries id, which registers this
                // location for the event.
                MyApp.JsonObjDeserialized += FinishedClassLoad;
            }
        }
        public string loc_name { get; set; }
        public string loc_details { get; set; }
        public int loc_ac_id { get; set; }

        public int loc_parent_id { get; set; }

       
        public System.DateTime loc_creation_date { get; set; }
        public int TotalProducts { get; set; }

        public bool hasSubLocations { get; set; }
        public bool isNewItem;
        public Action successCallback;



        public string[] SearchableProperties = { "loc_name", "loc_details" };

        public Location()
        {
        }

        protected override void FinishedClassLoad(object sender, EventArgs e)
        {
            Name = loc_name;
            Details = loc_details;
            Icon = "loc.svg";
            CreationDate = loc_creation_date;
            ContentCount = TotalProducts.ToString();
            // The base handler runs last, after the display fields have been filled in.
            base.FinishedClassLoad(sender, e);
        }
    }
}
