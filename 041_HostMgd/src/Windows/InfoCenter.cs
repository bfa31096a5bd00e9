/*
 * Presents an InfoCenter surface whose members each pass an error naming the accessor to
 * Logger.Report and return a fixed value. Host and SubAwareClientInfo give null, while KeepFocus
 * and Visible give false. Setters and the toolbar and module calls keep nothing, so reading
 * Visible after setting it to true still gives false.
 */
using System;
using System.Windows.Interop;
using System.Reflection;
using HostMgd.Internal.API;
using System.Runtime.InteropServices;

namespace HostMgd.Windows
{
  public class InfoCenter
  {
    public HwndSource Host { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; } set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); } }

    public void InvokeToolbarMoveEvent() { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    /// <summary>
    /// width is not used, and no event is raised.
    /// </summary>
    public void InvokeToolbarResizeEvent(int width) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    /// <summary>
    /// The U1 attribute affects only interop marshalling of the bool, not what the getter returns.
    /// </summary>
    public bool KeepFocus { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; } [param:MarshalAs(UnmanagedType.U1)] set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); } }
    /// <summary>
    /// All three arguments are ignored, and no module is launched.
    /// </summary>
    public void LaunchSubAwareModule(short resReqid, String strCourseId, String strModuleId) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
    public string SubAwareClientInfo { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return null; } }
    public bool Visible { get { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); return false; } [param:MarshalAs(UnmanagedType.U1)] set { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); } }
    /// <summary>
    /// bExpand is ignored either way.
    /// </summary>
    public void InfoToolbarSizeChanged([MarshalAs(UnmanagedType.U1)]bool bExpand) { Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented); }
  }
}
