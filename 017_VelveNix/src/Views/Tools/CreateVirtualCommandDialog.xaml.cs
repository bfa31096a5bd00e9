using System.IO;
using System.Windows;
using Microsoft.Win32;
using VelveNix.Helpers;
using VelveNix.Models;
using VelveNix.ViewModels.Tools;

namespace VelveNix.Views.Tools
{
  internal sealed partial class CreateVirtualCommandDialog : WindowBase
  {
    #region Private fields
    /// <summary>
    /// Kept only to pass to the command picker, which lists the commands of this file.
    /// </summary>
    private readonly CustomizationFile _file;
    #endregion
    
    #region Constructors
    public CreateVirtualCommandDialog(CustomizationFile file)
    {
      InitializeComponent();
      // Checking this in the constructor fires RadioButton2_OnChecked before the caller sets
      // DataContext, which is why that handler tests for null.
      RadioButton2.IsChecked = true;
      _file = file;
    }
    #endregion
    
    /// <summary>
    /// The caller must set DataContext to a CreateCommandViewModel; this cast throws otherwise.
    /// </summary>
    private CreateCommandViewModel Vm => (CreateCommandViewModel)DataContext;
    
    #region Event handlers
    private void SelectRealCommandNameButton_OnClick(object sender, RoutedEventArgs e)
    {
      var dlg = new CommandSelectorDialog(_file);
      var result = dlg.ShowDialog();

      // RealCommandName changes only on OK, so cancelling the picker keeps the earlier value.
      if (result.HasValue && result.Value)
        Vm.RealCommandName = dlg.SelectedCommandIntername;
    }
    
    private void ClearRealCommandNameButton_OnClick(object sender, RoutedEventArgs e)
    {
      Vm.RealCommandName = string.Empty;
    }
    
    /// <summary>
    /// Same flow as in CreateCommandDialog: icons and bitmaps keep their full path, a DLL keeps
    /// only its name when that name resolves to this same file, and a clash with another DLL of
    /// that name is reported and leaves the value unchanged.
    /// </summary>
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
    /// Clearing the library also drops the icon, since the icon name only applies within that
    /// library.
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

    /// <summary>
    /// Switching modes drops any real command chosen under the other mode.
    /// </summary>
    private void RadioButton1_OnChecked(object sender, RoutedEventArgs e)
    {
      Vm.RealCommandName = string.Empty;
    }

    private void RadioButton2_OnChecked(object sender, RoutedEventArgs e)
    {
      // This handler first runs from the constructor before DataContext is assigned; without the
      // check the Vm cast would throw.
      if (DataContext == null)
        return;
      
      Vm.RealCommandName = string.Empty;
    }
    #endregion
  }
}
