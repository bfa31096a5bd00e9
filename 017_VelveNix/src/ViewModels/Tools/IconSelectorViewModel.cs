/*
 * Loads every icon from the given file with IconLib's MultiIcon and converts each one to a WPF
 * BitmapImage for display in a list. It then preselects the icon whose name matches the given
 * name, ignoring case. IsIconSelected follows SelectedIcon and is notified together with it.
 */
using GalaSoft.MvvmLight;
using VelveNix.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace VelveNix.ViewModels.Tools
{
    class IconSelectorViewModel : ViewModelBase
    {
        private readonly ObservableCollection<IconViewModel> _icons;

        private IconViewModel _selectedIcon;

        public IconSelectorViewModel(string bitmapDll, string icon)
        {
            _icons = new ObservableCollection<IconViewModel>();
            var iconDll = new System.Drawing.IconLib.MultiIcon();
            iconDll.Load(bitmapDll);

            foreach (var singleIcon in iconDll)
            {
                // Each icon is turned into a GDI+ bitmap first, and IconHelper converts that
                // bitmap to a BitmapImage that WPF can bind.
                _icons.Add(new IconViewModel(singleIcon.Name, IconHelper.ConvertBitmapToBitmapImage(singleIcon.Icon.ToBitmap())));
            }

            // If no name matches, this yields null and IsIconSelected stays false.
            SelectedIcon = _icons.FirstOrDefault(x => x.Name.Equals(icon, StringComparison.OrdinalIgnoreCase));
        }

        public ObservableCollection<IconViewModel> Icons => _icons;

        public IconViewModel SelectedIcon
        {
            get => _selectedIcon;
            set
            {
                if (_selectedIcon != value)
                {
                    _selectedIcon = value;
                    RaisePropertyChanged(nameof(SelectedIcon));
                    // IsIconSelected is computed from SelectedIcon, so it has to be raised here
                    // whenever the selection changes.
                    RaisePropertyChanged(nameof(IsIconSelected));
                }
            }
        }

        public bool IsIconSelected => SelectedIcon != null;
    }
}
