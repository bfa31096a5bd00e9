/*
 * Wraps a PrintForm window and passes plot progress settings straight through to it: the progress
 * ranges, the progress positions, visibility and the sheet-cancel flag. Some members return fixed
 * values and ignore writes: the whole-plot cancel flag, the plot cancel status and the status
 * message; Heartbeat does nothing. The sheet cancel status accessors log an error and return
 * Continue. The constructor disposes the wrapper if the form cannot be created.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Teigha.Runtime;
using Logger = HostMgd.Internal.API.Logger;

namespace HostMgd.PlottingServices
{
  [Wrapper("AcPlPlotProgress")]
  public class PlotProgress : DisposableWrapper
  {
    /// <summary>
    /// Created by the constructor; every pass-through property reads or writes it, and
    /// PlotProgressDialog sets its fields as well.
    /// </summary>
    protected PrintForm m_form;

    /// <summary>
    /// The flag stays false if creating the form throws, so the finally block disposes only on that
    /// path and leaves no half-built wrapper.
    /// </summary>
    internal PlotProgress()
    {
      bool success = false;
      try
      {
        m_form = new PrintForm();
        success = true;
      }
      finally
      {
        if (!success)
          Dispose(true);
      }
    }

    public void Heartbeat()
    {
    }

    public bool IsPlotCancelled
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Always false, whatever the form shows; only IsSheetCancelled reflects a cancel on the
        // form.
        return false;
      }
    }

    public bool IsSheetCancelled
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Read from the form; PlotProgressDialog.OnBeginSheet resets this flag to false at the
        // start of each sheet.
        return m_form.IsSheetCancelled;
      }
    }

    public bool IsVisible
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return m_form.Visible;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        m_form.Visible = value;
      }
    }

    public int LowerPlotProgressRange
    {
      get { return m_form.LowerPlotProgressRange; }
      set { m_form.LowerPlotProgressRange = value; }
    }

    public int LowerSheetProgressRange
    {
      get { return m_form.LowerSheetProgressRange; }
      set { m_form.LowerSheetProgressRange = value; }
    }

    public PlotCancelStatus PlotCancelStatus
    {
      // The getter always returns Continue and the setter discards the value.
      get { return PlotCancelStatus.Continue; }
      set { }
    }

    public int PlotProgressPos
    {
      get { return m_form.PlotProgressPos; }
      set { m_form.PlotProgressPos = value; }
    }

    public SheetCancelStatus SheetCancelStatus
    {
      get
      {
        // Logs an error naming this accessor, then returns Continue, so callers carry on plotting.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return SheetCancelStatus.Continue;
      }
      set
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public int SheetProgressPos
    {
      get { return m_form.SheetProgressPos; }
      set { m_form.SheetProgressPos = value; }
    }

    public string StatusMsgString
    {
      // Always empty; the setter below discards any message written to it.
      get { return ""; }
      set { }
    }

    public int UpperPlotProgressRange
    {
      get { return m_form.UpperPlotProgressRange; }
      set { m_form.UpperPlotProgressRange = value; }
    }

    public int UpperSheetProgressRange
    {
      get { return m_form.UpperSheetProgressRange; }
      set { m_form.UpperSheetProgressRange = value; }
    }

    /// <summary>
    /// Empty override: disposing this wrapper releases nothing here.
    /// </summary>
    protected override void DeleteUnmanagedObject()
    {
    }
  }
}
