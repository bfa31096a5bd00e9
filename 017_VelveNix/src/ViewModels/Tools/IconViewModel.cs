/*
 * Holds an icon's name and image, both set once in the constructor and read-only afterwards.
 */
using System.Windows.Media.Imaging;

namespace VelveNix.ViewModels.Tools
{
    class IconViewModel
    {
        private readonly string _name;
        private readonly BitmapImage _image;

        public IconViewModel(string name, BitmapImage image)
        {
            _name = name;
            _image = image;
        }

        public string Name => _name;

        public BitmapImage Image => _image;
    }
}
