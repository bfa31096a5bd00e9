/*
 * Adds a sheet counter and plot lifecycle hooks to the progress wrapper. OnBeginPlot resets both
 * bars to their lower bounds and shows the form. OnBeginSheet clears the sheet-cancel flag and
 * resets the sheet bar. OnEndSheet advances the counter and, after the last sheet, calls
 * OnEndPlot, which resets both bars and hides the form. The indexer maps message kinds to text
 * fields on the form and ignores three kinds.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HostMgd.PlottingServices
{
  public class PlotProgressDialog : PlotProgress
  {
    private bool m_isPreview;
    /// <summary>
    /// Total sheets in the plot, never below 1 after construction; OnEndSheet compares against it.
    /// </summary>
    private int m_sheetCount;
    /// <summary>
    /// One-based number of the sheet being printed; OnEndSheet advances it.
    /// </summary>
    private int m_sheetPrint;

    public PlotProgressDialog([MarshalAs(UnmanagedType.U1)]bool isPreview, int sheetCount, [MarshalAs(UnmanagedType.U1)]bool showCancelSheetButton)
    {
      bool constructed = false;
      try
      {
        this.m_isPreview = isPreview;
        // Zero or negative counts become 1. For example, sheetCount 0 gives 1, so
        // IsSingleSheetPlot is true and the first OnEndSheet ends the plot.
        if (sheetCount > 0)
          this.m_sheetCount = sheetCount;
        else
          this.m_sheetCount = 1;
        this.m_sheetPrint = 1;
        // The base constructor has already created the form, so it can be configured here.
        this.m_form.CancelSheetShow = showCancelSheetButton;
        constructed = true;
      }
      finally
      {
        if (!constructed)
          this.Dispose(true);
      }
    }

    /// <summary>
    /// IndexerName exposes this indexer as PlotMsgString to other .NET languages; C# callers still
    /// write dialog[index].
    /// </summary>
    [IndexerName("PlotMsgString")]
    public string this[PlotMessageIndex index]
    {
      get
      {
        switch (index)
        {
          case PlotMessageIndex.DialogTitle:
            return this.m_form.Text;
          case PlotMessageIndex.SheetName:
            return this.m_form.SheetName;
          case PlotMessageIndex.SheetNameToolTip:
            return this.m_form.SheetNameToolTip;
          case PlotMessageIndex.Status:
            return this.m_form.Status;
          case PlotMessageIndex.SheetProgressCaption:
            return this.m_form.SheetProgressCaption;
          case PlotMessageIndex.SheetSetProgressCaption:
          // These kinds have no field on the form: reading gives an empty string, and the setter
          // ignores writes.
          case PlotMessageIndex.MessageCanceling:
          case PlotMessageIndex.MessageCancelingCurrent:
            return "";
          case PlotMessageIndex.CancelSheetButtonMessage:
            return this.m_form.CancelSheetButtonMessage;
          default:
            return "";
        }
      }
      set
      {
        switch (index)
        {
          case PlotMessageIndex.DialogTitle:
            // The dialog title is the form's window Text.
            this.m_form.Text = value;
            break;
          case PlotMessageIndex.SheetName:
            this.m_form.SheetName = value;
            break;
          case PlotMessageIndex.SheetNameToolTip:
            this.m_form.SheetNameToolTip = value;
            break;
          case PlotMessageIndex.Status:
            this.m_form.Status = value;
            break;
          case PlotMessageIndex.SheetProgressCaption:
            this.m_form.SheetProgressCaption = value;
            break;
          case PlotMessageIndex.SheetSetProgressCaption:
          case PlotMessageIndex.MessageCanceling:
          case PlotMessageIndex.MessageCancelingCurrent:
            break;
          case PlotMessageIndex.CancelSheetButtonMessage:
            this.m_form.CancelSheetButtonMessage = value;
            break;
          default:
            break;
        }
      }
    }

    public bool IsSingleSheetPlot
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // True only when the count is 1, which includes counts clamped up from zero or below.
        return this.m_sheetCount < 2;
      }
    }

    protected override void DeleteUnmanagedObject()
    {
    }

    /// <summary>
    /// Does nothing; it neither hides nor disposes the form.
    /// </summary>
    public void Destroy()
    {
    }

    public void OnBeginPlot()
    {
      // Both bars restart at their lower bounds before the form is shown.
      this.m_form.SheetProgressPos = this.m_form.LowerSheetProgressRange;
      this.m_form.PlotProgressPos = this.m_form.LowerPlotProgressRange;
      this.m_form.Visible = true;
    }

    public void OnBeginSheet()
    {
      // Clears the flag so that a cancel on the previous sheet does not carry over to this one.
      this.m_form.IsSheetCancelled = false;
      this.m_form.SheetProgressPos = this.m_form.LowerSheetProgressRange;
    }

    public void OnEndPlot()
    {
      this.m_form.SheetProgressPos = this.m_form.LowerSheetProgressRange;
      this.m_form.PlotProgressPos = this.m_form.LowerPlotProgressRange;
      this.m_form.Visible = false;
    }

    public void OnEndSheet()
    {
      this.m_form.SheetProgressPos = this.m_form.LowerSheetProgressRange;
      // With three sheets, the counter goes from 1 to 2 and from 2 to 3 and returns each time;
      // after the third sheet it reaches 4, which is more than 3, so OnEndPlot hides the form. Any
      // further call also reaches OnEndPlot.
      int nextSheet = m_sheetPrint + 1;
      m_sheetPrint = nextSheet;
      if (nextSheet <= this.m_sheetCount)
        return;
      OnEndPlot();
    }
  }
}
