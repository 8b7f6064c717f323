/*
 * Picks every row's template from the app-wide photo view setting: PhotoTemplate when it equals
 * Keys.ListView_Photo, otherwise IconTemplate. The item is never examined, so all rows share one
 * template.
 */
using Xamarin.Forms;

namespace mInventory
{
    public class ListItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate IconTemplate { get; set; }
        public DataTemplate PhotoTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if ((Application.Current as App).AppP.ProductsPhotoViewOption == Keys.ListView_Photo)
            {
                return PhotoTemplate;
            }
            return IconTemplate;
        }
    }
}
