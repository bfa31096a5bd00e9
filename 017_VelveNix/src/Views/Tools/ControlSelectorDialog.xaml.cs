using System.Windows;
using System.Windows.Controls;
using VelveNix.Models;
using VelveNix.ViewModels.Tools;

namespace VelveNix.Views.Tools
{
  internal sealed partial class ControlSelectorDialog : WindowBase
  {
    #region Dependency properties
    /// <summary>
    /// Holds the intername of the picked control, or an empty string when the selection is cleared;
    /// read by the caller after the dialog closes.
    /// </summary>
    public static readonly DependencyProperty SelectedControlInternameProperty =
      DependencyProperty.Register
      (nameof(SelectedControlIntername), typeof(string),
       typeof(ControlSelectorDialog), new PropertyMetadata());
    #endregion
    
    #region Public
    public ControlSelectorDialog(CustomizationFile file)
    {
      InitializeComponent();
      // The list and filter bind to this view model, so it must be set after InitializeComponent
      // and before the window is shown.
      DataContext = new ControlSelectorViewModel(file);
    }
    
    /// <summary>
    /// Gets the selected control intername.
    /// </summary>
    /// <remarks>
    /// Do not need to check if the selected control is null because we are in single selection mode
    /// and then, if selected item is null added items count is zero and this property is set to string.empty
    /// </remarks>
    public string SelectedControlIntername
    {
      get => (string)GetValue(SelectedControlInternameProperty);
      set => SetValue(SelectedControlInternameProperty, value);
    }
    #endregion

    #region Event handlers
    private void FilterTextBox_OnGotFocus(object sender, RoutedEventArgs e)
    {
      // put a wildcard in the filter when it receives focus empty
      if (sender is TextBox txt && string.IsNullOrEmpty(txt.Text))
        txt.Text = "*";
    }
    
    /// <summary>
    /// Single selection mode means at most one item is added per change; none added means nothing
    /// is selected, so the property is reset to empty.
    /// </summary>
    private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // set the selected control property
      SelectedControlIntername = e.AddedItems.Count > 0 ? 
                                   ((ControlViewModel)e.AddedItems[0]).Intername : string.Empty;
    }
    
    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult closes the modal window and makes ShowDialog return true; the caller
      // then reads SelectedControlIntername.
      DialogResult = true;
    }
    
    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }
    #endregion
  }
}
