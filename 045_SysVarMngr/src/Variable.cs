/*
 * Describes one system variable: its metadata is copied once from a SysVarData record at
 * construction, while its value is read and written through SysVarResourceMngr on every access.
 * The nested enums name the numeric type, flag and storage codes held in that record, and many
 * alias members share a value. Setting Value or calling Reset raises Changing before the write and
 * Changed after it, both carrying the value read just before the write.
 */
using System;

namespace SysVarMngr;
#pragma warning disable CS8695

public class Variable
{
  /// <summary>
  /// Most kRt codes sit in the 5000s and the kDxf codes use DXF group-code numbers; several names
  /// share one number (kRtVector2d and kRtPoint2d are both 5002, kRtObjectId and kRtSoftPointerId
  /// both 330), so Enum.ToString on such a value may return any of its names.
  /// </summary>
  public enum PrimaryTypeInfo
  {
    kRtNone = 5000,
    kRtDouble = 5001,
    kRtPoint2d = 5002,
    kRtInt16 = 5003,
    kRtAngle = 5004,
    kRtString = 5005,
    kRtEntName = 5006,
    kRtPickSet = 5007,
    kRtOrient = 5008,
    kRtPoint3d = 5009,
    kRtInt32 = 5010,
    kRtColor = 5011,
    kRtVoid = 5014,
    kRtListBeg = 5016,
    kRtListEnd = 5017,
    kRtDote = 5018,
    kRtNil = 5019,
    kRtDXF0 = 5020,
    kRtT = 5021,
    kRtResBuf = 5023,
    /// <summary>
    /// kRtBool and kRtInt8 equal kDxfBool and kDxfInt8 rather than a 5000-series code, and
    /// SysVarNative's parser switches on these exact numbers.
    /// </summary>
    kRtBool = 290,
    kRtInt8 = 280,
    kRtVector2d = kRtPoint2d,
    kRtVector3d = kRtPoint3d,
    kRtBinaryChunk = 310,
    kRtHandle = 320,
    kRtObjectId = 330,
    kRtSoftPointerId = 330,
    kRtHardPointerId = 340,
    kRtSoftOwnershipId = 350,
    kRtHardOwnershipId = 360,
    kDxfInvalid = -9999,
    kDxfXDictionary = -6,
    kDxfPReactors = -5,
    kDxfOperator = -4,
    kDxfXDataStart = -3,
    kDxfHeaderId = -2,
    kDxfFirstEntId = -2,
    kDxfEnd = -1,
    kDxfStart = 0,
    kDxfText = 1,
    kDxfXRefPath = 1,
    kDxfShapeName = 2,
    kDxfBlockName = 2,
    kDxfAttributeTag = 2,
    kDxfSymbolTableName = 2,
    kDxfMstyleName = 2,
    kDxfSymTableRecName = 2,
    kDxfAttributePrompt = 3,
    kDxfDimStyleName = 3,
    kDxfLinetypeProse = 3,
    kDxfTextFontFile = 3,
    kDxfDescription = 3,
    kDxfDimPostStr = 3,
    kDxfTextBigFontFile = 4,
    kDxfDimAPostStr = 4,
    kDxfCLShapeName = 4,
    kDxfSymTableRecComments = 4,
    kDxfHandle = 5,
    kDxfDimBlk = 5,
    kDxfDimBlk1 = 6,
    kDxfLinetypeName = 6,
    kDxfDimBlk2 = 7,
    kDxfTextStyleName = 7,
    kDxfLayerName = 8,
    kDxfCLShapeText = 9,
    kDxfXCoord = 10,
    kDxfYCoord = 20,
    kDxfZCoord = 30,
    kDxfElevation = 38,
    kDxfThickness = 39,
    kDxfReal = 40,
    kDxfViewportHeight = 40,
    kDxfTxtSize = 40,
    kDxfTxtStyleXScale = 41,
    kDxfViewWidth = 41,
    kDxfViewportAspect = 41,
    kDxfTxtStylePSize = 42,
    kDxfViewLensLength = 42,
    kDxfViewFrontClip = 43,
    kDxfViewBackClip = 44,
    kDxfShapeXOffset = 44,
    kDxfShapeYOffset = 45,
    kDxfViewHeight = 45,
    kDxfShapeScale = 46,
    kDxfPixelScale = 47,
    kDxfLinetypeScale = 48,
    kDxfDashLength = 49,
    kDxfMlineOffset = 49,
    kDxfLinetypeElement = 49,
    kDxfAngle = 50,
    kDxfViewportSnapAngle = 50,
    kDxfViewportTwist = 51,
    kDxfVisibility = 60,
    kDxfLayerLinetype = 61,
    kDxfColor = 62,
    kDxfHasSubentities = 66,
    kDxfViewportVisibility = 67,
    kDxfViewportActive = 68,
    kDxfViewportNumber = 69,
    kDxfInt16 = 70,
    kDxfViewMode = 71,
    kDxfCircleSides = 72,
    kDxfViewportZoom = 73,
    kDxfViewportIcon = 74,
    kDxfViewportSnap = 75,
    kDxfViewportGrid = 76,
    kDxfViewportSnapStyle = 77,
    kDxfViewportSnapPair = 78,
    kDxfRegAppFlags = 71,
    kDxfTxtStyleFlags = 71,
    kDxfLinetypeAlign = 72,
    kDxfLinetypePDC = 73,
    kDxfInt32 = 90,
    kDxfSubclass = 100,
    kDxfEmbeddedObjectStart = 101,
    kDxfControlString = 102,
    kDxfDimVarHandle = 105,
    kDxfUCSOrg = 110,
    kDxfUCSOriX = 111,
    kDxfUCSOriY = 112,
    kDxfXReal = 140,
    kDxfInt64 = 160,
    kDxfXInt16 = 170,
    kDxfNormalX = 210,
    kDxfNormalY = 220,
    kDxfNormalZ = 230,
    kDxfXXInt16 = 270,
    kDxfInt8 = 280,
    kDxfRenderMode = 281,
    kDxfBool = 290,
    kDxfXTextString = 300,
    kDxfBinaryChunk = 310,
    kDxfArbHandle = 320,
    kDxfSoftPointerId = 330,
    kDxfHardPointerId = 340,
    kDxfSoftOwnershipId = 350,
    kDxfHardOwnershipId = 360,
    kDxfLineWeight = 370,
    kDxfPlotStyleNameType = 380,
    kDxfPlotStyleNameId = 390,
    kDxfXXXInt16 = 400,
    kDxfLayoutName = 410,
    kDxfComment = 999,
    kDxfXdAsciiString = 1000,
    kDxfRegAppName = 1001,
    kDxfXdControlString = 1002,
    kDxfXdLayerName = 1003,
    kDxfXdBinaryChunk = 1004,
    kDxfXdHandle = 1005,
    kDxfXdXCoord = 1010,
    kDxfXdYCoord = 1020,
    kDxfXdZCoord = 1030,
    kDxfXdWorldXCoord = 1011,
    kDxfXdWorldYCoord = 1021,
    kDxfXdWorldZCoord = 1031,
    kDxfXdWorldXDisp = 1012,
    kDxfXdWorldYDisp = 1022,
    kDxfXdWorldZDisp = 1032,
    kDxfXdWorldXDir = 1013,
    kDxfXdWorldYDir = 1023,
    kDxfXdWorldZDir = 1033,
    kDxfXdReal = 1040,
    kDxfXdDist = 1041,
    kDxfXdScale = 1042,
    kDxfXdInteger16 = 1070,
    kDxfXdInteger32 = 1071
    ,
    // The names 010_SystemVariable gives these codes.
    None = kRtNone, Real = kRtDouble, Point2d = kRtPoint2d, Integer16 = kRtInt16, Angle_rad = kRtAngle,
    String = kRtString, Angle_rad_360 = kRtOrient, Point3d = kRtPoint3d, Integer32 = kRtInt32,
    Point3d_Paper = kRtColor, Switch = kRtBool, Integer8U = kRtInt8, Integer = kDxfInt16, Long = kDxfInt32,
    Integer64 = kDxfInt64
  }

  /// <summary>
  /// None to UnitlessReal run 0 to 6 with Last equal to UnitlessReal; the named kinds from LineType
  /// onward start at 256.
  /// </summary>
  public enum SecondaryTypeInfo
  {
    None,
    Boolean,
    SymbolName,
    Area,
    Distance,
    Angle,
    UnitlessReal,
    Last = 6,
    LineType = 256,
    Layer = 257,
    DimStyle = 258,
    TextStyle = 259,
    MLineStyle = 260,
    TableStyle = 261,
    MLeaderStyle = 262,
    DetailViewStyle = 263,
    PlotStyle = 264,
    SectionViewStyle = 265,
    Material = 266,
    Layout = 267,
    VisualStyle = 268,
    Block = 269,
    UCS = 270,
    Viewport = 271,
    LineWeight = 272,
    TimeZone = 273,
    DateTime = 274,
    Ticks = 276,
    Scale = 277,
    Color = 278,
    String = 279,
    ZeroSuppression = 280,
    Transparency = 281,
    FileName = 282,
    FilePath = 283,
    UInt = 284
    ,
    // The names 010_SystemVariable gives these codes.
    FanAngle = Angle, LineType_ByAC = LineType, Layer_ByAC = Layer, DimStyle_ByAC = DimStyle,
    TextStyle_ByAC = TextStyle, MLineStyle_ByAC = MLineStyle, TableStyle_ByAC = TableStyle,
    MLeaderStyle_ByAC = MLeaderStyle, DetailViewStyle_ByAC = DetailViewStyle, PlotStyle_ByAC = PlotStyle,
    SectionViewStyle_ByAC = SectionViewStyle, Material_ByAC = Material, Layout_ByAC = Layout,
    VisualStyle_ByAC = VisualStyle, Block_ByAC = Block, UCS_ByAC = UCS, Viewport_ByAC = Viewport,
    DateTime_AsInt64 = DateTime, Ticks_AsInt64 = Ticks, Color_ByAC = Color, kColor = Color,
    ColorAutoCADEntity = Color, EmptyString = String, ZeroSuppressionMask = ZeroSuppression,
    ExistingFilePath = FileName, ExistingOrNewFilePath = FilePath, AdditionalLUnits = UInt,
    // Value-list kinds 010's editor names by the codes 257-271 they share with the symbol kinds.
    VersionNumber = 257, LayoutTabMode, ArchitectureLayersMode, AttributeVisibility, AttributeDuplication,
    /// <summary>
    /// Members without an explicit value count up from VersionNumber = 257, so AttributeMode is 262
    /// and DigitalSignatureMode 271; each equals a symbol kind (AttributeMode equals MLeaderStyle),
    /// and inserting a name in this run shifts every later one.
    /// </summary>
    AttributeMode, GraphicsOcclusionCulling, GraphicsDisplayResolution, GraphicsDevice, GraphicsLegacy,
    FeatureExclusion, ShxTextPlaceholder, SaveFormatSetting, FrameShowHideControl, DigitalSignatureMode,
    // A signed 32-bit value: 010's bit-mask editor takes its negative entries as values, not as inversion.
    SInt32 = 285
  }

  /// <summary>
  /// Bit flags combined with OR, e.g. ByLayer | ByBlock is 1024 + 2048 = 3072; because aliases
  /// share bits, test a flag by masking rather than by comparing names.
  /// </summary>
  public enum TypeFlagsInfo
  {
    None = 0,
    SpacesAllowed = 1,
    DotMeansEmpty = 2,
    NoUndo = 4,
    Chatty = 8,
    BitMask = 256,
    UseCurrent = 512,
    ByLayer = 1024,
    ByBlock = 2048,
    ByDefault = 4096,
    ByEntity = 8192,
    ColorIndexOnly = 16384,
    ColorNone257 = 32768,
    ColorRGBOnly = 65536,
    ColorBGR = 131072,
    ColorEntity257 = 262144
    ,
    // The names 010_SystemVariable gives these flags; NoneColor ("." for no colour) has no flag of its own here.
    ByEntity2 = ColorEntity257, NoneColor2 = ColorNone257, IndexOnly = ColorRGBOnly, RGBReversed = ColorBGR,
    /// <summary>
    /// NoneColor is the only alias with its own bit, 2^19, above every other flag.
    /// </summary>
    NoneColor = 524288
  }

  /// <summary>
  /// Values 0 to 4; the aliases only rename these five, and the cast from the stored int is not
  /// range-checked, so an out-of-range number survives as an unnamed value.
  /// </summary>
  public enum StorageType
  {
    PerSession,
    PerUser,
    PerProfile,
    PerDatabase,
    PerViewport
    ,
    // The names 010_SystemVariable gives these kinds of storage.
    Session = PerSession, ForSession = PerSession, Registry = PerUser, Database = PerProfile,
    ForSessionInRegistry = PerProfile, Drawing = PerDatabase, Config = PerViewport, PseudoInDrawing = PerViewport
  }

  /// <summary>
  /// Mutable pair of integer bounds; the parameterless constructor spans every int, -2147483648 to
  /// 2147483647.
  /// </summary>
  public sealed class RangeInfo
  {
    private int lower;

    private int upper;

    public int LowerBound
    {
      get => lower;
      set => lower = value;
    }

    public int UpperBound
    {
      get => upper;
      set => upper = value;
    }

    public RangeInfo(int lb, int ub)
    {
      lower = lb;
      upper = ub;
    }

    public RangeInfo()
    {
      lower = int.MinValue;
      upper = int.MaxValue;
    }
  }

  /// <summary>
  /// These fields are set only in the constructor; when no SysVarData is found they keep their
  /// defaults: null range and values, SecondaryTypeInfo.None, StorageType.PerSession and flags 0.
  /// </summary>
  private string name;
  private bool isReadOnly;
  private short primaryType;
  private RangeInfo range;
  private SecondaryTypeInfo secondaryType;
  private StorageType storage;
  private int typeFlags;
  private object[] values;

  public bool IsReadOnly => isReadOnly;
  public string Name => name;
  public short PrimaryType => primaryType;
  public RangeInfo Range => range;
  public SecondaryTypeInfo SecondaryType => secondaryType;
  public StorageType Storage => storage;
  public int TypeFlags => typeFlags;

  /// <summary>
  /// Not cached: each get asks SysVarResourceMngr for the live value.
  /// </summary>
  public object Value
  {
    get => SysVarResourceMngr.GetVariableValue(name);
    set
    {
      // Reads the current value first so Changing handlers see old and new values; false here
      // versus true in Reset lets handlers tell an assignment from a reset.
      VariableChangingEventArgs args = new VariableChangingEventArgs(SysVarResourceMngr.GetVariableValue(name), value, false);
      Changing?.Invoke(this, args);
      // If this write throws, Changed is not raised although Changing already was.
      SysVarResourceMngr.SetVariableValue(name, value);
      // Changed reports the old value captured in args before the write, not a fresh read.
      VariableChangedEventArgs e = new VariableChangedEventArgs(args.OldValue, value);
      Changed?.Invoke(this, e);
    }
  }

  /// <summary>
  /// Returns the stored array itself, so element changes are seen by every caller; it is null when
  /// no SysVarData was found.
  /// </summary>
  public object[] AvailableValues => values;
  public object InitialValue => SysVarResourceMngr.GetVariableInitValue(name);

  public Variable(string name)
  {
    this.name = name;
    // The defaults 5001 (kRtDouble) and read-only apply only when no SysVarData exists for the
    // name.
    primaryType = 5001;
    isReadOnly = true;
    SysVarData sysVarData = SysVarResourceMngr.GetSysVarData(name);
    if (sysVarData != null)
    {
      // TypeId is narrowed to short, so a number outside -32768 to 32767 wraps.
      primaryType = (short)sysVarData.TypeId;
      isReadOnly = sysVarData.ReadOnly;
      range = null;
      int valueMax;
      int valueMin = sysVarData.ValueMin;
      valueMax = sysVarData.ValueMax;
      // int.MaxValue as minimum or int.MinValue as maximum leaves Range null: ValueMin 0 and
      // ValueMax 4 give RangeInfo(0, 4), while ValueMin int.MaxValue gives no range.
      if (valueMin != int.MaxValue && valueMax != int.MinValue)
      {
        range = new RangeInfo(valueMin, valueMax);
      }

      // These casts are not checked against the enums' named values.
      secondaryType = (SecondaryTypeInfo)sysVarData.SecType;
      storage = (StorageType)sysVarData.Storage;
      typeFlags = sysVarData.TypeFlags;
      values = sysVarData.Values;
    }
  }

  /// <summary>
  /// Same event sequence as the Value setter, but writes the initial value from SysVarResourceMngr
  /// and marks the change as a reset.
  /// </summary>
  public void Reset()
  {
    object initVal = SysVarResourceMngr.GetVariableInitValue(name);
    VariableChangingEventArgs args = new VariableChangingEventArgs(SysVarResourceMngr.GetVariableValue(name), initVal, true);
    Changing?.Invoke(this, args);
    SysVarResourceMngr.SetVariableValue(name, initVal);
    VariableChangedEventArgs e = new VariableChangedEventArgs(args.OldValue, initVal);
    Changed?.Invoke(this, e);
  }

  public event VariableChangedEventHandler Changed;

  public event VariableChangingEventHandler Changing;
}
#pragma warning restore CS8695
