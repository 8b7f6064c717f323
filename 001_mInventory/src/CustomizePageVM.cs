/*
 * Builds the customize menu as a list of GenericListItem entries, each carrying the action to run
 * when tapped. ItemClickedCommand passes the tapped entry to PlaylistItemSelected, which runs the
 * entry's ClickAction and clears SelectedItem. The entries open the custom-names page, the about
 * page and, when an account is selected at construction time, the Dropbox backup/restore page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using static Xamarin.Forms.Device;


// ========================================================================
// 
// Customize internal ****PAGE
// ------------------------------------------------------------------------
// ========================================================================
namespace mInventory
{
    using System.Threading.Tasks;

    public class CustomizePageVM : BaseVM
    {

        #region Binded props

        private GenericListItem _slectedItem;
        public string Ph_CustomizeApp { get; set; }

        public ObservableCollection<GenericListItem> ItemsList
        {
            get { return _itemslist; }
            set { SetValue(ref _itemslist, value); }
        }

        public GenericListItem SelectedItem
        {
            get { return _slectedItem; }
            set { SetValue(ref _slectedItem, value); }
        }

        #endregion

        #region Page commands

        public ICommand ItemClickedCommand
        {
            get
            {
                // A new Command is returned on each read. The parameter is cast with "as", so
                // anything that is not a GenericListItem arrives as null and is ignored.
                return new Command<object>((item) =>
                {
                    PlaylistItemSelected(item as GenericListItem);
                });
            }
        }

        public ICommand BackupPhotoesCommand
        {
            get
            {
                return new Command(async () => { await BackupPhotos(); });
            }
        }
        #endregion

        private ObservableCollection<GenericListItem> _itemslist = new ObservableCollection<GenericListItem>();


        public CustomizePageVM()
        {
            Ph_CustomizeApp = MyApp.GetPhraze("PageTitleCustomize");

            var _items = new List<GenericListItem>();

            _items.Add(new GenericListItem()
            {
                Name = MyApp.GetPhraze("Item_CustNamesName"),
                Details = MyApp.GetPhraze("Item_CustNamesDetails"),
                ClickAction = OnSetDefaultNames
            });


            _items.Add(new GenericListItem()
            {
                Name = MyApp.GetPhraze("Item_AboutApp"),
                Details = MyApp.GetPhraze("Item_CustAboutDetails"),
                ClickAction = OnCheckAboutApp
            });


            // Checked only once, in the constructor. Selecting an account later does not add the
            // backup/restore entry to an existing view model.
            if (MyApp.SelectedAccount != null)
            {
                _items.Add(new GenericListItem()
                {
                    Name = "Backup/Restore",
                    Details = "Backup/Restore some data on DropBox",
                    ClickAction = OnBackupRestoreNav
                });
            }


            // Assigned through the property so that SetValue notifies the bound list.
            ItemsList = new ObservableCollection<GenericListItem>(_items);
        }




        public async void OnSetDefaultNames()
        {
            await NavHelper.PushAsync(new CustomizeNames());
        }


        public async void OnCheckAboutApp()
        {
            await NavHelper.PushAsync(new AboutAppPage());
        }



        public void OnBackupRestoreNav()
        {
            NavHelper.PushAsync(new DropBoxPage());
        }


        /// <summary>
        /// Runs the tapped entry's action, for example OnSetDefaultNames for the first entry, which
        /// pushes the custom-names page.
        /// </summary>
        public void PlaylistItemSelected(GenericListItem _item)
        {

            // Null arrives when the command parameter was not a GenericListItem, or when the
            // selection is being cleared.
            if (_item == null)
                return;


            if (_item.ClickAction != null)
                _item.ClickAction();

            // Resets the selection after the action, so the row does not stay selected and can be
            // tapped again.
            SelectedItem = null;

        }




        public async Task BackupPhotos()
        {

            var images = await MyApp.GetAllImages(null);


            foreach (var image in images)
            {
            }

        }





    }




}
