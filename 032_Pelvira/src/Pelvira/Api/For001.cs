// Members of the object API that 001 (the drawing-symbol tests) calls and no file held.

namespace Pelvira.DatabaseServices
{
    public partial class McDbObject
    {
        /// <summary>Hands the object's changes to its document.</summary>
        public void Update() => McObjectManager.UpdateObject(this);
    }
}

namespace Pelvira.Symbols
{
    using System.Collections.Generic;
    using Pelvira.Geometry;

    // The symbol properties the 001 create tests set, kept with the object (the native symbol
    // entity is a plain stand-in); each symbol is added to the document by the caller.
    public partial class McBaseLeader
    {
        /// <summary>
        /// The parameterless constructor passes a null native pointer to the pointer constructor.
        /// Each Leader property below calls it, so every symbol gets its own McBaseLeader instance
        /// rather than a shared one.
        /// </summary>
        internal unsafe McBaseLeader() : this((IMcBaseLeader*)null) { }

        /// <summary>Adds a leader segment from start to end.</summary>
        public unsafe McBLSegment AddSegment(Point3d start, Point3d end) => new McBLSegment((IMcBaseLeader*)null, -1) { Start = start, End = end };

        public void SetArrows(Arrows type, double size) { }
    }

    public partial class McBLSegment
    {
        /// <summary>
        /// AddSegment sets Start and End through its object initializer. It builds the segment with
        /// a null leader pointer and index -1, so these two properties are the only record of the
        /// segment's ends.
        /// </summary>
        public Point3d Start { get; set; }
        public Point3d End { get; set; }
    }

    public partial class McNote
    {
        public McNote() { }
        /// <summary>
        /// Type, Origin, Arrow and IsDulling are plain auto-properties. Nothing here checks them
        /// against each other or against Items.
        /// </summary>
        public NoteType Type { get; set; }
        public Point3d Origin { get; set; }
        public Arrows Arrow { get; set; }
        public bool IsDulling { get; set; }
        /// <summary>
        /// The collection is created with the note and the property is get-only. Callers therefore
        /// add units to it and cannot replace it, and each McNote holds a separate collection.
        /// </summary>
        public McNoteUnit.McNoteUnitCollection Items { get; } = new McNoteUnit.McNoteUnitCollection();
        /// <summary>
        /// The leader is created with the note and cannot be swapped. Its segments are made through
        /// its AddSegment call.
        /// </summary>
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McNoteChain
    {
        public McNoteChain() { }
        public Point3d Origin { get; set; }
        public HorizTextAlign Align { get; set; }
        public Arrows Arrow { get; set; }
        /// <summary>
        /// FirstLine and SecondLine stay null until set, because no initializer gives them an empty
        /// string.
        /// </summary>
        public string FirstLine { get; set; }
        public string SecondLine { get; set; }
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McNoteComb
    {
        public McNoteComb() { }
        public Point3d Start { get; set; }
        public Point3d End { get; set; }
        public HorizTextAlign Align { get; set; }
        public Arrows Arrow { get; set; }
        public string FirstLine { get; set; }
        public string SecondLine { get; set; }
        /// <summary>
        /// The step is stored as given, with no range or sign check.
        /// </summary>
        public double LineAngleStep { get; set; }
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McNoteKnot
    {
        public McNoteKnot() { }
        public Point3d Center { get; set; }
        public Point3d Rack { get; set; }
        /// <summary>
        /// The radii and DAngl are stored independently. No code here ties them to Center or Rack
        /// or recomputes one from another.
        /// </summary>
        public double XRadius { get; set; }
        public double YRadius { get; set; }
        public double DAngl { get; set; }
        public HorizTextAlign Align { get; set; }
        /// <summary>
        /// Knot, Note and Sheet are free text here. Contrast McEntityVS.Sheet, which is an int.
        /// </summary>
        public string Knot { get; set; }
        public string Note { get; set; }
        public string Sheet { get; set; }
    }

    public partial class McNoteMultilayer
    {
        public McNoteMultilayer() { }
        public Point3d Start { get; set; }
        public Point3d End { get; set; }
        public Arrows Arrow { get; set; }
        public bool IsOnUpCorner { get; set; }
        public bool IsVerticalLine { get; set; }
        /// <summary>
        /// Units follows the same pattern as McNote.Items: it is created per object and get-only,
        /// and is filled by adding rather than assigning.
        /// </summary>
        public McNoteUnit.McNoteUnitCollection Units { get; } = new McNoteUnit.McNoteUnitCollection();
    }

    public partial class McNotePosition
    {
        public McNotePosition() { }
        public Point3d Origin { get; set; }
        public HorizTextAlign Align { get; set; }
        public Arrows Arrow { get; set; }
        public string FirstLine { get; set; }
        public string SecondLine { get; set; }
        public double LeaderAngleStep { get; set; }
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McNoteSecant
    {
        public McNoteSecant() { }
        public Point3d FirstPnt { get; set; }
        public Point3d SecondPnt { get; set; }
        public Point3d Rack { get; set; }
        public HorizTextAlign Align { get; set; }
        public string Knot { get; set; }
        public string Note { get; set; }
        public string Sheet { get; set; }
    }

    public partial class McEntityVS
    {
        /// <summary>
        /// These four members are shared by the view symbols that derive from McEntityVS, such as
        /// McEntityView. Sheet is an int here, while McNoteKnot and McNoteSecant keep Sheet as a
        /// string.
        /// </summary>
        public string Word { get; set; }
        public string Index { get; set; }
        public string Zone { get; set; }
        public int Sheet { get; set; }
    }

    public partial class McNoteVS
    {
        public McNoteVS() { }
        public TypesViews Type { get; set; }
        public Point3d Center { get; set; }
        public Point3d Rack { get; set; }
        /// <summary>
        /// DrawRack is a separate flag. Rack keeps its value whether or not this flag is set.
        /// </summary>
        public bool DrawRack { get; set; }
        public double XRadius { get; set; }
        public double YRadius { get; set; }
    }

    public partial class McSymbolVS
    {
        public McSymbolVS() { }
        public VSTypesType Type { get; set; }
        public Point3d Origin { get; set; }
        /// <summary>
        /// LScale is kept as text and is not parsed into a number.
        /// </summary>
        public string LScale { get; set; }
        public bool IsTurned { get; set; }
        public bool IsUnfolded { get; set; }
    }

    public partial class McSectionVS
    {
        public McSectionVS() { }
        /// <summary>
        /// Dir is an unconstrained int, and any value is accepted.
        /// </summary>
        public int Dir { get; set; }
        public double Len { get; set; }
        public bool IsSection { get; set; }
    }

    public partial class McRoughness
    {
        public McRoughness() { }
        public Point3d Origin { get; set; }
        /// <summary>
        /// Type is a bare int here. McOldRoughness adds a separate DirectionType enum beside its
        /// own int Type.
        /// </summary>
        public int Type { get; set; }
        public double Angle { get; set; }
        public double RackLen { get; set; }
        /// <summary>
        /// RougPos is stored as given. Nothing relates it to RackLen or Angle.
        /// </summary>
        public double RougPos { get; set; }
        public Arrows Arrow { get; set; }
        public string FirstParam { get; set; }
        public string SecondParam { get; set; }
        public string ThirdParam { get; set; }
        public string Method { get; set; }
        public string Allowance { get; set; }
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McOldRoughness
    {
        public McOldRoughness() { }
        public Point3d Origin { get; set; }
        public int Type { get; set; }
        public EDirectionType DirectionType { get; set; }
        public double Angle { get; set; }
        public double RackLen { get; set; }
        /// <summary>
        /// SurfPos is this class's counterpart to McRoughness.RougPos. The two classes share no
        /// base here, so values are copied field by field.
        /// </summary>
        public double SurfPos { get; set; }
        public string FirstParam { get; set; }
        public string SecondParam { get; set; }
        public string ProcessingMethod { get; set; }
        public string BaseLength { get; set; }
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McTolerance
    {
        public McTolerance() { }
        public Point3d Origin { get; set; }
        public string UpperText { get; set; }
        /// <summary>
        /// The tolerance owns its leader, as the notes do, and the leader is created together with
        /// the object.
        /// </summary>
        public McBaseLeader Leader { get; } = new McBaseLeader();

        public partial class TToleranceUnit
        {
            /// <summary>
            /// A nested unit keeps only its text value.
            /// </summary>
            public string Value { get; set; }
        }
    }

    public partial class McDatumIdentifier
    {
        public McDatumIdentifier() { }
        /// <summary>
        /// All three points are stored as set. MiddlePoint is not derived from ObjectPoint or
        /// SignPoint.
        /// </summary>
        public Point3d ObjectPoint { get; set; }
        public Point3d MiddlePoint { get; set; }
        public Point3d SignPoint { get; set; }
    }

    public partial class McMark
    {
        public McMark() { }
        public Point3d Origin { get; set; }
        /// <summary>
        /// Mark and Point are independent flags, so both may be true at once.
        /// </summary>
        public bool Mark { get; set; }
        public bool Point { get; set; }
        public string Contents { get; set; }
        public string Method { get; set; }
        public McBaseLeader Leader { get; } = new McBaseLeader();
    }

    public partial class McHoleFill
    {
        public McHoleFill() { }
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double ThreadRadiusInc { get; set; }
        /// <summary>
        /// CenterMark takes a CenterMarkName value, while the other members of this class are text,
        /// points or doubles.
        /// </summary>
        public CenterMarkName CenterMark { get; set; }
        public string Number { get; set; }
        public string Description { get; set; }
        public string StandardName { get; set; }
        public string Roughness { get; set; }
    }

    public partial class McCoordSystem
    {
        public McCoordSystem() { }
        public Point3d Origin { get; set; }
        public double Angle { get; set; }
        public bool Cartesian { get; set; }
        public string Name { get; set; }
        public bool ShowCoordSystem { get; set; }
        public bool ShowOriginIndicator { get; set; }
        /// <summary>
        /// CreateTable and NumberHoles return without touching any property. Origin, Angle, Name
        /// and the two Show flags read back unchanged after either call.
        /// </summary>
        public void CreateTable(TableTypes type) { }
        public void NumberHoles(bool renumber) { }
    }

    public partial class McConeAngle
    {
        public McConeAngle() { }
        public ConeType Type { get; set; }
        public ConeView View { get; set; }
        public Point3d Position { get; set; }
        public Point3d TextPos { get; set; }
        public Vector3d Direction { get; set; }
        /// <summary>
        /// Here Leader is a bool, unlike the McBaseLeader objects owned by the note symbols.
        /// </summary>
        public bool Leader { get; set; }
        public bool RightToLeft { get; set; }
    }

    public partial class McConnectionFix
    {
        public McConnectionFix() { }
        public FixTypes FixType { get; set; }
        public Point3d BasePoint { get; set; }
        public Point3d BreakPoint { get; set; }
        public Point3d FixPoint { get; set; }
        public bool Boundary { get; set; }
    }

    public partial class McWeldJoint
    {
        public McWeldJoint() { }
        public WeldJointTypes JointType { get; set; }
        public WeldPartPreparationTypes PreparationType { get; set; }
        public WeldSeamTypes SeamType { get; set; }
        /// <summary>
        /// The overlay enum is written with its full namespace, which the usings of this block do
        /// not cover.
        /// </summary>
        public Pelvira.Constants.ObjectOverlays.OverlayOptionsEnum OverlayOptions { get; set; }
        /// <summary>
        /// The list is created per joint and is get-only. Callers add geometry to it and cannot
        /// assign a new list.
        /// </summary>
        public List<EntityGeometry> BeforeCutGeometry { get; } = new List<EntityGeometry>();
    }
}

namespace Pelvira.Symbols
{
    using Pelvira.Geometry;

    /// <summary>A view-direction symbol (arrow with its letter), on the view symbol base.</summary>
    public class McEntityView : McEntityVS
    {
        /// <summary>
        /// Origin and Angle sit beside the inherited Word, Index, Zone and Sheet of McEntityVS.
        /// </summary>
        public Point3d Origin { get; set; }
        public double Angle { get; set; }
    }
}

namespace Pelvira.Objects
{
    using Pelvira.Geometry;

    // The placement and view settings the 001 library tests copy from one object to another; the
    // parts database behind Initialize/Implementation is the engine's (none here).
    public partial class McParametricObject
    {
        public McParametricObject() { }
        public Point3d Origin { get; set; }
        public Vector3d Direction { get; set; }
        /// <summary>
        /// ViewInXY and RealView are separate ViewType values. Setting one does not change the
        /// other.
        /// </summary>
        public ViewType ViewInXY { get; set; }
        public ViewType RealView { get; set; }
        public bool DimensionView { get; set; }
        public bool SectionView { get; set; }
        public bool SimpleView { get; set; }
        public bool LocalizedImplementation { get; set; }
        /// <summary>
        /// Implementation and ElementID have private setters. Only SetImplementationAndProcess and
        /// Initialize below write them.
        /// </summary>
        public string Implementation { get; private set; }
        public long ElementID { get; private set; }
        /// <summary>
        /// Initialize only records the id. For example, Initialize(42) makes ElementID 42 and
        /// leaves Implementation as it was, which is null until it is first set.
        /// </summary>
        public void Initialize(long elementId) => ElementID = elementId;
        /// <summary>
        /// The string is stored as given, with no lookup or processing of its content.
        /// </summary>
        public void SetImplementationAndProcess(string implementation) => Implementation = implementation;
        /// <summary>
        /// Change returns false for every value and every recalc flag, and leaves all properties as
        /// they were. InvalidateView likewise changes nothing.
        /// </summary>
        public bool Change(ExValue value, bool recalc) => false;
        public void InvalidateView() { }
    }
}

namespace Pelvira.DataServices
{
    using System.Collections.Generic;

    // The parts database is the engine's: no connection opens here, and a table has no columns.
    public partial class Connection
    {
        /// <summary>
        /// IsOpen is always false. Any caller that checks it before querying takes its not-open
        /// branch.
        /// </summary>
        public bool IsOpen => false;
    }

    public partial class Element
    {
        /// <summary>
        /// ID is always 0, whatever element this is.
        /// </summary>
        public long ID => 0;
        /// <summary>
        /// Each call returns a new empty array rather than null. A foreach over the result runs
        /// zero times.
        /// </summary>
        public IEnumerable<DBTable> GetDataTables() => new DBTable[0];
    }

    public partial class DBTable
    {
        /// <summary>
        /// Because ColumnCount is 0, a loop bounded by it never calls getColData. Called directly,
        /// getColData returns null for any column index, and SortBy leaves the table as it is.
        /// </summary>
        public int ColumnCount => 0;
        public void SortBy(int column) { }
        public DBTableColumnInfo getColData(int column) => null;
    }
}

namespace Pelvira
{
    public partial class ExValue
    {
        /// <summary>A named value (the stand-in engine keeps none).</summary>
        public ExValue(string name, object value) : this() { }
    }
}
