using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.Windows
{

  /// <summary>
  /// Displays the <b>Plot Style</b> dialog and retrieves
  /// the plot style name chosen by the user.
  /// </summary>

  public sealed class PlotStyleDialog
  {
    /// <summary>
    /// If <see cref="Boolean"/>.True is set, a <b>ByBlock|ByLayer</b> radio button
    /// is added to the <b>Plot Style</b> dialog.
    /// </summary>
    /// <value>
    /// The choice of displaying ByBlock|ByLayer radio button.
    /// </value>

    public bool IncludeByBlockByLayer
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Always false, even after the setter has been called with true.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return false;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        // The value is discarded, so the option never reaches a dialog.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Sets or gets the preset or chosen plot style.
    /// </summary>
    /// <value>
    /// A <see cref="System.String"/> for the plot style name.
    /// </value>
    /// <remarks>The value of this property can be one of the following: <br/>
    /// <b>ByBlock</b>, <b>ByLayer</b> or the name of the plot style as displayed in the <b>Plot Style</b> dialog.</remarks>

    public string? PlotStyle
    {
      get
      {
        // Returns null, not ByBlock, ByLayer or a style name, so callers must handle null before
        // comparing names.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return null;
      }
      set
      {
        // The assigned style name is discarded.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Displays the <b>Plot Style</b> dialog.
    /// </summary>
    /// <returns>The <see cref="DialogResult"/> value, always <see cref="DialogResult"/>.None.</returns>

    public DialogResult ShowDialog()
    {
      // Returns DialogResult.None, the enum default, so no choice is reported.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return default;
    }

    /// <summary>
    /// Displays the <b>Plot Style</b> dialog.
    /// </summary>
    /// <returns>
    /// The user input as a <see cref="System.Boolean"/> value, always <see langword="false"/>.
    /// </returns>

    public bool? ShowModal()
    {
      // Always false, which matches a cancelled dialog.
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return false;
    }
  }
}
