using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.Windows
{

  /// <summary>
  /// Prompts users for a file save location
  /// and retrieves the full path of the selection.
  /// </summary>

  public sealed class SaveFileDialog
  {

    /// <summary>
    /// Flags for the <see cref="SaveFileDialog.SaveFileDialog"/> constructors.
    /// </summary>

    public enum SaveFileDialogFlags
    {

      /// <summary>
      /// 1024 (0x00000400)
      /// </summary>

      NoShellExtensions = 1024,

      /// <summary>
      /// 512 (0x00000200)
      /// Do not display FTP sites.
      /// </summary>

      NoFtpSites = 512,

      /// <summary>
      /// 256 (0x00000100)
      /// Always return the default folder, even if the file name doesn't match.
      /// </summary>

      ForceDefaultFolder = 256,

      /// <summary>
      /// 128 (0x00000080)
      /// Do not download items from remote Internet sites (regardless where the directory is set)
      /// </summary>

      NoUrls = 128,

      /// <summary>
      /// 64 (0x00000040)
      /// Do not transfer any item to remote sites (regardless where the directory is set).
      /// </summary>

      DoNotTransferRemoteFiles = 64,

      /// <summary>
      /// 32 (0x00000020)
      /// Do not display a message box if the selected file already exists.
      /// </summary>

      DoNotWarnIfFileExist = 32,

      /// <summary>
      /// 16 (0x00000010)
      /// Set the current folder as the folder selection on the Save File dialog box.
      /// </summary>

      DefaultIsFolder = 16,

      /// <summary>
      /// 4 (0x00000004)
      /// Allow the user to enter extensions other than those allowed.
      /// </summary>

      AllowAnyExtension = 4
    }

    /// <summary>
    /// Gets the file name.
    /// </summary>
    /// <value>
    /// A <see cref="System.String"/> for the file name.
    /// </value>

    public string? Filename
    {
      get
      {
        // Always null, because the dialog is never shown, so check ShowDialog or ShowModal before
        // using the path.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// Displays a file save dialog.
    /// </summary>
    /// <returns>
    /// A <see cref="DialogResult"/> value,
    /// always <see cref="DialogResult"/>.None.
    /// </returns>

    public DialogResult ShowDialog()
    {
      // Returns DialogResult.None, so a caller checking for OK never proceeds to read Filename.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return default;
    }

    /// <summary>
    /// Displays a file save dialog.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Boolean"/> value,<br/>
    /// always <see langword="false"/> (Cancel).
    /// </returns>

    public bool? ShowModal()
    {
      // Always false, which callers see as a cancelled save.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return false;
    }

    /// <summary>
    /// Constructs a save file dialog.
    /// </summary>
    /// <param name="title">The dialog title input as a <see cref="System.String"/> value.</param>
    /// <param name="defaultName">The default file name input as a <see cref="System.String"/> value.</param>
    /// <param name="extension">
    /// The default file extension input as a <see cref="System.String"/> value.
    /// To specify more than one file type, separate extensions with a semi-colon (;),
    /// for example "dwg;bak;dwt;dws;dxf"
    /// </param>
    /// <param name="dialogName">
    /// The dialog name input as a <see cref="System.String"/> value.
    /// </param>
    /// <param name="flags">The characteristics of the save file dialog.</param>

    public SaveFileDialog(string title, string defaultName, string extension, string dialogName,
      SaveFileDialogFlags flags)
    {
      // Title, default name, extension list, dialog name and flags are all ignored; construction
      // only reports the call.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
    }
  }
}
