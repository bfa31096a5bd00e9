using System.Windows;

namespace VelveNix.Views.Ribbon
{
    /// <summary>
    /// This dialog makes it possible for the user to create a row panel
    /// </summary>
    internal partial class CreateRibbonRowPanelDialog : WindowBase
    {
        public CreateRibbonRowPanelDialog()
        {
            InitializeComponent();
        }

        private void CreateRibbonRowPanelDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Height is fixed to the laid-out content height once loaded; only the width can
            // change.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and returns true from ShowDialog.
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
