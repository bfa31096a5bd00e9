/*
 * Lets the user pick an icon by handing the given path and current icon name to
 * IconSelectorViewModel; on OK the chosen item's name is copied to IconName for the caller to
 * read.
 */
using System.Windows;
using System.Windows.Controls;
using VelveNix.ViewModels.Tools;

namespace VelveNix.Views.Tools
{
  internal sealed partial class SelectIconDialog : WindowBase
  {
    public SelectIconDialog(string bitmapDll, string icon)
    {
      InitializeComponent();
      DataContext = new IconSelectorViewModel(bitmapDll, icon);
    }
    
    /// <summary>
    /// Assigned in this class only on OK: the selected name, or an empty string; left unset on
    /// Cancel.
    /// </summary>
    public string IconName { get; set; }
    
    #region Event handlers
    private void SelectIconDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
      // hack to disable dialog resizing
      MinHeight = MaxHeight = ActualHeight;
    }
    
    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
      // Nothing may be selected in the combo box when OK is pressed.
      var selected = IconSelector.SelectedItem as IconViewModel;
      IconName = selected != null ? selected.Name : string.Empty;
      // Setting DialogResult closes the modal window and makes ShowDialog return true, so IconName
      // must be set first.
      DialogResult = true;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }
    #endregion
  }
}
