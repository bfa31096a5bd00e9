using System.Drawing;
using HostMgd.Internal.API;
using System.Reflection;
using Teigha.DatabaseServices;

#nullable enable

namespace HostMgd.Windows
{
  /// <summary>
  /// Provides visual resources of the application.
  /// </summary>

  public sealed class Visuals
  {

    /// <summary>
    /// Gets the application icon.
    /// </summary>
    /// <value>
    /// A <see cref="System.Drawing.Icon"/> object.
    /// </value>

    public static Icon? ApplicationIcon
    {
      get
      {
        // Always null, so callers that assign the icon to a form must check for null.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// Gets the default pick bitmap for the host document.
    /// </summary>
    /// <value>
    /// An image resource.
    /// </value>

    public static Teigha.DatabaseServices.Image? PickBitmap
    {
      get
      {
        // Always null; no pick bitmap is provided.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// Gets the default pick bitmap for the host document in selection mode.
    /// </summary>
    /// <value>
    /// An image resource.
    /// </value>

    public static Teigha.DatabaseServices.Image? PickSetBitmap
    {
      get
      {
        // Always null, like PickBitmap.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
        return null;
      }
    }
  }
}
