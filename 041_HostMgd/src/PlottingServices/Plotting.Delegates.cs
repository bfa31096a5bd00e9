/*
 * Declares the plotting enums and the begin/end delegates for documents, pages and plots. The
 * enums come in two kinds. Bit-mask results are CustomSizeResults and MergeStatus, whose zero
 * member means nothing reported. The others are plain state or choice codes. PlotCancelStatus and
 * SheetCancelStatus reuse member names with different numbers, so their values are not
 * interchangeable.
 */
using System;

namespace HostMgd.PlottingServices;

/// <summary>
/// Negative values (-1, -2, -3) sit beside the 0..4 progress and result codes, so order gives no
/// meaning. Compare members exactly.
/// </summary>
public enum AppPlotStatus
{
  DwfFilePlotted = -3, // 0xFFFFFFFD
  NoPlotYet = -1, // 0xFFFFFFFF
  PlotHadErrors = 3,
  PlotHadSystemError = 4,
  PlotStart = 0,
  PlotSuccessful = 2,
  PlottingMessage = -2, // 0xFFFFFFFE
  ViewPlotLog = 1,
}


public delegate void BeginDocumentEventHandler(object sender, BeginDocumentEventArgs e);
public delegate void BeginPageEventHandler(object sender, BeginPageEventArgs e);
public delegate void BeginPlotEventHandler(object sender, BeginPlotEventArgs e);
/// <summary>
/// Each failure is its own bit, so several can be reported at once. Possible = 0 means no bit is
/// set; for example, 6 reads as RotationRequired | PC3DirReadOnly.
/// </summary>
public enum CustomSizeResults
{
    DeviceLoadFailed = 8192,
    Exception = 256,
    MustCreatePC3 = 1,
    PC3DirReadOnly = 4,
    PC3FileReadOnly = 64,
    PmpDirMissing = 16,
    PmpDirReadOnly = 8,
    PmpFileReadOnly = 2048,
    Possible = 0,
    RotationRequired = 2,
    SizeTooBig = 128,
    UnknownErrPC3File = 512,
    UnknownErrPmpDir = 32,
    UnknownErrPmpFile = 1024,
    WidthAndHeightMustBePositive = 4096
}

/// <summary>
/// Uninitialized = -1 is distinct from SystemPrinter = 0, which is the default value of an
/// unassigned field.
/// </summary>
public enum DeviceType
{
    OneOffConfig = 2,
    PC3File = 1,
    SystemPrinter = 0,
    Uninitialized = -1,
    EmbeddedPrinter = 3,
    NonePrinter = 4
}

public delegate void EndDocumentEventHandler(object sender, EndDocumentEventArgs e);
public delegate void EndPageEventHandler(object sender, EndPageEventArgs e);
public delegate void EndPlotEventHandler(object sender, EndPlotEventArgs e);
public enum MatchingPolicy
{
    MatchDisabled = 1,
    MatchEnabled = 2,
    MatchEnabledCustom = 3,
    MatchEnabledTemporaryCustom = 4
}

/// <summary>
/// Every nonzero member is a single bit up to 8388608 (2^23), so one value records several changed
/// settings. NoChanges = 0 means none changed.
/// </summary>
public enum MergeStatus
{
    CanonicalMediaName = 8,
    CurrentStyleSheet = 524288,
    DrawViewportsFirst = 4194304,
    NoChanges = 0,
    PlotCentered = 1024,
    PlotConfigurationName = 1,
    PlotHidden = 2048,
    PlotOrigin = 16,
    PlotPaperMargins = 2,
    PlotPaperSize = 4,
    PlotPaperUnits = 32,
    PlotPlotStyles = 128,
    PlotRotation = 512,
    PlotTransparency = 8388608,
    PlotType = 32768,
    PlotViewName = 131072,
    PlotViewportBorders = 64,
    PlotWindowArea = 65536,
    PrintLineWeights = 2097152,
    Scale = 262144,
    ScaleLineWeights = 1048576,
    ShadePlot = 4096,
    ShadePlotCustomDpi = 16384,
    ShadePlotResLevel = 8192,
    ShowPlotStyles = 256
}

public delegate void PageCancelledEventHandler(object sender, EventArgs e);
/// <summary>
/// CanceledByCaller is 1 here but 3 in SheetCancelStatus. Casting one enum to the other would
/// therefore change the meaning.
/// </summary>
public enum PlotCancelStatus
{
    CanceledByCaller = 1,
    CanceledByCancelAllButton = 2,
    Continue = 0
}

public delegate void PlotCancelledEventHandler(object sender, EventArgs e);
/// <summary>
/// DialogTitle through CancelJobButtonMessage fill 0..9. MessageCount = 10 equals the number of
/// those indices, so it bounds a loop or array rather than naming a message.
/// </summary>
public enum PlotMessageIndex
{
    CancelJobButtonMessage = 9,
    CancelSheetButtonMessage = 8,
    DialogTitle = 0,
    MessageCanceling = 6,
    MessageCancelingCurrent = 7,
    MessageCount = 10,
    SheetName = 1,
    SheetNameToolTip = 2,
    SheetProgressCaption = 4,
    SheetSetProgressCaption = 5,
    Status = 3
}

public enum PlotToFileCapability
{
    MustPlotToFile = 2,
    NoPlotToFile = 0,
    PlotToFileAllowed = 1
}

public enum PlotType
{
    BackgroundPackaging = 2,
    BackgroundPlot = 3,
    Plot = 0,
    Preview = 1
}

public enum PreviewEndPlotStatus
{
    Cancel = 2,
    Next = 3,
    Normal = 0,
    Plot = 1,
    Previous = 4
}

/// <summary>
/// Unlike PreviewEndPlotStatus, these values are the bits 1, 2 and 4, so they can be combined.
/// </summary>
public enum PreviewEngineFlags
{
    NextSheet = 2,
    Plot = 1,
    PreviousSheet = 4
}

public enum ProcessPlotState
{
    BackgroundPlotting = 2,
    ForegroundPlotting = 1,
    NotPlotting = 0
}

/// <summary>
/// All = 0 is also the default value of an unassigned RefreshCode.
/// </summary>
public enum RefreshCode
{
    All = 0,
    RefreshDevicesList = 1,
    RefreshPC3DevicesList = 4,
    RefreshStyleList = 2,
    RefreshSystemDevicesList = 3
}

public enum SheetCancelStatus
{
    CanceledByCaller = 3,
    CanceledByCancelAllButton = 2,
    CanceledByCancelButton = 1,
    Continue = 0
}

/// <summary>
/// The codes 0..6 do not group by format: DWF, DWFx and PDF members alternate with OriginalDevice =
/// 2.
/// </summary>
public enum SheetType
{
    MultiDwf = 1,
    MultiDwfx = 4,
    MultiPdf = 6,
    OriginalDevice = 2,
    SingleDwf = 0,
    SingleDwfx = 3,
    SinglePdf = 5
}

public enum StdConfiguration
{
    DefaultWindowsSysPrinter = 1,
    Dwf6ePlot = 2,
    DwfEplotOptForPlotting = 3,
    DwfEplotOptForViewing = 4,
    DWFxePlot = 8,
    NoneDevice = 0,
    PublishToWebDwf = 5,
    PublishToWebDWFx = 9,
    PublishToWebJpg = 6,
    PublishToWebPng = 7
}
