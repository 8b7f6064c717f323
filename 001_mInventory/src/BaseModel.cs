using System;
using mInventory.Interfaces;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Common part of the list models (locations, products) shown together in one list.
    /// </summary>
    public class BaseModel : IListItem
    {
        public App MyApp = Application.Current as App;

        public string Name { get; set; }
        public string Details { get; set; }
        public string Icon { get; set; }
        public DateTime CreationDate { get; set; }
        public string ContentCount { get; set; }

        /// <summary> Runs when a server reply has been deserialized; the models fill the common fields here </summary>
        protected virtual void FinishedClassLoad(object sender, EventArgs e)
        {
        }
    }
}
