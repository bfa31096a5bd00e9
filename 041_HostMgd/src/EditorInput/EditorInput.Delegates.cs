/*
 * Declares the editor-input enums, prompt and selection event delegates, and fixed-size native
 * layouts. Several enums hold single-bit values meant to be OR-ed together even without [Flags].
 * ObjectSnapMasks, PointHistoryBits, SelectionFlags and UserInputControls work this way. Others
 * are plain codes compared by equality, such as CursorType, SelectionMode, SelectionMethod,
 * PromptStatus and SamplerStatus. DragCallback links the two groups: it returns a SamplerStatus
 * and can rewrite a transform matrix through its ref parameter.
 */
using HostMgd.EditorInput;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HostMgd.EditorInput;

/// <summary>
/// These are distinct codes, not bits, listed out of numeric order. NoSpecialCursor = -1 sits below
/// the 0..11 range.
/// </summary>
public enum CursorType
{
    Crosshair = 0,
    CrosshairNoRotate = 6,
    EntitySelect = 8,
    EntitySelectNoPerspective = 10,
    Invisible = 7,
    NoSpecialCursor = -1,
    NotRotated = 3,
    Parallelogram = 9,
    PickfirstOrGrips = 11,
    RectangularCursor = 1,
    RotatedCrosshair = 5,
    RubberBand = 2,
    TargetBox = 4
}

public delegate void DeviceInputEventHandler(object sender, DeviceInputEventArgs e);
/// <summary>
/// Because xform is passed by ref, the callback can write a new matrix back to the caller, and the
/// SamplerStatus it returns reports the outcome.
/// </summary>
public delegate SamplerStatus DragCallback(Teigha.Geometry.Point3d current, ref Teigha.Geometry.Matrix3d xform);
public enum DragCursor
{
    Normal = 0,
    None = 1,
    Selection = 2
}

public delegate void DraggingEndedEventHandler(object sender, DraggingEndedEventArgs e);
public delegate void DraggingEventHandler(object sender, DraggingEventArgs e);
/// <summary>
/// Public and marked CLSCompliant(false), so it may appear in public signatures while CLS tools
/// flag it. Its 16 bytes extend past the single pointer-sized field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[CLSCompliant(false)]
[NativeCppClass]
public struct HostMgEdSSetTracker
{
    private long pTracker;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct HostMgInputContextReactor
{
    private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct HostMgInputPointMonitor
{
    private long reserved;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct HostMgSSGetFilter
{
    private long reserved;
}

/// <summary>
/// Every member is a distinct power of two from 1 to 2097152, so several modes combine with |.
/// Without [Flags], ToString on a combination prints the number instead of names.
/// </summary>
public enum ObjectSnapMasks
{
    AllowTangent = 131072,
    ApparentIntersection = 2048,
    Center = 4,
    DisablePerpendicular = 262144,
    End = 1,
    Immediate = 65536,
    Insertion = 64,
    Intersection = 32,
    Middle = 2,
    Near = 512,
    Node = 8,
    NoneOverride = 2097152,
    Perpendicular = 128,
    Quadrant = 16,
    Quick = 1024,
    RelativeCartesian = 524288,
    RelativePolar = 1048576,
    Tangent = 256
}

public enum PickPointKind
{
    InfiniteLine,
    Ray,
    LineSegment
}

public delegate void PointFilterEventHandler(object sender, PointFilterEventArgs e);
/// <summary>
/// Two members are masks over others. PickMask = 57344 is UsedPickBox | UsedObjectSnapBox |
/// PickAborted (8192 + 16384 + 32768). CoordinatePending = 458752 is XPending | YPending | ZPending
/// (65536 + 131072 + 262144). DidNotPick = 0 has no bits set, so test it with equality rather than
/// &amp;.
/// </summary>
public enum PointHistoryBits
{
    Aligned = 1024,
    AppFiltered = 2048,
    CartSnapped = 16,
    CoordinatePending = 458752,
    CyclingPoint = 64,
    DidNotPick = 0,
    ForcedPick = 4096,
    FromKeyboard = 524288,
    Gripped = 8,
    LastPoint = 4,
    NotDigitizer = 2,
    NotInteractive = 1048576,
    ObjectSnapped = 128,
    Ortho = 32,
    PickAborted = 32768,
    PickMask = 57344,
    PolarAngle = 256,
    Tablet = 1,
    UsedObjectSnapBox = 16384,
    UsedPickBox = 8192,
    XPending = 65536,
    YPending = 131072,
    ZPending = 262144
}

public delegate void PointInputEventHandler(object sender, PointInputEventArgs e);
public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);
public delegate void PromptAngleOptionsEventHandler(object sender, PromptAngleOptionsEventArgs e);
public delegate void PromptDistanceOptionsEventHandler(object sender, PromptDistanceOptionsEventArgs e);
public delegate void PromptDoubleOptionsEventHandler(object sender, PromptDoubleOptionsEventArgs e);
public delegate void PromptDoubleResultEventHandler(object sender, PromptDoubleResultEventArgs e);
public delegate void PromptEntityOptionsEventHandler(object sender, PromptEntityOptionsEventArgs e);
public delegate void PromptEntityResultEventHandler(object sender, PromptEntityResultEventArgs e);
public delegate void PromptForEntityEndingEventHandler(object sender, PromptForEntityEndingEventArgs e);
public delegate void PromptForSelectionEndingEventHandler(object sender, PromptForSelectionEndingEventArgs e);
public delegate void PromptIntegerOptionsEventHandler(object sender, PromptIntegerOptionsEventArgs e);
public delegate void PromptIntegerResultEventHandler(object sender, PromptIntegerResultEventArgs e);
public delegate void PromptKeywordOptionsEventHandler(object sender, PromptKeywordOptionsEventArgs e);
public delegate void PromptNestedEntityOptionsEventHandler(object sender, PromptNestedEntityOptionsEventArgs e);
public delegate void PromptNestedEntityResultEventHandler(object sender, PromptNestedEntityResultEventArgs e);
public delegate void PromptPointOptionsEventHandler(object sender, PromptPointOptionsEventArgs e);
public delegate void PromptPointResultEventHandler(object sender, PromptPointResultEventArgs e);
public delegate void PromptSelectionOptionsEventHandler(object sender, PromptSelectionOptionsEventArgs e);
public delegate void PromptSelectionResultEventHandler(object sender, PromptSelectionResultEventArgs e);
/// <summary>
/// Cancel, Error and Keyword are negative while the others are positive. A sign check therefore
/// separates those three from the rest, but exact comparison is needed within each group.
/// </summary>
public enum PromptStatus
{
    Cancel = -5002,
    Error = -5001,
    Keyword = -5005,
    Modeless = 5027,
    None = 5000,
    OK = 5100,
    Other = 5028
}

public delegate void PromptStringOptionsEventHandler(object sender, PromptStringOptionsEventArgs e);
public delegate void PromptStringResultEventHandler(object sender, PromptStringResultEventArgs e);
public delegate void RolloverEventHandler(object sender, RolloverEventArgs e);
/// <summary>
/// OK = 0 is the default value of any uninitialized SamplerStatus.
/// </summary>
public enum SamplerStatus
{
    OK = 0,
    NoChange = 1,
    Cancel = 2
}

public delegate void SelectionAddedEventHandler(object sender, SelectionAddedEventArgs e);
/// <summary>
/// These are single bits except Normal = 0. Testing HasFlag(Normal) is true for every value, so
/// compare Normal with ==.
/// </summary>
public enum SelectionFlags
{
    Duplicates = 2,
    FailedPickAuto = 512,
    NestedEntities = 4,
    Normal = 0,
    PickfirstSet = 32,
    PickPoints = 1,
    PreviousSet = 64,
    SinglePick = 16,
    SubEntities = 8,
    SubSelection = 128,
    Undo = 256
}

/// <summary>
/// Unavailable = -1 marks the absence of a method. The codes 0..5 are values, not bits.
/// </summary>
public enum SelectionMethod
{
    Crossing = 3,
    Fence = 4,
    NonGraphical = 0,
    PickPoint = 1,
    SubEntity = 5,
    Unavailable = -1,
    Window = 2
}

/// <summary>
/// Codes 1..15 are plain identifiers, not bits. Box = 3 equals Window | CrossingSelectionMode
/// numerically, so combining members with | yields other members.
/// </summary>
public enum SelectionMode
{
    All = 6,
    Box = 3,
    CrossingSelectionMode = 2,
    CrossingPolygon = 8,
    Entity = 5,
    Every = 11,
    Extents = 12,
    FencePolyline = 7,
    Group = 13,
    Last = 4,
    Multiple = 15,
    Pick = 10,
    Previous = 14,
    Window = 1,
    WindowPolygon = 9
}

public delegate void SelectionRemovedEventHandler(object sender, SelectionRemovedEventArgs e);
public delegate void SelectionTextInputEventHandler(object sender, SelectionTextInputEventArgs e);
/// <summary>
/// Each nonzero member is a single bit from 1 to 32768, so options combine with |. None = 0 means
/// no control bits.
/// </summary>
public enum UserInputControls
{
    None = 0,
    Accept3dCoordinates = 128,
    AcceptMouseUpAsPoint = 256,
    AcceptOtherInputString = 2048,
    AnyBlankTerminatesInput = 512,
    DoNotEchoCancelForCtrlC = 4,
    DoNotUpdateLastPoint = 8,
    GovernedByOrthoMode = 1,
    GovernedByUCSDetect = 4096,
    InitialBlankTerminatesInput = 1024,
    NoDwgLimitsChecking = 16,
    NoNegativeResponseAccepted = 64,
    NoZDirectionOrtho = 8192,
    NoZeroResponseAccepted = 32,
    NullResponseAccepted = 2,
    UseBasePointElevation = 32768
}
