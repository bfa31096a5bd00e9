/*
 * Holds plain data records for BIM and IFC content, plus thin managed handles onto native BIM
 * objects. ArchMaterial entries and four string-keyed property dictionaries are grouped in
 * ArchData. An McNetIfcNode carries an ArchData next to its Guid, name, IFC type string, handle
 * and a list of integer child indices, and McIfcNodeDescriptor locates a node by document id, file
 * path and node Guid. McBimAccess resolves a native interface pointer on first use through a
 * temporary NativeBimAccessRef, caches it, and drops the cache on mcs_reset. Static string tables
 * supply lowercase IFC type names, a folder-structure key and a command name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
#pragma warning disable 1591
namespace Pelvira.BimAccess
{
    /// <summary>
    /// Mutable record of a material's name, width and color. No member validates its input, so
    /// negative widths or null names are stored as given.
    /// </summary>
    public class ArchMaterial
    {
        private string _Name;
        private double _Width;
        private Color _Color;

        public ArchMaterial(string name, double width, Color color)
        {
            _Name = name;
            _Width = width;
            _Color = color;
        }

        /// <summary>
        /// The default material has an empty name, zero width and black, so a reader of an unset
        /// material never gets a null name.
        /// </summary>
        public ArchMaterial()
        {
            _Name = "";
            _Width = 0.0;
            _Color = Color.Black;
        }

        public string Name
        { 
            get { return _Name; }
            set { _Name = value; }
        }
        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }
        public Color Color
        {
            get { return _Color; }
            set  { _Color = value; }
        }
    }

    /// <summary>
    /// Each container is created once in the constructor and exposed only through getters. Callers
    /// can change the contents but cannot swap or null the containers. Values are typed as object,
    /// so readers must cast them to the expected type.
    /// </summary>
    public class ArchData
    {
        Dictionary<string, object> _ProjectProperties;
        Dictionary<string, object> _ObjectProperties;
        Dictionary<string, object> _PositionProperties;
        Dictionary<string, object> _StyleProperties;
        List<ArchMaterial> _Materials;

        public ArchData()
        {
            _ProjectProperties = new Dictionary<string, object>();
            _ObjectProperties = new Dictionary<string, object>();
            _PositionProperties = new Dictionary<string, object>();
            _StyleProperties = new Dictionary<string, object>();
            _Materials = new List<ArchMaterial>();
        }

        /// <summary>
        /// Returned as IDictionary, so calling Add with an existing key throws ArgumentException,
        /// while the indexer overwrites that key's value.
        /// </summary>
        public IDictionary<string, object> ProjectProperties
        {
            get { return _ProjectProperties; }
        }

        public IDictionary<string, object> ObjectProperties
        {
            get { return _ObjectProperties; }
        }

        public IDictionary<string, object> PositionProperties
        {
            get { return _PositionProperties; }
        }

        public IDictionary<string, object> StyleProperties
        {
            get { return _StyleProperties; }
        }

        /// <summary>
        /// The backing List keeps insertion order and accepts duplicate or null materials.
        /// </summary>
        public ICollection<ArchMaterial> Materials
        {
            get { return _Materials; }
        }
    }

    /// <summary>
    /// The defaults are an empty Guid, empty strings, an empty child list, handle 0 and a null
    /// Architecture. Readers must null-check Architecture before touching its dictionaries.
    /// </summary>
    public class McNetIfcNode
    {
        Guid  _Id;
        string _Name;
        string _IfcStrType;
        List<int> _ChildrenIndices;
        long _Handle;
        ArchData _ArchData;

        public McNetIfcNode()
        {
            _Id = Guid.Empty;
            _Name = "";
            _IfcStrType = "";
            _ChildrenIndices = new List<int>();
            _Handle = 0;
            _ArchData = null;
        }

         public Guid Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string IfcType
        {
            get { return _IfcStrType; }
            set { _IfcStrType = value; }
        }

        /// <summary>
        /// The setter swaps the list instance, so anyone still holding the old list stops seeing
        /// updates. A null value is stored without any check.
        /// </summary>
        public List<int> ChildrenIndices
        {
            get { return _ChildrenIndices; }
            set { _ChildrenIndices = value; }
        }

        public long Handle
        {
            get { return _Handle; }
            set { _Handle = value; }
        }

        public ArchData Architecture
        {
            get { return _ArchData; }
            set { _ArchData = value; }
        }


    }
    

    /// <summary>
    /// The default constructor marks every part as unset: McObjectId.Null, Guid.Empty and an empty
    /// path.
    /// </summary>
    public class McIfcNodeDescriptor
    {
        McObjectId _IdDoc;
        String _IfcFilepath;
        System.Guid _IdNode;


        public McIfcNodeDescriptor(McObjectId idDoc, string IfcFilepath, Guid idNode)
        {
            _IdDoc = idDoc;
            _IdNode = idNode;
            _IfcFilepath = IfcFilepath;
        }

        public McIfcNodeDescriptor()
        {          
            McObjectId nullId = McObjectId.Null;
            _IdDoc = nullId;
            _IdNode = System.Guid.Empty;
            _IfcFilepath = "";
        }

        public McObjectId IdDoc
        {
            get { return _IdDoc; }
            set { _IdDoc = value; }
        }


        public string IfcFilepath
        {
            get { return _IfcFilepath; }
            set { _IfcFilepath = value; }
        }


        public Guid IdNode
        {
            get { return _IdNode; }
            set { _IdNode = value; }
        }
    }

    public sealed partial class McDynamicBimAccess
    {

    }

    /// <summary>
    /// Exposes read-only views of fields that are set outside the shown members. DisplayName
    /// returns the same string as Name.
    /// </summary>
    public class McBimDynPropertyImpl : McDynamicProperty
    {
        string _Name;
        string _Category;
        object _Value;
        bool _IsReadOnly;
        long _PropertyID;
        McIfcNodeDescriptor _Descriptor;

        public override object GetValue()
        {
            return _Value;
        }

        public override string Name
        {
            get { return _Name; }
        }

        public override string DisplayName
        {
            get { return _Name; }
        }

        public override string Category
        {
            get { return _Category; }
        }

        public override bool IsReadOnly
        {
            get { return _IsReadOnly; }
        }

        /// <summary>
        /// The type comes from the stored value at run time, so a null value throws
        /// NullReferenceException here. For example, a boxed 2.5 reports System.Double.
        /// </summary>
        public override Type PropertyType
        {
            get { return _Value.GetType(); }
        }

        public long PropertyID
        {
            get { return _PropertyID; }
        }
    }

	public partial class McBimAccess : McObject
	{
		/// <summary>
		/// NonSerialized keeps the raw native pointer out of any serialized state of the object.
		/// </summary>
		[NonSerialized()]
        unsafe internal IMcBimAccess* m_pClass;

        /// <summary>
        /// On first call this wraps GetIntPtr as an IUnknown* in a NativeBimAccessRef and copies
        /// the ref's pointer into m_pClass through the implicit conversion. The using block then
        /// disposes the temporary ref. Later calls return the cached pointer until mcs_reset clears
        /// it.
        /// </summary>
        unsafe internal IMcBimAccess* GetImpObj() 
        { 
            if (m_pClass == null)
                using (var p = new NativeBimAccessRef((IUnknown*)GetIntPtr()))
                    m_pClass = p;
            return m_pClass;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(
	        [MarshalAs(UnmanagedType.I1)] bool bCallFromDispose )
        {
	        // Clearing the cache before the base reset makes the next GetImpObj resolve the
	        // pointer again instead of reusing the old one.
	        m_pClass = null;
	        base.mcs_reset(bCallFromDispose);
        }
	};

    /// <summary>
    /// Type-name constants are all lowercase, for example "ifcbuildingstorey" for a storey. The
    /// backing fields are not readonly, but only getters expose them.
    /// </summary>
    public class IfcCommonTypeName
    {
        public static string IfcProject { get { return _ifcProject; } }
        public static string IfcSite { get { return _ifcSite; } }
        public static string IfcBuilding { get { return _ifcBuilding; } }
        public static string IfcStorey { get { return _ifcStorey; } }
        public static string IfcSpace { get { return _ifcSpace; } }
        public static string IfcSpaceBoundary { get { return _ifcSpaceBoundary; } }
        public static string IfcOpeningElement { get { return _ifcOpeningElement; } }

        public static string Window { get { return _window; } }
        public static string Door { get { return _door; } }
        public static string Column { get { return _column; } }
        public static string Slab { get { return _slab; } }
        public static string Wall { get { return _wall; } }
        public static string Stair { get { return _stair; } }
        public static string Space { get { return _space; } }
        public static string Roof { get { return _roof; } }

        private static string _ifcProject = "ifcproject";
        private static string _ifcSite = "ifcsite";
        private static string _ifcBuilding = "ifcbuilding";
        private static string _ifcStorey = "ifcbuildingstorey";
        private static string _ifcSpace = "ifcspace";
        private static string _ifcSpaceBoundary = "ifcrelspaceboundary";
        private static string _ifcOpeningElement = "ifcopeningelement";

        private static string _window = "window";
        private static string _door = "door";
        private static string _column = "column";
        private static string _slab = "slab";
        private static string _wall = "wall";
        private static string _stair = "stair";
        private static string _space = "space";
        private static string _roof = "roof";
    }

    public class IfcConstants
    { 
        public static string FolderStructure { get { return _folderStructure; } }
        private static string _folderStructure = "FolderStructure";
    }

    public class CommandNames
    {
        public static string ImportIfcPlans { get { return _importIfcPlans; } }
        private static string _importIfcPlans = "importifcplans";
    }
}

internal partial class NativeBimAccessRef : IDisposable
{
    /// <summary>
    /// The implicit conversion below hands out this pointer.
    /// </summary>
    public unsafe IMcBimAccess* p;

    /// <summary>
    /// Lets an instance be assigned directly to an IMcBimAccess* variable, as GetImpObj does.
    /// Converting a null instance throws NullReferenceException.
    /// </summary>
    public static unsafe implicit operator IMcBimAccess*(NativeBimAccessRef n)
    {
        return n.p;
    }

    /// <summary>
    /// Both branches call ReleasePointer, so the disposing and non-disposing paths release in the
    /// same way.
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
        if (bDisposing)
        {
            ReleasePointer();
        }
        else
        {
            ReleasePointer();
        }
    }

    /// <summary>
    /// Runs cleanup first, then SuppressFinalize tells the GC to skip finalization for this already
    /// released object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
#pragma warning restore 1591
