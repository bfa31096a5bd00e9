/*
 * Window whose bindings read an ImportViewModel built from the given file name and customization
 * file. Its buttons only set DialogResult, and after loading the height is held at its laid-out
 * value.
 */
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Import;

namespace VelveNix.Views.Import
{
    /// <summary>
    /// Lists the shortcuts of another customization file and imports the checked ones.
    /// </summary>
    internal partial class ImportWindow : WindowBase
    {

        public ImportWindow(string fileName, CustomizationFile file)
        {
            InitializeComponent();
            // The view model is created here once, so every binding in the window works on this
            // one instance.
            DataContext = new ImportViewModel(fileName, file);
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Both limits equal the first layout's height, so resizing changes only the other
            // dimension.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
