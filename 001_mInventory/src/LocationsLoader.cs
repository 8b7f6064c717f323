/*
 * Fills ItemsList with the selected account's locations and raises ParsedResultHandler once the
 * list is ready. LoadItems(false) copies the cached MyApp.Locations when it is set and falls back
 * to the server when it is null; LoadItems(true) goes straight to the server. Before
 * ResponseCallBack_Success caches a server reply, ArrangeList marks every location that has
 * children. The cache and ItemsList therefore share those flagged Location objects. On a cached
 * load the event fires inside LoadItems, so handlers must be attached first.
 */
using Newtonsoft.Json;
using mInventory.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace mInventory
{
    public class LocationsLoader
    {
        private App MyApp = Application.Current as App;

        public ObservableCollection<Location> ItemsList;
        public event EventHandler ParsedResultHandler;

        public LocationsLoader()
        {

        }

        public void LoadItems(Boolean fromServer)
        {
            if (fromServer)
            {
                LoadItemsServer();
            }
            else
            {
                if (MyApp.Locations != null)
                {
                    ItemsList = new ObservableCollection<Location>(MyApp.Locations);
                    if (ParsedResultHandler != null)
                    {
                        ParsedResultHandler(this, EventArgs.Empty);
                    }
                }
                else
                {
                    LoadItemsServer();
                }
            }
        }

        private void LoadItemsServer()
        {
            // Only the account id is sent. MyApp.SelectedAccount must not be null.
            BaseSentLocationObject SentItem = new BaseSentLocationObject
            {
                AccountID = MyApp.SelectedAccount.ac_id,
                Action = Keys.ServerGetLocationsActionKey
            };

            MyApp.Server.SendServerRequest(TimoutCallBack, ResponseCallBack_Success, ResponseCallBack_Fail, SentItem, true, "Return_Location", false);
        }
        public void TimoutCallBack()
        {
        }

        public void ResponseCallBack_Success(String msg, Object e)
        {
            // A reply of any other type is dropped, and the event is not raised.
            var data = e as BaseReturnLocation;
            if (data == null)
            {
                return;
            }

            // An account with no locations clears the cache and empties ItemsList; the handler
            // still fires.
            if (data.message == "No_Locations_ForAccount")
            {
                MyApp.Locations = null;
                ItemsList = new ObservableCollection<Location>();
            }
            else
            {
                // The flagged array goes into both ItemsList and the cache, so a cached load later
                // shows the same folder icons.
                Location[] locs = ArrangeList(data.data);
                ItemsList = new ObservableCollection<Location>(locs);
                MyApp.Locations = locs;
            }

            if (ParsedResultHandler != null)
            {
                ParsedResultHandler(this, EventArgs.Empty);
            }
        }

        public void ResponseCallBack_Fail(String msg)
        {
        }

        //Add Icon dynamics to the list
        private Location[] ArrangeList(Location[] locations)
        {
            if (locations.Length == 0)
            {
                return locations;
            }    

            // For each location, the whole array is searched for a child whose loc_parent_id
            // equals its id, so n locations cost up to n*n comparisons. For example, with A (id 1)
            // and B (loc_parent_id 1), A gets hasSubLocations set and the folder-with-contents
            // icon. B has no children, so its values are left as they were.
            foreach (Location loc in locations)
            {
                //Check for children items
                Location res = Array.Find(locations, l => l.loc_parent_id == loc.id);
                if (res != null)
                {
                    loc.hasSubLocations = true;
                    loc.Icon = "foldercont.svg";
                }
            }

            return locations;
        }
    }
}
