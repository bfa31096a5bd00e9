using System.IO;
using System.Windows;
using Microsoft.Win32;
using VelveNix.Helpers;
using VelveNix.ViewModels.Tools;

namespace VelveNix.Views.Tools
{
  internal sealed partial class CreateCommandDialog : WindowBase
  {
    public CreateCommandDialog()
    {
      InitializeComponent();
    }
    
    /// <summary>
    /// DataContext is never set here, so the caller must assign a CreateCommandViewModel before any
    /// handler uses this cast.
    /// </summary>
    private CreateCommandViewModel Vm => (CreateCommandViewModel)DataContext;

    #region Event handlers
    /// <summary>
    /// Fixing both limits to the laid-out height lets the width change while the height stays at
    /// its first rendered value.
    /// </summary>
    private void CreateCommandDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
      // hack to disable dialog resizing
      MinHeight = MaxHeight = ActualHeight;
    }
    
    private void SelectBitmapDllButton_OnClick(object sender, RoutedEventArgs e)
    {
      var ofd = new OpenFileDialog {Filter = "All files (*.dll,*.ico,*.bmp)|*.dll;*.ico;*.bmp|DLL Files (*.dll)|*.dll|Icon files (*.ico)|*.ico|BMP files (*.bmp)|*.bmp", RestoreDirectory = true};
      
      // set the initial directory
      if (string.IsNullOrEmpty(Vm.BitmapDll))
        ofd.InitialDirectory = IconHelper.GetPathForBinDirectory();
      else if(File.Exists(Vm.BitmapDll))
        ofd.InitialDirectory = Path.GetDirectoryName(Vm.BitmapDll);
      else
      {
        // A stored bare DLL name is resolved through the application's search paths; if it can't
        // be found, browsing starts in the bin directory.
        var path = IconHelper.GetDllPath(Vm.BitmapDll);
        ofd.InitialDirectory = !string.IsNullOrEmpty(path) ? Path.GetDirectoryName(IconHelper.GetDllPath(Vm.BitmapDll)) : IconHelper.GetPathForBinDirectory();
      }
      
      // show the dialog
      var result = ofd.ShowDialog();

      // if user select a file
      if (result.HasValue && result.Value)
      {
        var path = ofd.FileName;
        var extension = Path.GetExtension(path).ToLower();
        
        // if for some reason, extension is null, return
        if (string.IsNullOrEmpty(extension))
          return;
        
        // if icon or bmp, just set the binding to full path
        if (extension == ".ico" || extension == ".bmp")
          Vm.BitmapDll = path;
        
        // if dll, we need to test if no icons have the same name
        else
        {
          // get dll name
          var name = Path.GetFileName(path);
          
          // search if dll with name exists in nc paths
          var dllPath = IconHelper.GetDllPath(name);
          
          // if dll not exits, return full path
          if (string.IsNullOrEmpty(dllPath))
          {
            // No DLL of that name is on the search paths, so the full path is kept to locate it.
            Vm.BitmapDll = path;
            return;
          }
          
          // if dll name match selected dll, return the name
          if (IconHelper.NormalizePath(dllPath) == IconHelper.NormalizePath(path))
          {
            Vm.BitmapDll = name;
            return;
          }
          
          // else show dll name is colliding with other one
          MessageBox.Show(VelveNix.Properties.Resources.Message_DllNameCollision, VelveNix.Properties.Resources.MessageBox_Warning);
        }
      }
    }
    
    /// <summary>
    /// Icon names belong to one library, so clearing the library clears the icon as well.
    /// </summary>
    private void ClearBitmapDllButton_OnClick(object sender, RoutedEventArgs e)
    {
      Vm.BitmapDll = string.Empty;
      Vm.Icon = string.Empty;
    }
    
    private void SelectIconButton_OnClick(object sender, RoutedEventArgs e)
    {
      // get dll path
      var dllPath = IconHelper.GetDllPath(Vm.BitmapDll);
      
      // if dll not exists
      if (!File.Exists(dllPath))
      {
        MessageBox.Show(VelveNix.Properties.Resources.Message_IconDllNotExists);
        Vm.Icon = string.Empty;
        Vm.BitmapDll = string.Empty;
        return;
      }

      var dlg = new SelectIconDialog(dllPath, Vm.Icon);
      var result = dlg.ShowDialog();

      // Icon is changed only on OK; cancelling keeps the earlier choice.
      if (result.HasValue && result.Value)
        Vm.Icon = dlg.IconName;
    }

    private void ClearIconButton_OnClick(object sender, RoutedEventArgs e)
    {
      Vm.Icon = string.Empty;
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
