/*
 * Declares an empty class with only a parameterless constructor and no members.
 */
using Xamarin.Forms;

namespace mInventory
{
    public class AddItemsOperations
    {
        public AddItemsOperations()
        {
        }
    }
}
