/*
 * Modal dialog window that pins its height once laid out and reports the user's choice through
 * DialogResult: true on OK, false on Cancel.
 */
using System.Windows;

namespace VelveNix.Views.Tools
{
  internal sealed partial class CreateControlDialog : WindowBase
  {
    public CreateControlDialog()
    {
      InitializeComponent();
    }
    
    #region Event handlers
    /// <summary>
    /// ActualHeight is known only after layout, so Loaded is where both height limits can be pinned
    /// to it.
    /// </summary>
    private void CreateControlDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
      // hack to disable dialog resizing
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
    #endregion
  }
}
