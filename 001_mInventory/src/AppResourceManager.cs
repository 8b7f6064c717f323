/*
 * Lowers the App's font size properties to smaller fixed values when AlterResources is called on a
 * screen below the size limit.
 */
using Plugin.Media;
using Xamarin.Forms;

// All resources
namespace mInventory
{
    public class AppResourceManager
    {
        private App MyApp = Xamarin.Forms.Application.Current as App;
        public void AlterResources() 
        {
            // The test multiplies height by scale factor. For example, 640 × 1.5 = 960 is at most
            // 1000, so the fonts shrink, while 640 × 2 = 1280 leaves them unchanged. Nothing here
            // restores the values afterwards.
            if (App.DisplayScreenHeight*App.DisplayScaleFactor <=1000)
            {
                // Change some values for low resolutions
                MyApp.FontSize_10 = 7;
                MyApp.FontSize_11 = 7;
                MyApp.FontSize_12 = 8;               
                MyApp.FontSize_13 = 9;
                MyApp.FontSize_14 = 10;
                MyApp.FontSize_16 = 12;
                MyApp.FontSize_18 = 14;
                MyApp.FontSize_19 = 15;
                MyApp.FontSize_20 = 16;
                MyApp.FontSize_22 = 18;
                MyApp.FontSize_24 = 20;

            }
        }
    }

}
