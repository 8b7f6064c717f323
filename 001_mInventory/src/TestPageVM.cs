/*
 * Exercises the busy overlay: popcommand sets IsBusyCritical, writes a counter from 0 to 9 into
 * PopMessage with a delayShort pause between steps, then clears the flag and returns true.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace mInventory
{
    public class TestPageVM : BaseVM
    {
        public ICommand popcommand => new Command(async () => await DisplayPop());

        public TestPageVM()
        {            
        }

        Task DisplayPop()
        {
            return DisplayResetPop();
        }

        private async Task<bool> DisplayResetPop()
        {
            IsBusyCritical = true;

            for (int i = 0; i < 10; i++)
            {
                PopMessage = $"Status Of Operation\n" + i;
                await Task.Delay(delayShort);
            }
            IsBusyCritical = false;
            return true;
        }
    }
}
