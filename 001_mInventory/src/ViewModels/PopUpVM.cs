/*
 * View model for a popup: exposes a bindable status message, keeps the view model that opened it,
 * and raises an event when the popup closes.
 */
using System;

namespace mInventory.ViewModels
{
	public class PopUpVM : BaseVM
	{
        public event EventHandler PopUpDisappearHandler;

        public BaseVM SourceVM;

        private string _StatusMessage;
        public string StatusMessage
        {
            get => _StatusMessage;
            set => SetValue(ref _StatusMessage, value);
        }

        public PopUpVM()
		{
			
		}

        public void SetSource(BaseVM _source)
        {
            this.SourceVM = _source;
        }

        public void OnDisappearing()
        {
            // The null-conditional call means closing with no subscribers does nothing.
            this.PopUpDisappearHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
