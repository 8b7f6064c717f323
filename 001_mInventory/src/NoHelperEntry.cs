/*
 * An Entry subtype that adds nothing beyond a parameterless constructor.
 */
using Xamarin.Forms;

namespace mInventory
{
    public class NoHelperEntry : Entry
    {
        public NoHelperEntry() : base()
        {
        }
    }
}
