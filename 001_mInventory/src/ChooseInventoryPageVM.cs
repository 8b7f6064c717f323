/*
 * Loads the inventories through InventoriesLoader and reports a tapped inventory through
 * ProcessItemSelected. Init stores a target inventory id and starts the load, and parseResult
 * publishes the loaded list when the loader signals completion. The event is raised with this view
 * model as sender, so subscribers read SelectedItem instead of the tapped item.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class ChooseInventoryPageVM : BaseVM
    {
        public string Ph_ListHeaderTitle { get; set; }
        private InventoriesLoader _inventoriestsLoader = null;

        public int TargetInventory_ID { get; set; }

        public ObservableCollection<Inventory> ItemsList
        {
            get { return _itemslist; }
            set { this.SetValue(ref _itemslist, value); }
        }
        private ObservableCollection<Inventory> _itemslist = new ObservableCollection<Inventory>();

        public ICommand ItemClickedCommand => new Command((item) => { PlaylistItemSelected(item as Inventory); });

        public event EventHandler ProcessItemSelected;

        public Inventory SelectedItem
        {
            get { return _slectedItem; }
            set { this.SetValue(ref _slectedItem, value); }
        }
        private Inventory _slectedItem = null;

        public ChooseInventoryPageVM()
        {
            Ph_ListHeaderTitle = MyApp.GetPhraze("LstTitle_Prs_Stock");
        }
        
        public void Init(int target_inv_id)
        {

            TargetInventory_ID = target_inv_id;

            _inventoriestsLoader = new InventoriesLoader();

            _inventoriestsLoader.ParsedResultHandler += parseResult;
            _inventoriestsLoader.LoadItems(false);
        }


        /// <summary>
        /// A null loader list is ignored, so ItemsList keeps its earlier or initial empty
        /// collection.
        /// </summary>
        public void parseResult(object sender, EventArgs e)
        {
            if (_inventoriestsLoader.ItemsList != null)
            {
                ItemsList = _inventoriestsLoader.ItemsList;
            }
        }

        public void PlaylistItemSelected(object _item)
        {
            if (_item == null)
                return;

            // The tapped item is only checked for null and is not stored. Subscribers see whatever
            // SelectedItem holds at that moment.
            ProcessItemSelected?.Invoke(this, EventArgs.Empty);
        }

    }
}
