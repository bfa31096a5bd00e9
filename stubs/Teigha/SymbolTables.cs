// Stand-in for the Teigha .NET symbol tables, their records and dictionaries (Teigha.DatabaseServices):
// containers that own their records by id, found by name case-insensitively.
using System;
using System.Collections;
using System.Collections.Generic;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  public abstract partial class SymbolTable : DBObject, IEnumerable
  {
    internal List<ObjectId> m_ids = new List<ObjectId>();
    internal override DBObject CopyState() { var c = (SymbolTable)base.CopyState(); c.m_ids = new List<ObjectId>(m_ids); return c; }

    ObjectId Find(string name)
    {
      foreach (ObjectId id in m_ids)
        if (!id.IsErased && string.Equals(((SymbolTableRecord)id.m_obj).m_name, name, StringComparison.OrdinalIgnoreCase)) return id;
      return ObjectId.Null;
    }
    public bool Has(string key) => !Find(key).IsNull;
    public bool Has(ObjectId id) => m_ids.Contains(id) && !id.IsErased;
    public ObjectId this[string key] { get { ObjectId id = Find(key); if (id.IsNull) throw new Runtime.Exception(ErrorStatus.KeyNotFound, key); return id; } }

    public ObjectId Add(SymbolTableRecord value)
    {
      AssertWriteEnabled();
      return AddInternal(value);
    }

    internal ObjectId AddInternal(SymbolTableRecord value)
    {
      if (string.IsNullOrEmpty(value.m_name)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
      if (Has(value.m_name)) throw new Runtime.Exception(ErrorStatus.DuplicateRecordName, value.m_name);
      ObjectId id = m_db.AddObject(value, ObjectId);
      m_ids.Add(id);
      return id;
    }

    /// <summary>
    /// This returns the same table, so enumerating it still skips erased records. In the Teigha and
    /// AutoCAD APIs this property gives a view that includes erased records.
    /// </summary>
    public SymbolTable IncludingErased => this;
    public IEnumerator GetEnumerator() { foreach (ObjectId id in m_ids.ToArray()) if (!id.IsErased && id.IsValid) yield return id; }
  }

  public abstract partial class SymbolTableRecord : DBObject
  {
    internal string m_name = "";
    public string Name { get => m_name; set { AssertWriteEnabled(); m_name = value; } }
    public bool IsDependent => m_name.Contains("|");
    /// <summary>
    /// This is always true here, whereas the library reports whether an xref-dependent record was
    /// actually resolved.
    /// </summary>
    public bool IsResolved => true;
  }

  public sealed partial class BlockTable : SymbolTable { }
  public sealed partial class LayerTable : SymbolTable { }
  public sealed partial class LinetypeTable : SymbolTable { }
  public sealed partial class TextStyleTable : SymbolTable { }
  public sealed partial class DimStyleTable : SymbolTable { }
  public sealed partial class UcsTable : SymbolTable { }
  public sealed partial class ViewportTable : SymbolTable { }
  public sealed partial class ViewTable : SymbolTable { }
  public sealed partial class RegAppTable : SymbolTable { }

  public partial class BlockTableRecord : SymbolTableRecord, IEnumerable
  {
    public const string ModelSpace = "*Model_Space";
    public const string PaperSpace = "*Paper_Space";
    internal List<ObjectId> m_entities = new List<ObjectId>();
    internal override DBObject CopyState() { var c = (BlockTableRecord)base.CopyState(); c.m_entities = new List<ObjectId>(m_entities); return c; }

    /// <summary>Adds the entity to the database, owned by this block.</summary>
    public ObjectId AppendEntity(Entity entity)
    {
      AssertWriteEnabled();
      if (entity.m_layerId.IsNull) entity.SetDatabaseDefaults(m_db);
      ObjectId id = m_db.AddObject(entity, ObjectId);
      m_entities.Add(id);
      return id;
    }

    public Point3d Origin { get; set; }
    public string Comments { get; set; } = "";
    public string PathName { get; set; } = "";
    public bool IsFromExternalReference => !string.IsNullOrEmpty(PathName);
    public bool IsLayout => m_name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || m_name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);
    public bool IsAnonymous => m_name.StartsWith("*") && !IsLayout;
    public ObjectId LayoutId { get; set; }
    /// <summary>
    /// As with the table, this returns the same record, so enumerating it still skips erased
    /// entities instead of including them.
    /// </summary>
    public BlockTableRecord IncludingErased => this;
    public IEnumerator GetEnumerator() { foreach (ObjectId id in m_entities.ToArray()) if (!id.IsErased && id.IsValid) yield return id; }
  }

  public partial class LayerTableRecord : SymbolTableRecord
  {
    public Teigha.Colors.Color Color { get; set; } = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, 7);
    public ObjectId LinetypeObjectId { get; set; }
    public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
    public bool IsFrozen { get; set; }
    public bool IsOff { get; set; }
    public bool IsLocked { get; set; }
    public bool IsHidden { get; set; }
    public bool IsPlottable { get; set; } = true;
    public string Description { get; set; } = "";
    internal override IEnumerable<ObjectId> References() { yield return LinetypeObjectId; }
  }

  public partial class LinetypeTableRecord : SymbolTableRecord
  {
    public string AsciiDescription { get; set; } = "";
    public string Comments { get => AsciiDescription; set => AsciiDescription = value; }
    public double PatternLength { get; set; }
    public int NumDashes { get; set; }
  }

  public partial class TextStyleTableRecord : SymbolTableRecord
  {
    public string FileName { get; set; } = "txt.shx";
    public string BigFontFileName { get; set; } = "";
    public double TextSize { get; set; }
    public double XScale { get; set; } = 1;
    public double ObliquingAngle { get; set; }
  }

  public partial class DimStyleTableRecord : SymbolTableRecord { }
  public partial class UcsTableRecord : SymbolTableRecord { public Point3d Origin { get; set; } public Vector3d XAxis { get; set; } = Vector3d.XAxis; public Vector3d YAxis { get; set; } = Vector3d.YAxis; }
  public partial class ViewportTableRecord : SymbolTableRecord { }
  public partial class ViewTableRecord : SymbolTableRecord { }
  public partial class RegAppTableRecord : SymbolTableRecord { }

  public partial struct DBDictionaryEntry
  {
    public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
    public string Key { get; }
    public ObjectId Value { get; }
  }

  /// <summary>Named objects, keys case-insensitive, in insertion order.</summary>
  public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
  {
    internal List<DBDictionaryEntry> m_entries = new List<DBDictionaryEntry>();
    internal override DBObject CopyState() { var c = (DBDictionary)base.CopyState(); c.m_entries = new List<DBDictionaryEntry>(m_entries); return c; }

    int IndexOf(string key)
    {
      for (int i = 0; i < m_entries.Count; i++)
        if (!m_entries[i].Value.IsErased && string.Equals(m_entries[i].Key, key, StringComparison.OrdinalIgnoreCase)) return i;
      return -1;
    }
    int IndexOf(ObjectId id) => m_entries.FindIndex(e => e.Value == id);

    public int Count { get { int n = 0; foreach (var e in this) n++; return n; } }
    public bool Contains(string key) => IndexOf(key) >= 0;
    public bool Contains(ObjectId id) => IndexOf(id) >= 0 && !id.IsErased;
    public ObjectId GetAt(string key) { int i = IndexOf(key); if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound, key); return m_entries[i].Value; }
    public string NameAt(ObjectId id) { int i = IndexOf(id); if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound); return m_entries[i].Key; }

    /// <summary>Adds obj under key (a new object joins the database), replacing an entry of that key.</summary>
    public ObjectId SetAt(string searchKey, DBObject newValue) { AssertWriteEnabled(); return SetAtInternal(searchKey, newValue); }

    internal ObjectId SetAtInternal(string key, DBObject value)
    {
      ObjectId id = value.m_db == null ? m_db.AddObject(value, ObjectId) : value.ObjectId;
      int i = IndexOf(key);
      if (i >= 0) m_entries[i] = new DBDictionaryEntry(key, id); else m_entries.Add(new DBDictionaryEntry(key, id));
      return id;
    }

    public void SetName(string oldName, string newName)
    {
      AssertWriteEnabled();
      int i = IndexOf(oldName);
      if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound, oldName);
      if (IndexOf(newName) >= 0) throw new Runtime.Exception(ErrorStatus.DuplicateKey, newName);
      m_entries[i] = new DBDictionaryEntry(newName, m_entries[i].Value);
    }

    public ObjectId Remove(string key) { AssertWriteEnabled(); ObjectId id = GetAt(key); m_entries.RemoveAt(IndexOf(key)); return id; }
    public void Remove(ObjectId id) { AssertWriteEnabled(); int i = IndexOf(id); if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound); m_entries.RemoveAt(i); }

    public IEnumerator<DBDictionaryEntry> GetEnumerator() { foreach (var e in m_entries.ToArray()) if (!e.Value.IsErased && e.Value.IsValid) yield return e; }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public sealed partial class IdPair
  {
    public IdPair(ObjectId key, ObjectId value, bool isCloned, bool isPrimary, bool isOwnerXlated)
    { Key = key; Value = value; IsCloned = isCloned; IsPrimary = isPrimary; IsOwnerXlated = isOwnerXlated; }
    public ObjectId Key { get; }
    public ObjectId Value { get; }
    public bool IsCloned { get; }
    public bool IsPrimary { get; }
    public bool IsOwnerXlated { get; }
  }

  public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, XrefMangleName = 3, MangleName = 4 }

  public partial class IdMapping : RXObject, IEnumerable<IdPair>
  {
    internal readonly Dictionary<ObjectId, IdPair> m_pairs = new Dictionary<ObjectId, IdPair>();
    public IdPair this[ObjectId key] => m_pairs[key];
    public bool Contains(ObjectId key) => m_pairs.ContainsKey(key);
    public void Add(IdPair pair) => m_pairs[pair.Key] = pair;
    public IdPair Lookup(ObjectId key) => m_pairs.TryGetValue(key, out IdPair p) ? p : null;
    public IEnumerator<IdPair> GetEnumerator() => m_pairs.Values.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}

namespace Teigha.DatabaseServices
{
  /// <summary>Multiline style: its elements (offset, colour, linetype) kept in offset order, and its caps and fill.</summary>
  public partial class MlineStyle : DBObject
  {
    static readonly Dictionary<IntPtr, WeakReference> s_byPointer = new Dictionary<IntPtr, WeakReference>();
    internal List<MlineStyleElement> m_elements = new List<MlineStyleElement>();
    internal override DBObject CopyState() { var c = (MlineStyle)base.CopyState(); c.m_elements = new List<MlineStyleElement>(m_elements); return c; }
    public MlineStyle() { lock (s_byPointer) s_byPointer[UnmanagedObject] = new WeakReference(this); }
    internal unsafe OdDbMlineStyle* GetImpObj() => (OdDbMlineStyle*)UnmanagedObject.ToPointer();
    internal static unsafe MlineStyle FromImpObj(OdDbMlineStyle* p) { lock (s_byPointer) return s_byPointer.TryGetValue(new IntPtr(p), out WeakReference w) ? (MlineStyle)w.Target : null; }
    public MlineStyleElementCollection Elements => new MlineStyleElementCollection(this);
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public double StartAngle { get; set; } = Math.PI / 2;
    public double EndAngle { get; set; } = Math.PI / 2;
    public bool Filled { get; set; }
    public Teigha.Colors.Color FillColor { get; set; } = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByLayer, 256);
    public bool ShowMiters { get; set; }
    public bool StartSquareCap { get; set; }
    public bool EndSquareCap { get; set; }
    public bool StartRoundCap { get; set; }
    public bool EndRoundCap { get; set; }
    public bool StartInnerArcs { get; set; }
    public bool EndInnerArcs { get; set; }
    internal override IEnumerable<ObjectId> References() { foreach (var e in m_elements) yield return e.m_linetypeId; }
  }

  public sealed partial class MlineStyleElementCollection
  {
    public MlineStyleElement this[int index] => m_style.m_elements[index];
    /// <summary>Inserts by offset (largest first); with checkIfAlreadyExists an element of the same offset is not added twice.</summary>
    public int Add(MlineStyleElement element, bool checkIfAlreadyExists)
    {
      var list = m_style.m_elements;
      if (checkIfAlreadyExists) { int i = list.FindIndex(e => e.Offset == element.Offset); if (i >= 0) return i; }
      int at = list.FindIndex(e => e.Offset < element.Offset);
      if (at < 0) at = list.Count;
      list.Insert(at, element);
      return at;
    }
    public void Clear() => m_style.m_elements.Clear();
    static unsafe void OdDbMlineStyle_removeAt(OdDbMlineStyle* style, int index) => MlineStyle.FromImpObj(style).m_elements.RemoveAt(index);
    static unsafe int OdDbMlineStyle_elements(OdDbMlineStyle* style) => MlineStyle.FromImpObj(style).m_elements.Count;
  }
}
