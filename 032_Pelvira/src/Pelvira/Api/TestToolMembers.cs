// Members of the object API that 020 (the test tool) calls and no file held: handles, table cells,
// documents, layers and selection work on the in-memory document; what only the engine knows
// (views, group and block contents, drawn geometry) answers plainly.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira
{
    public partial struct McObjectId
    {
        /// <summary>Id of the object with that handle in the active document; Null when none.</summary>
        public static McObjectId FromHandle(long handle) => FromHandle(handle, McDocumentsManager.GetActiveDoc().ID);

        /// <summary>Id of the object with that handle in the document docId; Null when none.</summary>
        public static McObjectId FromHandle(long handle, McObjectId docId)
        {
            McDocument doc = McDocumentsManager.GetDocument(docId);
            return doc != null && handle > 0 && handle <= doc.m_handles.Count ? doc.m_handles[(int)handle - 1] : Null;
        }

        /// <summary>The object's handle in its document and the document's id; false when no document holds it.</summary>
        public bool ToHandle(ref long handle, ref McObjectId docId)
        {
            McDocument doc = McObjectManager.GetObject(this)?.m_ownerDoc;
            if (doc == null)
                return false;
            handle = doc.m_handles.IndexOf(this) + 1;
            docId = doc.ID;
            return true;
        }
    }
}

namespace Pelvira.Symbols.Tables
{
    public partial class Cell
    {
        public string Value
        {
            get { return Table.CellAt(Row, Column).Value; }
            set { Table.CellAt(Row, Column).Value = value ?? ""; }
        }

        public Color FillColor
        {
            get { return Table.CellAt(Row, Column).Fill; }
            set { Table.CellAt(Row, Column).Fill = value; }
        }
    }

    /// <summary>The table's grid of cells, kept with the table.</summary>
    public partial class McTable
    {
        internal class CellData
        {
            public string Value = "";
            public Color Fill;
        }

        private readonly List<List<CellData>> m_grid = new List<List<CellData>>();
        private int m_cols;

        public static Guid TypeID => typeof(McTable).GUID;

        internal CellData CellAt(int row, int col) => m_grid[row][col];

        private static List<CellData> NewRow(int cols)
        {
            var row = new List<CellData>();
            for (int i = 0; i < cols; i++)
                row.Add(new CellData());
            return row;
        }

        /// <summary>Inserts count rows before row at (at the end when at is -1).</summary>
        public bool InsertRow(int at, int count)
        {
            if (at == -1)
                at = m_grid.Count;
            if (at < 0 || at > m_grid.Count || count < 0)
                return false;
            for (int i = 0; i < count; i++)
                m_grid.Insert(at, NewRow(m_cols));
            return true;
        }

        /// <summary>Inserts count columns before column at (at the end when at is -1).</summary>
        public bool InsertCol(int at, int count)
        {
            if (at == -1)
                at = m_cols;
            if (at < 0 || at > m_cols || count < 0)
                return false;
            foreach (List<CellData> row in m_grid)
                row.InsertRange(at, NewRow(count));
            m_cols += count;
            return true;
        }

        public bool DeleteRow(int from, int count)
        {
            if (from < 0 || count < 0 || from + count > m_grid.Count)
                return false;
            m_grid.RemoveRange(from, count);
            return true;
        }

        public bool DeleteCol(int from, int count)
        {
            if (from < 0 || count < 0 || from + count > m_cols)
                return false;
            foreach (List<CellData> row in m_grid)
                row.RemoveRange(from, count);
            m_cols -= count;
            return true;
        }

        public int GetColCount() => m_cols;

        public int GetRowCountAbs() => m_grid.Count;
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class InputJig
    {
        /// <summary>Asks on the application's command line; the answer is the next input line ("" at its end).</summary>
        public string GetText(string prompt, bool allowSpaces)
        {
            Console.Write(prompt + " ");
            string line = Console.In.ReadLine() ?? "";
            return allowSpaces ? line : line.Split(' ')[0];
        }
    }

    public partial class McDbObject
    {
        public static Guid TypeID => typeof(McDbObject).GUID;
    }

    public partial class McDbEntity
    {
        public static new Guid TypeID => typeof(McDbEntity).GUID;

        /// <summary>Tells the document that this primitive changed.</summary>
        public void Update() => McObjectManager.UpdateObject(this);
    }

    public partial class McEntity
    {
        /// <summary>The geometry the engine drew for this object: the stand-in engine draws none.</summary>
        public List<EntityGeometry> GeometryCache => new List<EntityGeometry>();

        /// <summary>The object an id names is the entity; its primitive is reached through Cast.</summary>
        public override T Cast<T>(bool _throw) => this is T self ? self : DbEntity is T primitive ? primitive : base.Cast<T>(_throw);
    }

    public partial class McDocument
    {
        /// <summary>Ids of the objects in the order they were added: handle n is entry n - 1 (handles are not reused).</summary>
        internal readonly List<McObjectId> m_handles = new List<McObjectId>();

        internal readonly Dictionary<string, McLayer> m_layers = new Dictionary<string, McLayer>();

        public static McDocument ActiveDocument => McDocumentsManager.GetActiveDoc();

        public unsafe NativeView ActiveView => new NativeView((IMcsNativeView*)null);

        public void Close() => McDocumentsManager.CloseDocument(this);

        /// <summary>Saves under path; the drawing format is the engine's, so the stand-in writes an empty file.</summary>
        public void SaveAs(string path)
        {
            File.WriteAllBytes(path, new byte[0]);
            m_path = path;
        }
    }

    public static partial class McDocumentsManager
    {
        /// <summary>Opens the drawing at path as a new document (made active when activate is true).</summary>
        public static McDocument OpenDocument(string path, bool activate)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("No drawing at " + path, path);
            McDocument active = s_active;
            McDocument doc = CreateDocument();
            doc.m_path = path;
            if (!activate && active != null)
                s_active = active;
            return doc;
        }
    }

    /// <summary>Layers of the active document.</summary>
    public partial class McLayerStyle : McStyle
    {
        internal unsafe McLayerStyle() : base(null) { }

        public McLayer GetLayer(string name) => McDocumentsManager.GetActiveDoc().m_layers.TryGetValue(name, out McLayer layer) ? layer : null;

        public McLayer CreateLayer(string name)
        {
            return McDocumentsManager.GetActiveDoc().m_layers[name] = new McLayer { Name = name };
        }
    }

    public static partial class McObjectManager
    {
        public static McLayerStyle CurrentStyle { get; } = new McLayerStyle();
    }

    public partial class McLayer
    {
        internal McLayer()
        {
        }

        public string Name { get; set; }

        public Color Color { get; set; }
    }

    public partial class ObjectFilter
    {
        /// <summary>Objects of every kind, visible or not.</summary>
        public bool AllObjects
        {
            get { return IncludeInvisible; }
            set { IncludeInvisible = value; }
        }

        /// <summary>Keeps objects on that layer (with several layers, on any of them).</summary>
        public ObjectFilter AddLayer(string layer)
        {
            m_layers.Add(layer);
            return this;
        }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class DbPoint
    {
        public Point3d Position { get; set; }
    }

    public partial class DbCircle
    {
        public Point3d Center => Arc == null ? default(Point3d) : Arc.Center;
    }
}

namespace Pelvira.Symbols
{
    public partial class McGroup
    {
        /// <summary>The group's members are the engine's: the stand-in group has none.</summary>
        public bool GetObjects(ref List<McObjectId> ids)
        {
            ids = new List<McObjectId>();
            return false;
        }
    }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class McBlockRef
    {
        /// <summary>The block's contents are the engine's: the stand-in adds none to ids.</summary>
        public void Decompose(List<McObjectId> ids)
        {
        }
    }
}

namespace Pelvira.ApplicationServices
{
    /// <summary>System variables of the application that the API sets.</summary>
    public enum SystemVariable
    {
        DBMOD,
        PLINETYPE,
        _3DSELECTIONMODE,
        HIDEPRECISION, // names 012 uses
        FILEDIA,
        MC3D_APERTURESIZE
    }

    public static partial class McNativeGate
    {
        /// <summary>The engine's system variables: the stand-in keeps none.</summary>
        public static void SetSystemVariable(SystemVariable variable, int value)
        {
        }
    }

    public partial class NativeView
    {
        /// <summary>Window of the view: the stand-in application shows none.</summary>
        public IntPtr Handle => IntPtr.Zero;

        public void WorldToDc(Point3d point, out Point position) => position = Point.Empty;

        public void MakeObjectVisible(McObjectId id, double zoom)
        {
        }
    }
}
