/*
 * Material library window whose OK button accepts the dialog; its XAML supplies the layout and the
 * click handler's wiring.
 */
using System.Windows;

namespace Pelvira.Architecture.Controls
{
    /// <summary>The material library dialog (DataContext: MaterialLibraryDialogViewModel).</summary>
    public partial class MaterialLibraryDialog : Window
    {
        public MaterialLibraryDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// In WPF, setting DialogResult closes a window opened with ShowDialog, which then returns
        /// true to its caller.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e) => DialogResult = true;
    }
}
