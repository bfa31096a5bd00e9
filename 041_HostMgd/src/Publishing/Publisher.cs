using HostMgd.PlottingServices;
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Logger = HostMgd.Internal.API.Logger;

namespace HostMgd.Publishing
{
  /// <summary>
  /// Every member only logs an unsupported warning through Logger.Report with the member's name,
  /// then returns a default.
  /// </summary>
  public sealed class Publisher : MarshalByRefObject
  {
    public Publisher()
    {
    }

    /// <summary>
    /// Adding or removing a handler only logs; no handler is stored, so nothing subscribed here is
    /// ever called.
    /// </summary>
    public event AboutToBeginBackgroundPublishingEventHandler AboutToBeginBackgroundPublishing
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event AboutToBeginPublishingEventHandler AboutToBeginPublishing
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event AboutToEndPublishingEventHandler AboutToEndPublishing
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event AboutToMoveFileEventHandler AboutToMoveFile
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event BeginAggregationEventHandler BeginAggregation
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event BeginEntityEventHandler BeginEntity
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event BeginPublishingSheetEventHandler BeginPublishingSheet
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event BeginSheetEventHandler BeginSheet
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event CancelledOrFailedPublishingEventHandler CancelledOrFailedPublishing
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event EndEntityEventHandler EndEntity
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event EndPublishEventHandler EndPublish
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event EndSheetEventHandler EndSheet
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    public event InitPublishOptionsDialogEventHandler InitPublishOptionsDialog
    {
      add
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
      remove
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      }
    }

    /// <summary>
    /// Always null; callers must handle a missing path.
    /// </summary>
    public string CurrentPublishedSheetSetPath
    {
      get
      {
        Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
        return null;
      }
    }

    /// <summary>
    /// Fire methods raise nothing, since no handlers were kept; they only log.
    /// </summary>
    public void FireAboutToBeginBackgroundPublishing(AboutToBeginBackgroundPublishingEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireAboutToBeginPublishing(AboutToBeginPublishingEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireAboutToEndPublishing(PublishEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireAboutToMoveFile(PublishEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireBeginAggregation(BeginAggregationEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireBeginEntity(PublishEntityEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireBeginPublishingSheet(BeginPublishingSheetEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireBeginSheet(PublishSheetEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireCancelledOrFailedPublishing(PublishEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireEndEntity(PublishEntityEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireEndPublish(PublishEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireEndSheet(PublishSheetEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void FireInitPublishOptionsDialog(PublishUIEventArgs e)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    /// <summary>
    /// Nothing is published; the progress dialog is not touched and 0 comes back.
    /// </summary>
    public int PublishDsd(string dsdFile, PlotProgressDialog plotProgressDialog)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      return 0;
    }

    public void PublishExecute(DsdData dsdData, PlotConfig plotConfig)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    public void PublishSelectedLayouts([MarshalAs(UnmanagedType.U1)]bool bOverride)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }

    /// <summary>
    /// Returns null rather than a result, so callers must not dereference it.
    /// </summary>
    public OptionsDialogResult ShowDwfOptionsDialog(DsdData dsdData, PlotConfig plotConfig, string optionsDialogTitle)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
      return null;
    }

    /// <summary>
    /// No dialog appears; the arguments are ignored after the warning.
    /// </summary>
    public void ShowPublishDialog(DsdData dsdData, PlotConfig plotConfig, StringCollection namePageSetups, StringCollection namePageSetupPaths, string optionsDialogTitle, string optionsButtonText)
    {
      Logger.Report(3, MethodBase.GetCurrentMethod().Name, 255);
    }
  }
}
