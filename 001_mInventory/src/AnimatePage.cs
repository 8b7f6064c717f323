/*
 * Plays an entrance animation on a page's content. It hides the content and shifts it up 50 units,
 * then slides it back to zero offset while fading it in, and finally calls an optional callback.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace mInventory
{   
    public class AnimatePage
    {
        private ContentPage ParentPage;
        
        public AnimatePage(ContentPage obj) 
        {
            ParentPage = obj;    
        }


        public async void Fade ( Action callback = null) 
        {    
            ParentPage.Content.Opacity = 0;
            ParentPage.Content.TranslationY = ParentPage.Content.TranslationY-50;
            // Task.WhenAny resumes when either animation ends, normally the 800 ms slide, so the
            // callback may run while the 1200 ms fade is still going.
            await Task.WhenAny (ParentPage.Content.TranslateTo (0, 0, 800, Easing.CubicOut),
            ParentPage.Content.FadeTo (1, 1200, Easing.CubicOut));

            // For last animation
            if (callback != null) 
            {
                callback ();
            }

        }
   }
}
