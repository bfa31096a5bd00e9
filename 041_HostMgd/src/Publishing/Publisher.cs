/*
 * Publisher offers publishing events, Fire methods and publish entry points, but each member in
 * this file only reports an error to the logger, naming the member and using the MsgNotImplemented
 * message. The event add and remove accessors store no handler, so subscribing succeeds silently
 * and the Fire methods raise nothing. Members that return a value give null or 0. No member reads
 * its arguments, keeps state or touches a PlotProgressDialog.
 */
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
  /// Deriving from MarshalByRefObject means callers in another application domain reach an instance
  /// through a proxy rather than a copy.
  /// </summary>
  public sealed class Publisher : MarshalByRefObject
  {
    /// <summary>
    /// Holds no fields, so every instance behaves alike.
    /// </summary>
    public Publisher()
    {
    }

    /// <summary>
    /// Custom accessors with no backing delegate. A handler added here is dropped after logging, so
    /// removing it later only logs again.
    /// </summary>
    public event AboutToBeginBackgroundPublishingEventHandler AboutToBeginBackgroundPublishing
    {
      add
      {
        // GetCurrentMethod().Name is the accessor's name, such as
        // add_AboutToBeginBackgroundPublishing, so the log tells which accessor was called.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Same pattern: handlers subscribed here are never called, because no handler is stored and
    /// FireAboutToBeginPublishing raises nothing.
    /// </summary>
    public event AboutToBeginPublishingEventHandler AboutToBeginPublishing
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event AboutToEndPublishingEventHandler AboutToEndPublishing
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event AboutToMoveFileEventHandler AboutToMoveFile
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event BeginAggregationEventHandler BeginAggregation
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Entity-level events follow the same pattern; BeginEntity and EndEntity subscribers get no
    /// per-entity calls.
    /// </summary>
    public event BeginEntityEventHandler BeginEntity
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event BeginPublishingSheetEventHandler BeginPublishingSheet
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Sheet events work the same way, so progress tied to BeginSheet or EndSheet handlers never
    /// advances through this class.
    /// </summary>
    public event BeginSheetEventHandler BeginSheet
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// A handler here gets no call even when a publish fails or is cancelled, so failure handling
    /// cannot rely on this event.
    /// </summary>
    public event CancelledOrFailedPublishingEventHandler CancelledOrFailedPublishing
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event EndEntityEventHandler EndEntity
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event EndPublishEventHandler EndPublish
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event EndSheetEventHandler EndSheet
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    public event InitPublishOptionsDialogEventHandler InitPublishOptionsDialog
    {
      add
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
      remove
      {
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      }
    }

    /// <summary>
    /// Callers must check for null before using the returned path.
    /// </summary>
    public string CurrentPublishedSheetSetPath
    {
      get
      {
        // The logged name is the getter's name, get_CurrentPublishedSheetSetPath.
        Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
        return null;
      }
    }

    /// <summary>
    /// The Fire methods have no handler list to invoke and never read their argument, so passing
    /// null does not throw here.
    /// </summary>
    public void FireAboutToBeginBackgroundPublishing(AboutToBeginBackgroundPublishingEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireAboutToBeginPublishing(AboutToBeginPublishingEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireAboutToEndPublishing(PublishEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireAboutToMoveFile(PublishEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireBeginAggregation(BeginAggregationEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Like every other Fire method, this only logs; no BeginEntity handler runs.
    /// </summary>
    public void FireBeginEntity(PublishEntityEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireBeginPublishingSheet(BeginPublishingSheetEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireBeginSheet(PublishSheetEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireCancelledOrFailedPublishing(PublishEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireEndEntity(PublishEntityEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Calling this does not signal completion to anyone, because EndPublish keeps no subscribers.
    /// </summary>
    public void FireEndPublish(PublishEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireEndSheet(PublishSheetEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    public void FireInitPublishOptionsDialog(PublishUIEventArgs e)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Returns 0 for any input. The file is not read, and the progress dialog is never shown or
    /// advanced, so none of its OnBeginPlot or OnEndSheet hooks run.
    /// </summary>
    public int PublishDsd(string dsdFile, PlotProgressDialog plotProgressDialog)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      return 0;
    }

    /// <summary>
    /// Neither argument is read, so nothing is published and no event is raised.
    /// </summary>
    public void PublishExecute(DsdData dsdData, PlotConfig plotConfig)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// The flag is marshalled as a one-byte boolean for native callers; its value is ignored.
    /// </summary>
    public void PublishSelectedLayouts([MarshalAs(UnmanagedType.U1)]bool bOverride)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }

    /// <summary>
    /// Returns null instead of a dialog result, so callers must handle null before reading options.
    /// </summary>
    public OptionsDialogResult ShowDwfOptionsDialog(DsdData dsdData, PlotConfig plotConfig, string optionsDialogTitle)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// No dialog is shown, and the page-setup string collections are neither read nor changed.
    /// </summary>
    public void ShowPublishDialog(DsdData dsdData, PlotConfig plotConfig, StringCollection namePageSetups, StringCollection namePageSetupPaths, string optionsDialogTitle, string optionsButtonText)
    {
      Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
    }
  }
}
