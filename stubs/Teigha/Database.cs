// Stand-in for the Teigha .NET drawing database (Teigha.DatabaseServices): an in-memory database of
// objects with handles and ids, owned by symbol tables and dictionaries, opened through
// transactions that commit or abort (abort restores what was opened for write and drops what was added).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  /// <summary>
  /// In-memory drawing database for tests: added objects get the next handle and an owner id, ids
  /// point straight at the managed objects, and transactions on a stack snapshot each object opened
  /// for write. Abort restores those snapshots and removes added objects, while committing a nested
  /// transaction passes its snapshots and new objects to the enclosing one.
  /// </summary>
  public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

  public partial struct Handle
  {
    readonly long m_value;
    public Handle(long value) { m_value = value; }
    public long Value => m_value;
    public static bool operator ==(Handle a, Handle b) => a.m_value == b.m_value;
    public static bool operator !=(Handle a, Handle b) => a.m_value != b.m_value;
    public override bool Equals(object o) => o is Handle h && h == this;
    public override int GetHashCode() => m_value.GetHashCode();
    public override string ToString() => m_value.ToString("X");
  }

  public partial struct ObjectId : IComparable<ObjectId>
  {
    internal readonly DBObject m_obj;
    internal ObjectId(DBObject obj) { m_obj = obj; }
    public static ObjectId Null => default(ObjectId);
    public bool IsNull => m_obj == null;
    public bool IsValid => m_obj != null && m_obj.m_db != null;
    public bool IsErased => m_obj != null && m_obj.m_erased;
    public bool IsEffectivelyErased => IsErased || (m_obj != null && m_obj.OwnerId.IsEffectivelyErased);
    public Handle Handle => m_obj == null ? default(Handle) : new Handle(m_obj.m_handle);
    public Database Database => m_obj?.m_db;
    public RXClass ObjectClass => m_obj?.GetRXClass();
    public IntPtr OldIdPtr => m_obj == null ? IntPtr.Zero : m_obj.UnmanagedObject;
    public DBObject GetObject(OpenMode mode) => GetObject(mode, false, false);
    public DBObject GetObject(OpenMode mode, bool openErased) => GetObject(mode, openErased, false);
    public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
    {
      if (!IsValid) throw new Runtime.Exception(IsNull ? ErrorStatus.NullObjectId : ErrorStatus.WasErased);
      Transaction tr = m_obj.m_db.TransactionManager.TopTransaction;
      return tr != null ? tr.GetObject(this, mode, openErased) : m_obj.Open(null, mode, openErased);
    }
    public DBObject Open(OpenMode mode) => GetObject(mode);
    public int CompareTo(ObjectId other) => Handle.Value.CompareTo(other.Handle.Value);
    public static bool operator ==(ObjectId a, ObjectId b) => a.m_obj == b.m_obj;
    public static bool operator !=(ObjectId a, ObjectId b) => a.m_obj != b.m_obj;
    public static bool operator <(ObjectId a, ObjectId b) => a.CompareTo(b) < 0;
    public static bool operator >(ObjectId a, ObjectId b) => a.CompareTo(b) > 0;
    public override bool Equals(object o) => o is ObjectId id && id == this;
    public override int GetHashCode() => m_obj == null ? 0 : m_obj.GetHashCode();
    public string ToString(IFormatProvider provider) => ToString();
    public override string ToString() => "(" + (m_obj == null ? "0" : m_obj.m_handle.ToString()) + ")";
  }

  public partial class ObjectIdCollection : System.Collections.ObjectModel.Collection<ObjectId>
  {
    public ObjectIdCollection() { }
    public ObjectIdCollection(ObjectId[] ids) : base(new List<ObjectId>(ids)) { }
  }

  public abstract partial class DBObject : Teigha.GraphicsInterface.Drawable
  {
    internal Database m_db;
    internal long m_handle;
    internal ObjectId m_owner;
    internal bool m_erased;
    internal OpenMode m_mode;
    internal ObjectId m_extDict;
    internal ResultBuffer m_xdata;

    protected internal DBObject(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    protected DBObject() { }

    public ObjectId ObjectId => m_db == null ? ObjectId.Null : new ObjectId(this);
    public ObjectId Id => ObjectId;
    public ObjectId OwnerId => m_owner;
    public Database Database => m_db;
    public Handle Handle => new Handle(m_handle);
    public bool IsErased => m_erased;
    public bool IsWriteEnabled => m_mode == OpenMode.ForWrite || m_db == null;
    public bool IsReadEnabled => true;
    public bool IsNewObject => m_db != null && (m_db.TransactionManager.TopTransaction?.m_new.Contains(this) ?? false);
    public ObjectId ExtensionDictionary => m_extDict;

    /// <summary>Opens this object in the transaction (null: outside any transaction).</summary>
    internal DBObject Open(Transaction tr, OpenMode mode, bool openErased)
    {
      if (m_erased && !openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
      if (mode == OpenMode.ForWrite) { tr?.Snapshot(this); m_mode = OpenMode.ForWrite; }
      return this;
    }

    internal void AssertWriteEnabled() { if (!IsWriteEnabled) throw new Runtime.Exception(ErrorStatus.NotOpenForWrite); }

    public void UpgradeOpen() { if (m_db != null) Open(m_db.TransactionManager.TopTransaction, OpenMode.ForWrite, true); }
    public void DowngradeOpen() { m_mode = OpenMode.ForRead; }
    public void Close() { m_mode = OpenMode.ForRead; }
    public void Cancel() { m_mode = OpenMode.ForRead; }
    public void Erase() => Erase(true);
    public void Erase(bool erasing) { AssertWriteEnabled(); m_erased = erasing; }

    public void CreateExtensionDictionary()
    {
      if (!m_extDict.IsNull) return;
      AssertWriteEnabled();
      m_extDict = m_db.AddObject(new DBDictionary(), ObjectId);
    }

    public ResultBuffer XData
    {
      get => m_xdata == null ? null : new ResultBuffer(m_xdata.AsArray());
      set { AssertWriteEnabled(); m_xdata = value == null ? null : new ResultBuffer(value.AsArray()); }
    }

    /// <summary>The XData group of one registered application: its (1001, name) item and the items up to the next 1001.</summary>
    public ResultBuffer GetXDataForApplication(string applicationName)
    {
      if (m_xdata == null) return null;
      List<TypedValue> items = null;
      foreach (TypedValue tv in m_xdata)
      {
        if (tv.TypeCode == 1001) { if (items != null) break; if (string.Equals(tv.Value as string, applicationName, StringComparison.OrdinalIgnoreCase)) items = new List<TypedValue>(); }
        items?.Add(tv);
      }
      return items == null ? null : new ResultBuffer(items.ToArray());
    }

    protected override void Dispose(bool disposing) { if (m_db == null) base.Dispose(disposing); else m_mode = OpenMode.ForRead; }

    /// <summary>Copy of this object's state, kept by a transaction to restore on abort. Containers copy their collections.</summary>
    internal virtual DBObject CopyState() => (DBObject)MemberwiseClone();

    internal void RestoreState(DBObject saved)
    {
      for (Type t = GetType(); t != typeof(Teigha.GraphicsInterface.Drawable); t = t.BaseType)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          f.SetValue(this, f.GetValue(saved));
      m_mode = OpenMode.ForRead;
    }
  }

  public partial class TransactionManager : RXObject
  {
    readonly Database m_db;
    internal readonly List<Transaction> m_stack = new List<Transaction>();
    internal TransactionManager(Database db) { m_db = db; Register(); }
    public Database Database => m_db;
    public Transaction TopTransaction => m_stack.Count == 0 ? null : m_stack[m_stack.Count - 1];
    public int NumberOfActiveTransactions => m_stack.Count;
    public Transaction StartTransaction() { var t = new Transaction(this); m_stack.Add(t); return t; }
    public Transaction StartOpenCloseTransaction() => StartTransaction();
    public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
    public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
    {
      Transaction t = TopTransaction;
      // With no transaction this stub throws NotApplicable, where the library reports
      // NoActiveTransactions.
      if (t == null) throw new Runtime.Exception(ErrorStatus.NotApplicable, "No active transaction");
      return t.GetObject(id, mode, openErased);
    }
    public void AddNewlyCreatedDBObject(DBObject obj, bool add) => TopTransaction?.AddNewlyCreatedDBObject(obj, add);
  }

  public partial class Transaction : RXObject
  {
    readonly TransactionManager m_tm;
    readonly Dictionary<DBObject, DBObject> m_saved = new Dictionary<DBObject, DBObject>();
    internal readonly List<DBObject> m_new = new List<DBObject>();
    bool m_done;
    internal Transaction(TransactionManager tm) { m_tm = tm; }
    public virtual TransactionManager TransactionManager => m_tm;

    public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
    public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
    public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
    {
      if (id.IsNull) throw new Runtime.Exception(ErrorStatus.NullObjectId);
      if (!id.IsValid) throw new Runtime.Exception(ErrorStatus.WasErased);
      return id.m_obj.Open(this, mode, openErased);
    }

    internal void Snapshot(DBObject obj)
    {
      if (!m_saved.ContainsKey(obj) && !m_new.Contains(obj)) m_saved[obj] = obj.CopyState();
    }

    /// <summary>Makes the transaction own an object that was added to the database; an abort removes it again.</summary>
    public void AddNewlyCreatedDBObject(DBObject obj, bool add)
    {
      if (add) { if (!m_new.Contains(obj)) m_new.Add(obj); obj.m_mode = OpenMode.ForWrite; }
      else m_new.Remove(obj);
    }

    internal void NoteNew(DBObject obj) { if (!m_new.Contains(obj)) m_new.Add(obj); }

    public virtual void Commit()
    {
      if (m_done) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Transaction already ended");
      End();
      Transaction outer = m_tm.TopTransaction;
      if (outer != null)
      {
        foreach (var p in m_saved) if (!outer.m_saved.ContainsKey(p.Key) && !outer.m_new.Contains(p.Key)) outer.m_saved[p.Key] = p.Value;
        foreach (DBObject o in m_new) outer.NoteNew(o);
      }
      foreach (DBObject o in m_saved.Keys) o.m_mode = OpenMode.ForRead;
      foreach (DBObject o in m_new) o.m_mode = OpenMode.ForRead;
    }

    public void Abort()
    {
      if (m_done) return;
      End();
      foreach (var p in m_saved) p.Key.RestoreState(p.Value);
      foreach (DBObject o in m_new) o.m_db?.RemoveObject(o);
    }

    void End() { m_done = true; m_tm.m_stack.Remove(this); }

    protected override void Dispose(bool disposing) { if (!m_done) Abort(); base.Dispose(disposing); }
  }

  public sealed partial class Database : RXObject
  {
    readonly Dictionary<long, DBObject> m_objects = new Dictionary<long, DBObject>();
    long m_nextHandle = 1;
    TransactionManager m_tm;
    public Database() : this(true, false) { }
    public Database(bool buildDefaultDrawing, bool noDocument)
    {
      m_tm = new TransactionManager(this);
      ObjectId root = AddObject(new DBDictionary(), ObjectId.Null);
      NamedObjectsDictionaryId = root;
      BlockTableId = AddObject(new BlockTable(), root);
      LayerTableId = AddObject(new LayerTable(), root);
      LinetypeTableId = AddObject(new LinetypeTable(), root);
      TextStyleTableId = AddObject(new TextStyleTable(), root);
      DimStyleTableId = AddObject(new DimStyleTable(), root);
      UcsTableId = AddObject(new UcsTable(), root);
      ViewportTableId = AddObject(new ViewportTable(), root);
      ViewTableId = AddObject(new ViewTable(), root);
      RegAppTableId = AddObject(new RegAppTable(), root);
      var nod = (DBDictionary)root.m_obj;
      MLStyleDictionaryId = nod.SetAtInternal("ACAD_MLINESTYLE", new DBDictionary());
      LayoutDictionaryId = nod.SetAtInternal("ACAD_LAYOUT", new DBDictionary());
      GroupDictionaryId = nod.SetAtInternal("ACAD_GROUP", new DBDictionary());
      TableStyleDictionaryId = nod.SetAtInternal("ACAD_TABLESTYLE", new DBDictionary());
      MLeaderStyleDictionaryId = nod.SetAtInternal("ACAD_MLEADERSTYLE", new DBDictionary());
      PlotStyleNameDictionaryId = nod.SetAtInternal("ACAD_PLOTSTYLENAME", new DBDictionary());
      if (!buildDefaultDrawing) return;
      ObjectId ms = Table(BlockTableId).AddInternal(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
      Table(BlockTableId).AddInternal(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
      CurrentSpaceId = ms;
      Table(LinetypeTableId).AddInternal(new LinetypeTableRecord { Name = "ByBlock" });
      Table(LinetypeTableId).AddInternal(new LinetypeTableRecord { Name = "ByLayer" });
      Celtype = Table(LinetypeTableId).AddInternal(new LinetypeTableRecord { Name = "Continuous", AsciiDescription = "Solid line" });
      Clayer = Table(LayerTableId).AddInternal(new LayerTableRecord { Name = "0", LinetypeObjectId = Celtype });
      Textstyle = Table(TextStyleTableId).AddInternal(new TextStyleTableRecord { Name = "Standard" });
      Dimstyle = Table(DimStyleTableId).AddInternal(new DimStyleTableRecord { Name = "Standard" });
      Table(RegAppTableId).AddInternal(new RegAppTableRecord { Name = "ACAD" });
      Cmlstyle = ((DBDictionary)MLStyleDictionaryId.m_obj).SetAtInternal("Standard", new MlineStyle { Name = "Standard" });
    }

    SymbolTable Table(ObjectId id) => (SymbolTable)id.m_obj;

    public TransactionManager TransactionManager => m_tm;
    internal unsafe OdDbDatabase* GetImpObj() => (OdDbDatabase*)UnmanagedObject.ToPointer();
    public ObjectId BlockTableId { get; }
    public ObjectId LayerTableId { get; }
    public ObjectId LinetypeTableId { get; }
    public ObjectId TextStyleTableId { get; }
    public ObjectId DimStyleTableId { get; }
    public ObjectId UcsTableId { get; }
    public ObjectId ViewportTableId { get; }
    public ObjectId ViewTableId { get; }
    public ObjectId RegAppTableId { get; }
    public ObjectId NamedObjectsDictionaryId { get; }
    public ObjectId MLStyleDictionaryId { get; }
    public ObjectId LayoutDictionaryId { get; }
    public ObjectId GroupDictionaryId { get; }
    public ObjectId TableStyleDictionaryId { get; }
    public ObjectId MLeaderStyleDictionaryId { get; }
    public ObjectId PlotStyleNameDictionaryId { get; }
    public ObjectId CurrentSpaceId { get; set; }
    public ObjectId Clayer { get; set; }
    public ObjectId Celtype { get; set; }
    public ObjectId Textstyle { get; set; }
    public ObjectId Dimstyle { get; set; }
    public ObjectId Cmlstyle { get; set; }
    public string Filename { get; internal set; } = "";

    /// <summary>Registers a new object under the next handle, owned by owner; a running transaction owns it until commit.</summary>
    internal ObjectId AddObject(DBObject obj, ObjectId owner)
    {
      if (obj.m_db != null) throw new Runtime.Exception(ErrorStatus.AlreadyInDb);
      obj.m_db = this;
      obj.m_handle = m_nextHandle++;
      obj.m_owner = owner;
      m_objects[obj.m_handle] = obj;
      m_tm.TopTransaction?.NoteNew(obj);
      return new ObjectId(obj);
    }

    internal void RemoveObject(DBObject obj)
    {
      m_objects.Remove(obj.m_handle);
      obj.m_db = null;
      obj.m_owner = ObjectId.Null;
    }

    public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
    {
      if (m_objects.TryGetValue(objHandle.Value, out DBObject o)) return new ObjectId(o);
      // For an unknown handle with createIfNotFound set, this stub returns a null id, unlike the
      // library, which makes a new id for that handle.
      if (createIfNotFound) return ObjectId.Null;
      throw new Runtime.Exception(ErrorStatus.KeyNotFound);
    }

    public bool TryGetObjectId(Handle objHandle, out ObjectId id)
    {
      id = m_objects.TryGetValue(objHandle.Value, out DBObject o) ? new ObjectId(o) : ObjectId.Null;
      return !id.IsNull;
    }

    /// <summary>Keeps in ids only those that nothing in the database refers to (owner or layer/linetype/style ids of live objects).</summary>
    public void Purge(ObjectIdCollection ids)
    {
      // Only ids yielded by References count as used, and in these stubs that is each entity's
      // layer and linetype. Ownership, text styles, dimension styles and other pointers keep
      // nothing out of ids here, unlike the library, which counts every hard reference.
      var used = new HashSet<ObjectId>();
      foreach (DBObject o in m_objects.Values)
      {
        if (o.m_erased) continue;
        foreach (ObjectId r in o.References()) used.Add(r);
      }
      for (int i = ids.Count - 1; i >= 0; i--) if (used.Contains(ids[i])) ids.RemoveAt(i);
    }

    protected override void Dispose(bool disposing) { if (HostApplicationServices.WorkingDatabase == this) HostApplicationServices.WorkingDatabase = null; base.Dispose(disposing); }
  }

  public partial class DBObject
  {
    /// <summary>Ids this object refers to (hard references), for purge.</summary>
    internal virtual IEnumerable<ObjectId> References() { yield break; }
  }

  public abstract partial class HostApplicationServices : RXObject
  {
    static Database s_working;
    public static Database WorkingDatabase { get => s_working; set => s_working = value; }
    public static HostApplicationServices Current { get; set; }
  }
}
