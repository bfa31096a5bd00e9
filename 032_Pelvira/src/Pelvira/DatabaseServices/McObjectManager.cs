using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.AplicationServices;

namespace Pelvira
{
    public partial class McObject
    {
        internal McObjectId m_id;
        internal DatabaseServices.McDocument m_ownerDoc;

        static long s_lastIdentity;

        /// <summary>The engine gives each object made here a native object of its own; the stand-in gives it an identity.</summary>
        protected internal unsafe McObject() : this(0.0)
        {
            m_pPtr = (IMcObject*)System.Threading.Interlocked.Increment(ref s_lastIdentity);
        }

        internal unsafe McObject(IMcObject* p) : this(0.0)
        {
            m_pPtr = p;
        }

        /// <summary>Id of the object in its document; empty until the object is added to one.</summary>
        public McObjectId ID
        {
            get { return m_id; }
        }
    }
}

namespace Pelvira.DatabaseServices
{
    /// <summary>
    /// The object manager of the application: adds objects to the documents, finds them by id,
    /// type or filter, tells of their changes and erases them. Every change is reported through
    /// GlobalEvents (ObjectAppended, ObjectChanged, ObjectErased).
    /// </summary>
    public static partial class McObjectManager
    {
        /// <summary>Modes of the command in progress.</summary>
        public enum CommandMode
        {
            None = 0,
            Command = 1,
            Transparent = 2,
            ControlElement = 9001, ForObject, Invisible, Modeless, Normal, PLACE, ReadDocument, Regen, SimpleTransform, UCM_NONE, Undefined, eNormalMode // names 012 uses
        }

        public static CommandMode CurrentCommandMode
        {
            get { return McContext.s_runningCommands > 0 ? CommandMode.Command : CommandMode.None; }
        }

        public static bool IsInCommand
        {
            get { return CurrentCommandMode != CommandMode.None; }
        }

        /// <summary>
        /// Adds obj to the active document under a new id. False when obj is null or already in a
        /// document.
        /// </summary>
        public static bool Add2Document(McDbObject obj)
        {
            return Add2Document(obj, McDocumentsManager.GetActiveDoc());
        }

        internal static bool Add2Document(McObject obj, McDocument doc)
        {
            if (obj == null || doc == null || obj.m_ownerDoc != null)
                return false;
            if (obj.m_id == default(McObjectId))
                obj.m_id = new McObjectId(Guid.NewGuid());
            obj.m_ownerDoc = doc;
            // The object a primitive draws goes into the document with it, under its id.
            if (obj is McDbEntity dbEntity && dbEntity.m_entity != null)
            {
                dbEntity.m_entity.m_id = obj.m_id;
                dbEntity.m_entity.m_ownerDoc = doc;
            }
            doc.m_objects[obj.m_id] = obj;
            doc.m_handles.Add(obj.m_id);
            GlobalEvents.FireObjectAppended(obj.m_id);
            return true;
        }

        /// <summary>Object of the id in any open document (the object its primitive draws, if any), else null.</summary>
        public static McObject GetObject(McObjectId id)
        {
            McObject obj = FindObject(id);
            return (obj as McDbEntity)?.Entity ?? obj;
        }

        /// <summary>What the document holds under the id, else null.</summary>
        internal static McObject FindObject(McObjectId id)
        {
            foreach (McDocument doc in McDocumentsManager.s_docs)
                if (doc.m_objects.TryGetValue(id, out McObject obj))
                    return obj;
            return null;
        }

        public static Guid QueryObjectTypeID(McObjectId id)
        {
            McObject obj = GetObject(id);
            return obj == null ? Guid.Empty : obj.GetType().GUID;
        }

        public static Type QueryObjectType(McObjectId id)
        {
            return GetObject(id)?.GetType();
        }

        /// <summary>Tells the document that obj changed; raises ObjectChanged.</summary>
        public static void UpdateObject(McObject obj)
        {
            if (obj != null && obj.m_ownerDoc != null)
                GlobalEvents.FireObjectChanged(obj.m_id);
        }

        /// <summary>Ends the changes of the current command; subscribers of ChangesCompleted hear of it.</summary>
        public static void UpdateAll()
        {
            GlobalEvents.FireUpdateAll();
        }

        /// <summary>Takes obj out of its document. False when it is in none.</summary>
        public static bool RemoveFromDocument(McObject obj)
        {
            if (obj is McEntity entity && entity.m_dbEntity?.m_ownerDoc != null)
                obj = entity.m_dbEntity;
            if (obj == null || obj.m_ownerDoc == null || !obj.m_ownerDoc.m_objects.Remove(obj.m_id))
                return false;
            obj.m_ownerDoc = null;
            if (obj is McDbEntity dbEntity && dbEntity.m_entity != null)
                dbEntity.m_entity.m_ownerDoc = null;
            SelectionSet.Remove(obj.m_id);
            GlobalEvents.FireObjectErased(obj.m_id);
            return true;
        }

        /// <summary>Erases the object of the id from its document. False when no document has it.</summary>
        public static bool Erase(McObjectId id)
        {
            return RemoveFromDocument(FindObject(id));
        }

        /// <summary>Ids of the objects that pass the filter.</summary>
        public static List<McObjectId> SelectObjects(ObjectFilter filter)
        {
            return filter.GetObjects();
        }

        /// <summary>
        /// Asks the user to select objects. The command line of the stand-in application has no
        /// picking, so the current (pick-first) selection is the answer.
        /// </summary>
        public static McObjectId[] SelectObjects(string prompt)
        {
            if (!string.IsNullOrEmpty(prompt))
                McContext.ShowNotification(prompt);
            return SelectionSet.CurrentSelection.ToArray();
        }

        /// <summary>Guids of the object types met so far.</summary>
        internal static Dictionary<Type, Guid> gMapTypeToGuid = new Dictionary<Type, Guid>();

        /// <summary>Creates an object of the class whose Guid, or class id registered by attribute ([CustomEntity]), is clid, from the loaded assemblies; null when none.</summary>
        public static McObject Create(Guid clid)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type type = types.FirstOrDefault(t => typeof(McObject).IsAssignableFrom(t) && !t.IsAbstract && (t.GUID == clid || CustomObjectBase.McCustomBase.GetTypeID(t) == clid));
                if (type != null)
                    return (McObject)Activator.CreateInstance(type, true);
            }
            return null;
        }

        public static McObject GetObjectByGuid(Guid id)
        {
            return GetObject(new McObjectId(id));
        }

        public static Guid GetInterfaceID(Type type)
        {
            return type.GUID;
        }

        /// <summary>Update state of an object in the update queue: the stand-in updates at once, so 0.</summary>
        public static uint GetObjStatusInUpdateQueue(McObjectId id)
        {
            return 0;
        }

        /// <summary>Exploded graphics of an object: the stand-in engine draws none.</summary>
        public static List<Pelvira.Geometry.EntityGeometry> GetObjectExplodedGraphics(McObjectId id)
        {
            return new List<Pelvira.Geometry.EntityGeometry>();
        }

        /// <summary>Adds a deserialized entity to the active document.</summary>
        public static bool Add2Container(McEntity entity)
        {
            return Add2Document(entity.DbEntity);
        }

        /// <summary>Selection of the active document.</summary>
        public static McSelectionSet SelectionSet { get; } = new McSelectionSet();
    }

    /// <summary>Objects selected in the active document.</summary>
    public sealed partial class McSelectionSet
    {
        private readonly List<McObjectId> m_ids = new List<McObjectId>();

        public List<McObjectId> CurrentSelection
        {
            get { return m_ids.ToList(); }
        }

        public void ClearSelection()
        {
            if (m_ids.Count == 0)
                return;
            m_ids.Clear();
            GlobalEvents.FireSelectionChanged();
        }

        public void AddToSelection(McObjectId id)
        {
            if (m_ids.Contains(id) || McObjectManager.GetObject(id) == null)
                return;
            m_ids.Add(id);
            GlobalEvents.FireSelectionChanged();
        }

        public void SetSelection(McObjectId id)
        {
            m_ids.Clear();
            AddToSelection(id);
        }

        /// <summary>Selects the objects of ids that a document holds; returns how many are selected.</summary>
        public int SetSelection(List<McObjectId> ids)
        {
            m_ids.Clear();
            foreach (McObjectId id in ids)
                AddToSelection(id);
            return m_ids.Count;
        }

        internal void Remove(McObjectId id)
        {
            if (m_ids.Remove(id))
                GlobalEvents.FireSelectionChanged();
        }
    }

    /// <summary>The open documents and the active one.</summary>
    public static partial class McDocumentsManager
    {
        internal static readonly List<McDocument> s_docs = new List<McDocument>();
        private static McDocument s_active;

        /// <summary>The active document; the application always has one, made on first use.</summary>
        public static McDocument GetActiveDoc()
        {
            if (s_active == null)
                s_active = CreateDocument();
            return s_active;
        }

        public static McDocument ActiveDoc
        {
            get { return GetActiveDoc(); }
        }

        /// <summary>The active sheet; a document of the stand-in is its own only sheet.</summary>
        public static McDocument GetActiveSheet()
        {
            return GetActiveDoc();
        }

        public static McDocument ActiveSheet
        {
            get { return GetActiveSheet(); }
        }

        public static McObjectId ActiveSheetID
        {
            get { return GetActiveSheet().ID; }
        }

        public static McDocument GetDocument(McObjectId id)
        {
            return s_docs.FirstOrDefault(d => d.ID == id);
        }

        public static List<McDocument> GetDocuments()
        {
            return s_docs.ToList();
        }

        /// <summary>Makes a new empty document, makes it active and reports it.</summary>
        public static McDocument CreateDocument()
        {
            var doc = new McDocument();
            doc.m_id = new McObjectId(Guid.NewGuid());
            s_docs.Add(doc);
            if (s_active != null)
                GlobalEvents.FireDeactivateDocument(s_active);
            s_active = doc;
            GlobalEvents.FireDocumentOpened(doc);
            GlobalEvents.FireActivateDocument(doc);
            return doc;
        }

        /// <summary>Closes doc: its objects go with it and another document becomes active.</summary>
        public static void CloseDocument(McDocument doc)
        {
            if (doc == null || !s_docs.Remove(doc))
                return;
            GlobalEvents.FireCloseDocument(doc);
            foreach (McObjectId id in doc.m_objects.Keys)
                McObjectManager.SelectionSet.Remove(id);
            doc.m_objects.Clear();
            if (s_active == doc)
            {
                s_active = s_docs.LastOrDefault();
                if (s_active != null)
                    GlobalEvents.FireActivateDocument(s_active);
            }
        }
    }

    public partial class McDocument
    {
        internal readonly Dictionary<McObjectId, McObject> m_objects = new Dictionary<McObjectId, McObject>();

        internal McDocument()
        {
        }

        internal unsafe McDocument(IMcDocument* doc)
        {
            m_pClass = doc;
        }

        /// <summary>Adds obj to this document.</summary>
        public bool AddObject(McDbObject obj)
        {
            return McObjectManager.Add2Document(obj, this);
        }

        /// <summary>Ids of the objects of this document.</summary>
        public List<McObjectId> GetObjects()
        {
            return m_objects.Keys.ToList();
        }

        public bool IsHidden
        {
            get { return false; }
        }

        public bool IsSub
        {
            get { return false; }
        }

        internal McDocument GetTopDoc()
        {
            return this;
        }

        internal McDocument GetActiveSheet()
        {
            return this;
        }

        internal string GetPath()
        {
            return m_path ?? string.Empty;
        }

        internal string m_path;
    }

    /// <summary>
    /// Picks objects of the open documents: by document, by type (class id or .NET type) and by
    /// bounds. With no document named the active one is searched.
    /// </summary>
    public partial class ObjectFilter
    {
        private readonly List<McObjectId> m_docs = new List<McObjectId>();
        private readonly List<Guid> m_types = new List<Guid>();
        private readonly List<string> m_layers = new List<string>();

        public bool IncludeChildren { get; set; }
        public bool IncludeInvisible { get; set; }

        public static ObjectFilter Create()
        {
            return new ObjectFilter();
        }

        public ObjectFilter AddDoc(McDocument doc)
        {
            return AddDocId(doc.ID);
        }

        public ObjectFilter AddDocId(McObjectId docId)
        {
            m_docs.Add(docId);
            return this;
        }

        public ObjectFilter SetCurrentDocument()
        {
            m_docs.Clear();
            return AddDoc(McDocumentsManager.GetActiveDoc());
        }

        public ObjectFilter SetCurrentSheet()
        {
            m_docs.Clear();
            return AddDoc(McDocumentsManager.GetActiveSheet());
        }

        public ObjectFilter AddType(Guid typeId)
        {
            m_types.Add(typeId);
            return this;
        }

        public ObjectFilter AddTypes(IEnumerable<Guid> typeIds)
        {
            m_types.AddRange(typeIds);
            return this;
        }

        /// <summary>True when obj is of a type of the filter (its class id or a base class's).</summary>
        internal bool Accepts(McObject obj)
        {
            if (m_layers.Count > 0 && !m_layers.Contains((obj as McDbEntity)?.Layer))
                return false;
            if (m_types.Count == 0)
                return true;
            // A primitive counts as the object it draws.
            object target = (obj as McDbEntity)?.Entity ?? (object)obj;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                if (m_types.Contains(t.GUID))
                    return true;
            return false;
        }

        public List<McObjectId> GetObjects()
        {
            IEnumerable<McDocument> docs = m_docs.Count == 0
                ? new[] { McDocumentsManager.GetActiveDoc() }
                : McDocumentsManager.s_docs.Where(d => m_docs.Contains(d.ID));
            return docs.SelectMany(d => d.m_objects.Values).Where(Accepts).Select(o => o.m_id).ToList();
        }
    }
}
