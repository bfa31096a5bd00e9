using System.Windows;
using System.Windows.Controls;
using VelveNix.Models;
using VelveNix.Models.Ribbon;
using VelveNix.ViewModels.Ribbon;

namespace VelveNix.Views.Ribbon
{
    /// <summary>
    /// This class displays available panel sources in a modal dialog <see cref="RibbonPanelSelectorDialog"/>
    /// </summary>
    internal partial class RibbonPanelSelectorDialog : WindowBase
    {
        /// <summary>
        /// Dependency property to return the UID of the panel <see cref="RibbonPanelSource"/>
        /// </summary>
        public static readonly DependencyProperty SelectedPanelUidProperty =
            DependencyProperty.Register(nameof(SelectedPanelUidProperty), typeof(string), typeof(RibbonPanelSelectorDialog), new PropertyMetadata(null));

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="file">CustomizationFile <see cref="CustomizationFile"/></param>
        /// <param name="ribbon">Ribbon configuration <see cref="RibbonConfiguration"/></param>
        public RibbonPanelSelectorDialog(CustomizationFile file, RibbonConfiguration ribbon)
        {
            InitializeComponent();
            // The view model builds the panel list from the file and ribbon passed in; this view
            // only reads the selection.
            DataContext = new RibbonPanelSelectorViewModel(file, ribbon);
        }

        /// <summary>
        /// dependency property that returns the UID of the selected panel
        /// </summary>
        public string SelectedPanelUid
        {
            get => (string) GetValue(SelectedPanelUidProperty);
            set => SetValue(SelectedPanelUidProperty, value);
        }

        private void FilterTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // An empty filter becomes "*" on focus, so the box shows the wildcard pattern rather
            // than blank text.
            if (sender is TextBox tB && string.IsNullOrEmpty(tB.Text)) tB.Text = "*";
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no added items (selection cleared), the result becomes an empty string rather
            // than null, so callers should test for empty. Items are cast to
            // RibbonPanelSourceViewModel, so the list must hold only that type.
            SelectedPanelUid = e.AddedItems.Count > 0 ? ((RibbonPanelSourceViewModel) e.AddedItems[0]).Uid : string.Empty;
            if (e.AddedItems.Count > 0)
                PanelListBox.ScrollIntoView(e.AddedItems[0]);
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Callers read SelectedPanelUid only after a true result; it may still be null if
            // nothing was ever selected.
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
