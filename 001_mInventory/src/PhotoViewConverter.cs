using System;
using System.Globalization;
using Xamarin.Forms;

namespace mInventory
{
    /// <summary>
    /// Product id to its photo: the path stored under Keys.PhotoProductPrefix + id (as
    /// AddProductPage saves it) when that file exists, otherwise the "no_image_back" picture.
    /// </summary>
    public class PhotoViewConverter : IValueConverter
    {
        private App MyApp = Application.Current as App;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string stored = MyApp.GetProductImage(Keys.PhotoProductPrefix + value);
                if (stored != null)
                {
                    string path = MyApp.Media.GetImageRelativePath(stored);
                    if (MyApp.Media.CheckMediaExist(path))
                    {
                        return ImageSource.FromFile(path);
                    }
                }
            }
            catch (Exception)
            {
                // No database or file helper: fall back to the placeholder.
            }
            return ImageSource.FromFile("no_image_back.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
