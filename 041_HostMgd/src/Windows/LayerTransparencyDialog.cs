using System;
using System.Windows.Forms;
using System.Reflection;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.Windows
{

  /// <summary>
  /// Displays the <b>Layer Transparency</b> dialog and retrieves
  /// the transparency value chosen by the user.
  /// </summary>

  public sealed class LayerTransparencyDialog
  {

    /// <summary>
    /// Sets or gets the transparency percent value.
    /// </summary>
    /// <value>
    /// An <see cref="UInt32"/> indicating the layer transparency percentage.
    /// </value>

    public uint Percent
    {
      get
      {
        // Always returns 0, and the setter keeps nothing, so a value written is not read back.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return 0;
      }
      set
      {
        // The assigned value is discarded after the call is reported.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Displays the <b>Layer Transparency</b> dialog.
    /// </summary>
    /// <returns>The <see cref="DialogResult"/> value, always <see cref="DialogResult"/>.None.</returns>

    public DialogResult ShowDialog()
    {
      // The default DialogResult is None, so the result is neither OK nor Cancel and callers must
      // not treat it as either.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return default;
    }

    /// <summary>
    /// Displays the <b>Layer Transparency</b> dialog.
    /// </summary>
    /// <returns>
    /// The user input as a <b>Nullable Bool value</b>, always <see langword="false"/>.
    /// </returns>

    public bool? ShowModal()
    {
      // Always false, which reads the same as a cancelled dialog.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return false;
    }
  }
}
