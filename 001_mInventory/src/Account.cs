/*
 * Holds one account read from server JSON. Assigning ac_id subscribes FinishedClassLoad to the
 * app's JsonObjDeserialized event, and that handler fills the display fields and then unsubscribes
 * itself.
 */
using System;
using Newtonsoft.Json;

namespace mInventory
{
	public class Account
	{
		private int _ac_id;
		public int ac_id
		{
			get
			{
				return _ac_id;
			}
			set
			{
				// Json.NET calls this setter when the JSON carries ac_id, so each such account
				// registers itself for the event.
				_ac_id = value;
				MyApp.JsonObjDeserialized += FinishedClassLoad;
			}
		}
		public string ac_name { get; set; }
		public string ac_details { get; set; }
		public DateTime ac_creation_date { get; set; }
		public int ac_creator_id { get; set; }
		public int level_id { get; set; }
		public string user_status { get; set; }
		public string ac_creator_name { get; set; }

		public int ac_total_inv { get; set; }
		public int ac_total_pr { get; set; }

		public User[] ac_users { get; set; }

        public string Invs_And_Prs { get; set; }

        public string Icon { get; set; }

		
		public bool CouldEditMyDetails;
		
		public App MyApp = Xamarin.Forms.Application.Current as App;

        public Account()
        {
        }

		public void FinishedClassLoad(object sender, EventArgs e)
		{
			CouldEditMyDetails = MyApp.Rules.CouldEditAccount(level_id);

            // Example: ac_total_inv 3 and ac_total_pr 12 give "3/12".
            Invs_And_Prs = string.Format("{0}/{1}", ac_total_inv, ac_total_pr);

            // Any level below MODERATOR gets the plain warehouse icon, and MODERATOR and VIEWSALL
            // each get their own icon. Every other level gets the last icon.
            if (level_id < (int)accountLevels.MODERATOR)
                Icon = "warehouse.png";
            else if (level_id == (int)accountLevels.MODERATOR)
                Icon = "warehouse_shared_full.png";
            else if (level_id == (int)accountLevels.VIEWSALL)
                Icon = "warehouse_shared.png";
            else
                Icon = "warehouse_shared_spec.png";

            MyApp.JsonObjDeserialized -= FinishedClassLoad;
		}

	}
}
