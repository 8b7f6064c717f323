using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using mInventory.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Base of every view model: property-change notification, the search and sort actions of the
    /// page toolbar, and the busy states.
    /// </summary>
    public class BaseVM : INotifyPropertyChanged
    {
        public App MyApp = Application.Current as App;

        /// <summary> Rules of the signed-in user, handed to the loaders </summary>
        public RulesManager rm;

        /// <summary> Pauses (ms) that keep a status message readable </summary>
        public int delayShort = 500;
        public int delayMedium = 1000;
        public int delayLong = 2000;
        public int delayExtraLong = 3000;

        /// <summary> Set by the view model to open its search, run by the toolbar Search item </summary>
        public Action SearchAction;
        /// <summary> Set by the view model to redraw its list after the sort option changed </summary>
        public Action RefreshListAction;

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseVM()
        {
            rm = MyApp?.Rules;
        }

        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary> The page that shows this view model </summary>
        public Page ParentPage { get; private set; }
        /// <summary> The crop page, when this view model belongs to one </summary>
        public Page CropperView => ParentPage;

        public void SetParent(Page parent)
        {
            ParentPage = parent;
        }

        public void SearchTapped()
        {
            SearchAction?.Invoke();
        }

        public void SortTappedNameAsc() => SetSortOption("NameASC");
        public void SortTappedNameDesc() => SetSortOption("NameDESC");
        public void SortTappedDateAsc() => SetSortOption("DateASC");
        public void SortTappedDateDesc() => SetSortOption("DateDESC");

        /// <summary> Each list keeps its own sort option </summary>
        private void SetSortOption(string option)
        {
            switch (this)
            {
                case ProductsPageVM _:
                    MyApp.AppP.ProductsListSortOption = option;
                    break;
                case InventoryPageVM _:
                    MyApp.AppP.InventoriesListSortOption = option;
                    break;
                case LocationsPageVM _:
                    MyApp.AppP.LocationsListSortOption = option;
                    break;
                case LocationContentPageVM _:
                    MyApp.AppP.CombinedListSortOption = option;
                    break;
                case InventoryStockPageVM _:
                    MyApp.AppP.StockListSortOption = option;
                    break;
            }
            RefreshListAction?.Invoke();
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetValue(ref _isBusy, value);
        }

        private Views.Popup _busyPopup;
        private bool _isBusyCritical;
        /// <summary> While true a popup that the user cannot close shows PopMessage </summary>
        public bool IsBusyCritical
        {
            get => _isBusyCritical;
            set
            {
                if (!SetValue(ref _isBusyCritical, value))
                    return;
                if (value)
                {
                    _busyPopup = new Views.Popup(true);
                    var popVM = (PopUpVM)_busyPopup.BindingContext;
                    popVM.SetSource(this);
                    popVM.StatusMessage = PopMessage;
                    PopupNavigation.Instance.PushAsync(_busyPopup, true);
                }
                else if (_busyPopup != null)
                {
                    _busyPopup = null;
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                        PopupNavigation.Instance.PopAsync(true);
                }
            }
        }

        private string _popMessage;
        public string PopMessage
        {
            get => _popMessage;
            set
            {
                SetValue(ref _popMessage, value);
                if (_busyPopup != null)
                    ((PopUpVM)_busyPopup.BindingContext).StatusMessage = value;
            }
        }
    }
}
