/*
 * Static page hooks for appearing and disappearing, each taking the ContentPage concerned.
 */
using Xamarin.Forms;

namespace mInventory
{
    public class PageAppearDisappear
    {
        public static void OnAppearing(ContentPage page)
        {
        }


        public static void OnDisAppearing(ContentPage page)
        {
        }
    }
}
