// Members of the Pelvira API that the specification plug-in (008/024 McSpec) calls: the link of a
// specification object to the one above it (assembly unit to its parent), kept on the object in
// the in-memory document.
using System;
using System.Runtime.InteropServices;
using Pelvira.DatabaseServices;

namespace Pelvira.Symbols.Specification
{
    // Its own class id: Mono gives classes without a Guid attribute an empty Type.GUID, which
    // McObjectManager.Create and ObjectFilter could not tell from other classes'.
    [Guid("3d7f3f65-0d8c-47ca-af5d-c7907f56629a")]
    public partial class McSpecificationObject
    {
        private McObjectId m_parentSpecObject = McObjectId.Null;

        public static new Guid TypeID => typeof(McSpecificationObject).GUID;

        /// <summary>For McObjectManager.Create(TypeID): a new object of no native half.</summary>
        internal unsafe McSpecificationObject() : this((IMcSpecificationObject*)null)
        {
        }

        /// <summary>The specification object whose record this object is; Null for a head one.</summary>
        public McObjectId Get_ParentSpecObject() => m_parentSpecObject;

        public void Set_ParentSpecObject(McObjectId id) => m_parentSpecObject = id;
    }
}

namespace Pelvira
{
    /// <summary>Named events whose handlers are held weakly: a subscriber that is collected is dropped.</summary>
    public class McWeakEventManager
    {
        private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<(WeakReference target, System.Reflection.MethodInfo method)>> m_handlers =
            new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<(WeakReference, System.Reflection.MethodInfo)>>();

        public void AddEventHandler(string eventName, EventHandler handler)
        {
            if (handler == null) return;
            if (!m_handlers.TryGetValue(eventName, out var list))
                m_handlers[eventName] = list = new System.Collections.Generic.List<(WeakReference, System.Reflection.MethodInfo)>();
            list.Add((new WeakReference(handler.Target), handler.Method));
        }

        public void RemoveEventHandler(string eventName, EventHandler handler)
        {
            if (handler != null && m_handlers.TryGetValue(eventName, out var list))
                list.RemoveAll(h => h.method == handler.Method && (h.target.Target == handler.Target));
        }

        public void HandleEvent(object sender, EventArgs args, string eventName)
        {
            if (!m_handlers.TryGetValue(eventName, out var list)) return;
            foreach (var (target, method) in list.ToArray())
            {
                object obj = target.Target;
                if (obj == null && !method.IsStatic) { list.Remove((target, method)); continue; }
                method.Invoke(obj, new[] { sender, args });
            }
        }
    }
}

namespace Pelvira.Symbols.Specification
{
    using System.Collections.Generic;
    using System.Linq;

    // Managed state of a specification object: its own fields (as an assembly unit), its format
    // bindings and the specification table of its records, kept in the in-memory document.
    public partial class McSpecificationObject
    {
        private McSpecification m_spec;
        private int m_recordIdInParent = -1;
        private string m_designation = string.Empty, m_denomination = string.Empty, m_format = string.Empty;
        private int m_count;
        private double m_weight;
        private bool m_isActive;
        private McObjectId m_formatId = McObjectId.Null;
        private readonly Dictionary<int, McObjectId> m_recFormatIds = new Dictionary<int, McObjectId>();

        public McSpecification getSpecification() => m_spec ?? (m_spec = new McSpecification { m_specObjectId = ID });
        public int Get_RecordID_InParentSpec() => m_recordIdInParent;
        public void Set_RecordID_InParentSpec(int recId) => m_recordIdInParent = recId;
        public bool Get_IsActive() => m_isActive;
        public void Set_IsActive(bool active) => m_isActive = active;
        public string Get_Designation() => m_designation;
        public string Get_Denomination() => m_denomination;
        public string Get_Format() => m_format;
        public int Get_Count() => m_count;
        public double Get_Weight() => m_weight;
        public McObjectId Get_FormatID() => m_formatId;
        public McObjectId Get_RecFormatID(int recId) => m_recFormatIds.TryGetValue(recId, out McObjectId id) ? id : McObjectId.Null;

        /// <summary>The fields of an assembly unit also stand in its record of the parent's specification when bUpdateParent.</summary>
        public void Set_Designation(string value, bool bUpdateParent, bool bUpdateFormat) => SetOwnField(ref m_designation, value, (int)SpecStandartFields.iMark, bUpdateParent);
        public void Set_Denomination(string value, bool bUpdateParent, bool bUpdateFormat) => SetOwnField(ref m_denomination, value, (int)SpecStandartFields.iName, bUpdateParent);
        public void Set_Format(string value, bool bUpdateParent, bool bUpdateFormat) => SetOwnField(ref m_format, value, (int)SpecStandartFields.iFormat, bUpdateParent);
        public void Set_Count(int value, bool bUpdateParent) => SetOwnField(ref m_count, value, (int)SpecStandartFields.iCount, bUpdateParent);
        public void Set_Weight(double value, bool bUpdateParent) => SetOwnField(ref m_weight, value, (int)SpecStandartFields.iMass, bUpdateParent);
        public void Set_FormatID(McObjectId id, bool bUpdate) => m_formatId = Attach(m_formatId, id);

        public void Set_RecFormatID(int recId, McObjectId id, bool bUpdate)
        {
            Attach(Get_RecFormatID(recId), id);
            if (id.IsNull) m_recFormatIds.Remove(recId);
            else m_recFormatIds[recId] = id;
        }

        /// <summary>This object leaves the format it was bound to and registers on the new one (the format's reactors).</summary>
        private McObjectId Attach(McObjectId old, McObjectId id)
        {
            (old.GetObject() as McEntity)?.DbEntity.RemoveReactor(ID, true);
            (id.GetObject() as McEntity)?.DbEntity.AddReactor(ID, true);
            return id;
        }

        private void SetOwnField<T>(ref T field, T value, int fieldId, bool bUpdateParent)
        {
            field = value;
            if (bUpdateParent && m_recordIdInParent >= 0)
                (m_parentSpecObject.GetObject() as McSpecificationObject)?.getSpecification().SetRecordData(m_recordIdInParent, fieldId, value);
        }

        /// <summary>Takes designation, name, format and count from this object's record in its parent's specification.</summary>
        public void UpdateDataFromParentSpec()
        {
            SpecRecord rec = (m_parentSpecObject.GetObject() as McSpecificationObject)?.getSpecification().GetRecordRef(m_recordIdInParent);
            if (rec == null) return;
            m_designation = rec.GetFieldCont((int)SpecStandartFields.iMark)?.ToString() ?? string.Empty;
            m_denomination = rec.GetFieldCont((int)SpecStandartFields.iName)?.ToString() ?? string.Empty;
            m_format = rec.GetFieldCont((int)SpecStandartFields.iFormat)?.ToString() ?? string.Empty;
            if (rec.GetFieldCont((int)SpecStandartFields.iCount) is int count) m_count = count;
        }

        /// <summary>The document holds no 2d/3d view configurations: every object is supported.</summary>
        public bool IsSupportedInCurrentConfiguration() => true;

        /// <summary>Removes the object, and with bChildren the objects of its records, from the document.</summary>
        public void Delete(bool bChildren)
        {
            if (bChildren)
            {
                var filter = new ObjectFilter();
                filter.SetCurrentDocument();
                filter.AddType(TypeID);
                foreach (McObjectId id in McObjectManager.SelectObjects(filter) ?? new List<McObjectId>())
                    if (id.GetObject() is McSpecificationObject child && child.m_parentSpecObject == ID)
                        child.Delete(true);
            }
            McObjectManager.RemoveFromDocument(DbObject);
        }

        // The table editor, leader editing and sheets are drawn by the engine: plain here.
        public void EditSpecification() { }
        public void Edit(McObjectId idLeader, bool bModal) { }
        /// <summary>A position leader of the record: the command line has no picking, so it is placed as it is, in the active document.</summary>
        public void CreateLeader(int recId)
        {
            if (!(McObjectManager.Create(McSpecLeader.TypeID) is McSpecLeader leader) || !McObjectManager.Add2Document(leader.DbEntity)) return;
            leader.SetSpecObjectID(ID);
            var info = new SpecLeaderInfo { idLeader = leader.ID };
            info.items.Add(new SpecLeaderItemInfo { iRecordId = recId });
            getSpecification().SetLeader(info);
        }
        public void UpdateFormat(int recId) { }
        public void UpdateLinks(bool bUpdate) { }
    }

    public partial class SpecRecord
    {
        internal readonly Dictionary<int, object> m_fields = new Dictionary<int, object>();
        internal int m_uid;

        public int GetUID() => m_uid;
        public object GetFieldCont(int fieldId) => m_fields.TryGetValue(fieldId, out object value) ? value : null;

        public bool SetFieldCont(int fieldId, object value)
        {
            m_fields[fieldId] = value;
            return true;
        }
    }

    public partial class McSpecification
    {
        private readonly SortedDictionary<int, SpecRecord> m_records = new SortedDictionary<int, SpecRecord>();
        private readonly List<SpecLeaderInfo> m_leaders = new List<SpecLeaderInfo>();
        private readonly Dictionary<McObjectId, SpecObjectInfo> m_links = new Dictionary<McObjectId, SpecObjectInfo>();
        private SpecStyle m_style;
        internal McObjectId m_specObjectId = McObjectId.Null;

        /// <summary>A new record under the id asked for, or the next free id for a negative one; -1 when the id is taken.</summary>
        public int CreateRecord(int uid)
        {
            if (uid < 0) uid = m_records.Count == 0 ? 0 : m_records.Keys.Max() + 1;
            else if (m_records.ContainsKey(uid)) return -1;
            m_records[uid] = new SpecRecord { m_uid = uid };
            return uid;
        }

        public bool RemoveRecord(int uid) => m_records.Remove(uid);

        /// <summary>Copies the fields of record iRecordFrom (those listed; all for null) into pRecordTo. The wrapper's Copy(rec, from) passes null, which binds here.</summary>
        public bool Copy(SpecRecord pRecordTo, int iRecordFrom, ICollection<int> fields)
        {
            SpecRecord from = GetRecordRef(iRecordFrom);
            if (from == null || pRecordTo == null) return false;
            foreach (KeyValuePair<int, object> f in from.m_fields)
                if (fields == null || fields.Contains(f.Key)) pRecordTo.SetFieldCont(f.Key, f.Value);
            return true;
        }
        public SpecRecord GetRecordRef(int uid) => m_records.TryGetValue(uid, out SpecRecord rec) ? rec : null;
        public List<SpecRecord> GetAllRecords() => m_records.Values.ToList();
        public object GetRecordData(int uid, int fieldId) => GetRecordRef(uid)?.GetFieldCont(fieldId);
        public bool SetRecordData(int uid, int fieldId, object value) => GetRecordRef(uid)?.SetFieldCont(fieldId, value) ?? false;
        public McObjectId GetSpecObjectID() => m_specObjectId;
        public SpecType GetDocType() => SpecType.tSpcSimple;
        public int GetPerfInfoCount() => 0;

        public SpecStyle GetStyle() => m_style ?? (m_style = new SpecStyle());
        public int GetPartitionCount() => GetStyle().GetPartitionCount();
        public int GetPartitionId(int index) => GetStyle().GetPartitionId(index);
        public string GetPartitionName(int id) => GetStyle().GetPartitionName(id);
        public int GetPartitionIndex(int id) => GetStyle().m_partitions.FindIndex(p => p.Key == id);
        public int GetPartitionIdByName(string name) => GetStyle().m_partitions.FirstOrDefault(p => p.Value == name) is var p && p.Value != null ? p.Key : -1;
        /// <summary>Positions are numbered in every partition but the documentation.</summary>
        public bool IsPartitionHasPositions(int id) => id != (int)SpecStandartPartitions.ptnDocumentation;

        public List<SpecLeaderInfo> GetLeaders() => m_leaders.ToList();

        public bool SetLeader(SpecLeaderInfo info)
        {
            RemoveLeader(info.idLeader);
            m_leaders.Add(info);
            return true;
        }

        public bool RemoveLeader(McObjectId idLeader) => m_leaders.RemoveAll(l => l.idLeader == idLeader) > 0;
        public bool UpdateLeaderInfo(McObjectId idLeader) => m_leaders.Any(l => l.idLeader == idLeader);
        public SpecObjectInfo GetObjectLink(McObjectId idObject) => m_links.TryGetValue(idObject, out SpecObjectInfo info) ? info : null;
        public bool RemoveObjectLink(McObjectId idObject) => m_links.Remove(idObject);
    }

    public partial class SpecStyle
    {
        /// <summary>The partitions of the standard style: id and name, in order.</summary>
        internal readonly List<KeyValuePair<int, string>> m_partitions = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(0, "Documentation"), new KeyValuePair<int, string>(1, "Complexes"),
            new KeyValuePair<int, string>(2, "Assembly units"), new KeyValuePair<int, string>(3, "Details"),
            new KeyValuePair<int, string>(4, "Standard products"), new KeyValuePair<int, string>(5, "Other products"),
            new KeyValuePair<int, string>(6, "Materials"), new KeyValuePair<int, string>(7, "Sets"),
        };

        public int GetPartitionCount() => m_partitions.Count;
        public int GetPartitionId(int index) => index >= 0 && index < m_partitions.Count ? m_partitions[index].Key : -1;
        public string GetPartitionName(int id) => m_partitions.FirstOrDefault(p => p.Key == id).Value ?? string.Empty;
        // The standard style has no wiring partitions.
        public int GetWiringPartitionsCount() => 0;
        public bool GetWiringPartitionInfoByIndex(int index, SpecWiringPartitionInfo info) => false;
        public bool GetWiringPartitionInfoByNumber(int number, SpecWiringPartitionInfo info) => false;
    }

    [Guid("5c1f0b1e-3f57-4a53-9d36-1c8e0b0f2a41")]
    public partial class McSpecLeader
    {
        private McObjectId m_specObjectId = McObjectId.Null, m_objectLink = McObjectId.Null;

        public static new Guid TypeID => typeof(McSpecLeader).GUID;
        internal unsafe McSpecLeader() : this((IMcSpcLeader*)null) { }
        public McObjectId GetSpecObjectID() => m_specObjectId;
        public void SetSpecObjectID(McObjectId id) => m_specObjectId = id;
        public McObjectId ObjectLink() => m_objectLink;
        public void SetObjectLink(McObjectId id, McGeomParam param) => m_objectLink = id;
    }

    [Guid("9a0b3c55-6e0d-4f7e-8d61-0c2b5f9e7d13")]
    public partial class McSpecNativeCodeUtilities
    {
        public static new Guid TypeID => typeof(McSpecNativeCodeUtilities).GUID;
        public bool _use3dSpec() => false;

        /// <summary>The assembly unit marked active among the document's specification objects.</summary>
        public McSpecificationObject GetActiveSpecObj(McObjectId idDoc)
        {
            var filter = new ObjectFilter();
            filter.SetCurrentDocument();
            filter.AddType(McSpecificationObject.TypeID);
            return (McObjectManager.SelectObjects(filter) ?? new List<McObjectId>())
                .Select(id => id.GetObject() as McSpecificationObject).FirstOrDefault(o => o != null && o.Get_IsActive());
        }

        /// <summary>The active flag stands on the objects themselves: nothing to mend.</summary>
        public void CheckActiveSpecObj(McObjectId idDoc) { }
    }
}

namespace Pelvira.Symbols.Specification
{
    /// <summary>Attribute bits of a specification record.</summary>
    [Flags]
    public enum SpecRecordAttributes
    {
        SpecRAComment = 1,
        SpecRAUpdateByLeader = 2,
        SpecRACanExcludeFromCalc = 4,
    }

    /// <summary>Partitions of the electrical specification.</summary>
    public enum ePartitions
    {
        prtComplexes = 1, prtAssemblyUnits = 2, prtMaterials = 6, prtInstruments = 8, prtElectrical, prtOuterEquipment, prtSoftware, prtWiring,
    }

    /// <summary>Where a record is placed in the specification.</summary>
    public enum eSpecPlacement
    {
        ePlacement_Main = 0, ePlacement_AdditionElectrical = 1,
    }
}

namespace Pelvira.Symbols
{
    [Guid("0f6c9d7a-2b4e-4c1d-9e3f-7a8b6c5d4e21")]
    public partial class McFormat
    {
        public static new Guid TypeID => typeof(McFormat).GUID;
        internal unsafe McFormat() : this((IMcFormat*)null) { }
        /// <summary>First sheet, automatic numbering, start of a numbering.</summary>
        public bool First { get; set; }
        public bool Autonum { get; set; }
        public bool Start { get; set; }
        /// <summary>The command line has no picking: the sheet is placed as it is, in the active document.</summary>
        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType) => DatabaseServices.McObjectManager.Add2Document(DbEntity) ? hresult.s_Ok : hresult.s_False;
        /// <summary>The sheet before this one; the stand-in's formats are single sheets.</summary>
        public McFormat GetPrevSheet(bool bSameSpec) => null;
    }
}

namespace Pelvira
{
    /// <summary>Result codes the plug-ins compare with.</summary>
    public static class MC
    {
        public const hresult S_OK = hresult.S_OK;
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class McTabManager
    {
        public bool Add(object control, string name, string sysName, System.Drawing.Icon icon) => Add(control, name, sysName, icon?.ToBitmap(), System.Drawing.Color.Empty);
    }
}

namespace Pelvira.Symbols.Specification
{
    /// <summary>Partitions of a custom (user) specification that hold no positions.</summary>
    public enum Partition
    {
        Base = 0, Formats = 1, PrepArea = 2,
    }

    public partial class MFC_SpecDialogWrapper
    {
        /// <summary>Selects the object in the engine's specification dialog tree: plain, the stand-in has no such dialog.</summary>
        public void SelectSpecObject(McObjectId id) { }
    }
}
