// talveria members called by 019_PelviraMc3DGUIMc3dHistory (the 3D history panel).

using System;
using System.Collections;
using System.Windows;
using Pelvira.Wpf.Media;

namespace Pelvira.Wpf.ViewModels.Commands
{
    public partial class UICommand
    {
        private McImageLibrary _imageLibrary;
        private Enum _libraryImageId;

        /// <summary>Library of the command's images; with LibraryImageId it gives EnabledImage and DisabledImage.</summary>
        public McImageLibrary ImageLibrary
        {
            get { return _imageLibrary; }
            set { _imageLibrary = value; if (_libraryImageId != null) UpdateImages(); }
        }

        public Enum LibraryImageId
        {
            get { return _libraryImageId; }
            set { _libraryImageId = value; if (_imageLibrary != null) UpdateImages(); }
        }

        public virtual void UpdateImages()
        {
            EnabledImage = ImageLibrary.GetImage(LibraryImageId, false);
            DisabledImage = ImageLibrary.GetImage(LibraryImageId, true);
        }
    }
}

namespace Pelvira.Wpf.Controls
{
    public partial class McTreeView
    {
        public static readonly DependencyProperty SelectedItemsSourceProperty =
            DependencyProperty.Register(nameof(SelectedItemsSource), typeof(IList), typeof(McTreeView));

        public static readonly DependencyProperty ContextMenuStyleProperty =
            DependencyProperty.Register(nameof(ContextMenuStyle), typeof(Style), typeof(McTreeView));

        /// <summary>The list the view keeps its selected items in.</summary>
        public IList SelectedItemsSource
        {
            get { return (IList)GetValue(SelectedItemsSourceProperty); }
            set { SetValue(SelectedItemsSourceProperty, value); }
        }

        /// <summary>Style of the context menus the view's items open.</summary>
        public Style ContextMenuStyle
        {
            get { return (Style)GetValue(ContextMenuStyleProperty); }
            set { SetValue(ContextMenuStyleProperty, value); }
        }
    }
}
