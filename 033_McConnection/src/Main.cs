/*
 * Hosts the McConnection extension for the Pelvira platform. It subscribes to global editor
 * events, defines the commands that place ports, traces and equipment, and keeps process-wide
 * static caches that those commands share. Most commands call OnCommandStart first. That call
 * refreshes the highlight color, rereads the project networks and rebuilds the database template
 * lists. It also drops the connectors library when its source has changed, so the lazy accessors
 * rebuild it on next use. Work that must wait for a command to finish is queued in static sets and
 * drained by CommandEndedHandler, while placement state persists between runs in one binary file
 * per data type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Symbology;
using Pelvira.Geometry;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.WinForms;
using Pelvira.EditorInput;
using Pelvira.Projects;
using Pelvira.Publish;

using Pelvira.Design;
using Pelvira.Painter;

using MapiExtComponents;

using ConnectXInfo;

namespace McConnection
{
    /// <summary>
    /// PelviRa component main class.
    /// </summary>
    /// 
    public partial class Main : IExtensionApplication
    {
        #region Private section
        //--------------------------------------------------------------------------
        //////////////////////////////////////////////////////////////////////////
        /// private data
        /// 

        // PelviRa main application window
        public static IWin32Window MainAppWindow = null;

        // sidebar switch tab
        public static NetPrjSwitchTabForm NetTab = null;

        // objects to be erased on command end
        public static HashSet<McObjectId> Objects4Erase = new HashSet<McObjectId>();

        // objects which markers must be rebuilt on command end
        public static HashSet<McObjectId> Objects4RebuildMarkers = new HashSet<McObjectId>();

        // net objects to be updated links on command end
        public static Dictionary<uint, HashSet<uint>> RemovedNetObjects = new Dictionary<uint, HashSet<uint>>();

        // colors
        public static readonly System.Drawing.Color ColorGreen = Renlelia.GUI.Controls.McsPropertyGrid.Secondary.McEntityComboBox.ColorGreen;
        /// <summary>
        /// Starts as the same green as ColorGreen but, unlike it, is writable. OnCommandStart
        /// overwrites it from a color parameter, and HighlightObject and DrawStartPlace paint with
        /// it.
        /// </summary>
        public static System.Drawing.Color ColorHL = Renlelia.GUI.Controls.McsPropertyGrid.Secondary.McEntityComboBox.ColorGreen;
        public static System.Drawing.Color ColorGripSimple = System.Drawing.Color.Blue;
        public static System.Drawing.Color ColorGripIntel = Renlelia.GUI.Controls.McsPropertyGrid.Secondary.McEntityComboBox.ColorGreen;
        public static System.Drawing.Color ColorLinkGood = System.Drawing.Color.Green;

        // tolerance class
        public static readonly Tolerance tol = new Tolerance(0.0001);

        //--------------------------------------------------------------------------
        //////////////////////////////////////////////////////////////////////////
        ///  data templates
        ///  
        // templates for objects from database
        public static Dictionary<System.Int32, DbTypeTemplates> mapDbTemplates = new Dictionary<System.Int32, DbTypeTemplates>();

        // templates for trace types from database ( for cache of intensive queries !)
        protected static Dictionary<System.Int64, System.String> mapTemplateConnectTypes = new Dictionary<System.Int64, System.String>();

        #region Connectors library synchronization
        //--------------------------------------------------------------------------
        //////////////////////////////////////////////////////////////////////////
        /// connectors library synchronization
        /// 
        internal static McXPropLibrary XLibrary
        {
            // Builds the library together with the system records on first read, so callers never
            // have to call CreateLibraryAndRecords themselves. The result can still be null if
            // building fails.
            get
            {
                if (m_XPLibrary == null)
                    CreateLibraryAndRecords();
                return m_XPLibrary;
            }
            // A null value is ignored. A new library replaces the old one only after the old one
            // is disposed, so no other code may keep using the previous instance.
            set
            {
                if (value != null)
                {
                    if (m_XPLibrary != null)
                        m_XPLibrary.Dispose();
                    m_XPLibrary = value;
                }
            }
        }
        /// <summary>
        /// Builds whichever of the library and the system records is missing, sharing one XTool
        /// between the two initializations. Returns true only when both exist afterwards. The
        /// library is initialized with the current LibraryData object.
        /// </summary>
        internal static bool CreateLibraryAndRecords()
        {
            XTool pTool = null;
            if (m_XPLibrary == null)
            {
                if (pTool == null)
                    pTool = new XTool();
                m_XPLibrary = pTool.InitLibraryXml(LibraryData);
            }
            if (m_XRecords == null)
            {
                if (pTool == null)
                    pTool = new XTool();
                m_XRecords = pTool.InitSystemRecordsXml();
            }

            return (m_XPLibrary != null && m_XRecords != null);
        }
        /// <summary>
        /// Sync record kept beside the library. OnCommandStart compares its Time and PathDb with
        /// the database source to decide whether the cached library is stale, and it is replaced by
        /// a fresh instance whenever the library is dropped.
        /// </summary>
        internal static McLibrarySyncData LibraryData
        {
            get { return m_LibData; }
            set { m_LibData = value; }
        }
        protected static McXPropLibrary m_XPLibrary = null;
        protected static McLibrarySyncData m_LibData = new McLibrarySyncData();


        #endregion Connectors library synchronization

        //--------------------------------------------------------------------------
        //////////////////////////////////////////////////////////////////////////
        /// net project switcher object
        /// 
        public static McNetSwitcher NetSwitcher
        {
            // Created on first use and kept afterwards. Commands reach the active project's
            // managers and the managers of other projects through it.
            get
            {
                if (m_NetSwitcher == null)
                    m_NetSwitcher = new McNetSwitcher();
                return m_NetSwitcher;
            }
        }
        protected static McNetSwitcher m_NetSwitcher = null;

        
        //--------------------------------------------------------------------------
        //////////////////////////////////////////////////////////////////////////
        /// Info4NET2 section object
        /// 
        internal static McXRecordSet XRecords
        {
            // If either the library or the records are missing, both are rebuilt through
            // CreateLibraryAndRecords. If the records still could not be made, an empty
            // McXRecordSet is stored, so readers of this property never get null.
            get
            {
                if (m_XPLibrary == null || m_XRecords == null)
                    CreateLibraryAndRecords();
                if (m_XRecords == null)
                    m_XRecords = new McXRecordSet();
                return m_XRecords;
            }
            // Null is ignored. The previous record set is cleared, not disposed, before the new
            // one takes its place.
            set
            {
                if (value != null)
                {
                    if (m_XRecords != null)
                        m_XRecords.Clear();
                    m_XRecords = value;
                }
            }
        }
        protected static McXRecordSet m_XRecords = null;


        //--------------------------------------------------------------------------
        //////////////////////////////////////////////////////////////////////////
        /// Drawing section
        /// 
        public static Pelvira.Painter.McPainter DocPainter
        {
            // Keeps one temporary overlay painter tied to the active document's ID. With no active
            // document it returns null. If the document is unchanged it returns the cached
            // painter. Otherwise it tears down the old painter and builds a new one on the active
            // view, so switching documents discards whatever the old painter showed.
            get
            {
                McDocument pDoc = McDocumentsManager.GetActiveDoc();
                if (pDoc == null)
                    return null;
                if (pDoc.ID == m_docIdPainter)
                {
                    return m_painter;
                }
                // The steps RemoveAll, Update, Reset clear the drawn items and refresh the view
                // before the painter is released, and the document ID is reset with it.
                if (m_painter != null)
                {
                    m_painter.RemoveAll();
                    m_painter.Update();
                    m_painter.Reset();
                    m_painter = null;
                    m_docIdPainter = McObjectId.Null;
                }
                m_painter = new Pelvira.Painter.McPainter();
                m_painter.Init(pDoc.ActiveView, Pelvira.Painter.OverlayTypes.Overlay, Pelvira.Painter.DrawingModes.Temporary);
                m_docIdPainter = pDoc.ID;
                return m_painter;
            }
            // Only null has an effect: it clears and releases the painter and forgets its
            // document. Any non-null value is ignored, so a new painter can only come from reading
            // the property.
            set
            {
                if (value == null)
                {
                    if (m_painter != null)
                    {
                        m_painter.RemoveAll();
                        m_painter.Update();
                        m_painter.Reset();
                        m_painter = null;
                        m_docIdPainter = McObjectId.Null;
                    }
                }
            }
        }

        protected static McPainter m_painter = null;
        /// <summary>
        /// McObjectId.Null means no painter is bound. The getter compares the active document ID
        /// against this value to decide whether to reuse m_painter.
        /// </summary>
        protected static McObjectId m_docIdPainter = McObjectId.Null;

        #endregion Private section
        //--------------------------------------------------------------------------
        #region Protected section
        //--------------------------------------------------------------------------
        #region structures & classes

        /// <summary>
        /// geometry direction modes, valid values:
        /// 0 = view, the direction stays freeware
        /// 1 = parallel, outward
        /// 2 = parallel, inward
        /// 3 = perpendicular, counterclockwise
        /// 4 = perpendicular, clockwise
        /// </summary>
        public enum GeomDirectionModes
        {
            /// <summary>
            /// GetGeomParamDirection tests only the four parallel and perpendicular modes. For
            /// Freeware, and likewise for Assoc, it leaves the direction exactly as the geometry
            /// gives it.
            /// </summary>
            Freeware = 0,
            Parallel_Forward = 1,
            Parallel_Backward = 2,
            Perpendicular_Forward = 3,
            Perpendicular_Backward = 4,
            // the names the placers store in McGeomParam.Data
            ATTACH_TANGENT = Parallel_Forward, ATTACH_TANGENT_INV = Parallel_Backward,
            /// <summary>
            /// These aliases share the numeric values above, so values stored under either name
            /// compare equal.
            /// </summary>
            ATTACH_NORMAL = Perpendicular_Forward, ATTACH_NORMAL_INV = Perpendicular_Backward,
            // direction taken from the host equipment's frame turned by the free angles
            Assoc = 5,
        };

        /// <summary>Bits of a network object's state (ObjNetState) that say what is to be written to its project node.</summary>
        [Flags]
        public enum NetState : uint
        {
            /// <summary>
            /// Each member reuses bits from NetStates, so after a cast a NetState can be combined
            /// with or tested against NetStates values directly.
            /// </summary>
            GeomModified = NetStates.ChangedGeometry,
            DataModified = NetStates.ChangedData,
            /// <summary>
            /// The union of the three error bits, so a test such as (state &amp; NetTestWarning) !=
            /// 0 catches any one of them.
            /// </summary>
            NetTestWarning = NetStates.ErrorGeometry | NetStates.ErrorData | NetStates.ErrorLogic,
        };

        #endregion structures & classes

        #region IExtensionApplication

        /// <summary>
        /// Sets the resource culture before anything else so later resource strings follow the
        /// platform culture, then attaches the handlers below to the global events. Each += adds
        /// one subscription per call.
        /// </summary>
        public void Initialize()
        {
            Properties.Resources.Culture = Pelvira.AplicationServices.McContext.GetCulture();
            Pelvira.AplicationServices.GlobalEvents.EditObject += new EventHandler<Pelvira.AplicationServices.EditObjectArgs>(NetObjectEdit);
            Pelvira.AplicationServices.GlobalEvents.EditObjects += new EventHandler<Pelvira.AplicationServices.EditObjectsArgs>(NetObjectsEdit);
            Pelvira.AplicationServices.GlobalEvents.ChangesCompleted += new EventHandler<Pelvira.AplicationServices.ChangesEventsArgs>(NetChangesCompleted);
            Pelvira.AplicationServices.GlobalEvents.CustomEvent += new EventHandler<Pelvira.AplicationServices.CustomEventEventArgs>(CustomEventHandler);
            Pelvira.AplicationServices.GlobalEvents.ParamChanged += new EventHandler<Pelvira.AplicationServices.ParamEventArgs>(ParamChangedHandler);
            Pelvira.AplicationServices.GlobalEvents.ObjectAppended += new EventHandler<Pelvira.AplicationServices.ObjectEventArgs>(ObjectAppendedHandler);
            Pelvira.AplicationServices.GlobalEvents.CommandEnded += new EventHandler<Pelvira.AplicationServices.StringEventArgs>(CommandEndedHandler);
        }

        /// <summary>
        /// Only drops the reference to the sidebar tab.
        /// </summary>
        public void Terminate()
        {
            if (NetTab != null)
                NetTab = null;
        }

        // create sidebar tab on sidebar creation
        private void CustomEventHandler(object sender, Pelvira.AplicationServices.CustomEventEventArgs arg)
        {
            // Runs only for the sidebar-created event and only while no tab exists, so the tab is
            // built at most once. If the sidebar is not available, NetTab stays null and a later
            // event can try again.
            if (Pelvira.AplicationServices.CustomEventEventArgs.CustomEventEnum.SidebarCreated == arg.Event && NetTab == null)
            {
                McProjectCtrl pSideBar = McProjectManager.GetSideBar();
                if (pSideBar != null)
                {
                    NetTab = new NetPrjSwitchTabForm();
                    pSideBar.SetSubWindow("Connection", NetTab);
                }
            }
        }

        /// <summary>
        /// For a single edited connector, trace, equipment or schematic-links object, this only
        /// refreshes shared state through OnCommandStart. It never sets EditComplete, so the edit
        /// itself is left to other handlers.
        /// </summary>
        private void NetObjectEdit(object sender, Pelvira.AplicationServices.EditObjectArgs arg)
        {
            // An edit already marked complete by another handler is ignored.
            if (arg.EditComplete)
                return;
            if (arg.Entity.ClassID == McConnectorObj2.TypeID ||
                arg.Entity.ClassID == McTraceObj2.TypeID ||
                arg.Entity.ClassID == McEquipmentObj2.TypeID ||
                arg.Entity.ClassID == McSchematicLinksObj2.TypeID)
                OnCommandStart();
        }

        private void NetObjectsEdit(object sender, Pelvira.AplicationServices.EditObjectsArgs arg)
        {
            if (arg.EditComplete)
                return;
            // Collects connectors, traces and equipment in that order. Schematic-links objects are
            // not gathered here, unlike in the single-object handler.
            List<McObjectId> ids = new List<McObjectId>();
            List<McObjectId> connectors = arg.GetObjectsByType(McConnectorObj2.TypeID);
            List<McObjectId> traces = arg.GetObjectsByType(McTraceObj2.TypeID);
            List<McObjectId> equipments = arg.GetObjectsByType(McEquipmentObj2.TypeID);
            ids.AddRange(connectors);
            ids.AddRange(traces);
            ids.AddRange(equipments);
            if (ids.Count > 0)
            {
                OnCommandStart();
                using (UniversalObjectTemplateForm dlg = new UniversalObjectTemplateForm())
                {
                    // If the dialog cannot initialize for these objects, EditComplete stays false
                    // and the event passes on unchanged.
                    if (!dlg.InitTask(UniversalObjectTemplateForm.TaskModes.EditObjects, ids))
                        return;
                    dlg.ShowDialog(Pelvira.AplicationServices.McContext.MainWindow());
                    // Set after the modal dialog closes, whatever its result, so the batch edit
                    // counts as handled.
                    arg.EditComplete = true;
                }
            }
        }

        private void NetChangesCompleted(object sender, Pelvira.AplicationServices.ChangesEventsArgs arg)
        {
        }

        /// <summary>
        /// Drains the three deferred queues when a command ends, in a fixed order: schematic-link
        /// cleanup for removed network objects, then erasing queued objects, then rebuilding
        /// markers. Each queue is cleared after it is processed, so nothing carries over into the
        /// next command.
        /// </summary>
        private void CommandEndedHandler(object sender, Pelvira.AplicationServices.StringEventArgs e)
        {
            // update links of removed net objects
            if (RemovedNetObjects.Count > 0)
            {
                McDocument pDoc = McDocumentsManager.GetActiveDoc();
                // Only the existing Connection project of the active document is considered, and
                // every topology manager found for that project is visited.
                McProject pPrj = McProjectManager.GetProject(pDoc, McProjectManager.GetPrjType.Existing, "Connection", null);
                foreach (McTopManager pMgr in NetSwitcher.FindManagers4Project(pPrj.ID))
                {
                    // A manager whose project is not ready is asked to get ready before its links
                    // object is requested.
                    if (!pMgr.MgrProject.IsReady())
                        pMgr.MgrProject.TryReady();
                    McSchematicLinksObj2 pLinks = pMgr.MgrProject.GetSchematicLinksObject(pDoc);
                    if (pLinks != null)
                    {
                        bool bChanged = false;
                        // Entries are matched by network id. With RemovedNetObjects holding {7:
                        // {12, 15}} and a links object whose NetworkId is 7, ids 12 and 15 are
                        // removed from it. Entries for other networks leave it untouched.
                        foreach (KeyValuePair<uint, HashSet<uint>> pair in RemovedNetObjects)
                        {
                            if (pair.Key == pLinks.NetworkId)
                            {
                                foreach (uint idNet in pair.Value)
                                {
                                    if (pLinks.RemoveNetId(idNet))
                                        bChanged = true;
                                }
                            }
                        }
                        // The database entity is written back only if at least one id was actually
                        // removed.
                        if (bChanged)
                            pLinks.DbEntity.Update();
                    }
                }
                RemovedNetObjects.Clear();
            }
            // erase objects
            if (Objects4Erase.Count > 0)
            {
                // Because the queue is a HashSet, an id queued several times is erased only once.
                foreach (McObjectId id in Objects4Erase)
                    McObjectManager.Erase(id);
                Objects4Erase.Clear();
            }
            // rebuild markers
            if (Objects4RebuildMarkers.Count > 0)
            {
                // Maps each object to the markers it reports for rebuilding. Objects that are not
                // McDynPropObject2, or that report nothing to rebuild, are left out of the map.
                Dictionary<McObjectId, IEnumerable<KeyValuePair<long, McObjectId>>> markers = new Dictionary<McObjectId, IEnumerable<KeyValuePair<long, McObjectId>>>();
                IDictionary<McObjectId, IDictionary<long, McObjectId>> placed;
                foreach (McObjectId id in Objects4RebuildMarkers)
                {
                    McDynPropObject2 pObj = id.GetObject() as McDynPropObject2;
                    if (pObj != null)
                    {
                        List<KeyValuePair<long, McObjectId>> objMarkers = null;
                        if (pObj.PrepareMarkers4Rebuild(out objMarkers))
                            markers.Add(id, objMarkers);
                    }
                }
                // The placing service is told about the three network object types once per
                // process, before its first MarkObjects call. m_bPlaceServiceInitialized guards
                // this.
                if (!m_bPlaceServiceInitialized)
                {
                    Renlelia.PlacingService.PlacingService.InitializeExternalTypesForRules(new Type[] { typeof(McConnectorObj2), typeof(McEquipmentObj2), typeof(McTraceObj2) });
                    m_bPlaceServiceInitialized = true;
                }
                // MarkObjects returns, per object, the marker key and object id pairs it placed. A
                // null result leaves every existing marker as it is.
                placed = Renlelia.PlacingService.PlacingService.MarkObjects(markers);
                if (placed != null)
                {
                    foreach (McObjectId id in placed.Keys)
                    {
                        McDynPropObject2 pObj = id.GetObject() as McDynPropObject2;
                        if (pObj != null)
                        {
                            // Existing markers are cleared first, so afterwards each returned
                            // object holds exactly the markers the service placed for it.
                            pObj.ClearMarkers();
                            IDictionary<long, McObjectId> objMarkers = placed[id];
                            foreach (long key in objMarkers.Keys)
                                pObj.AddMarker(key, objMarkers[key]);
                        }
                    }
                }
                Objects4RebuildMarkers.Clear();
            }
        }

        /// <summary>
        /// For the watched parameter, the trace connect-type cache is emptied before the template
        /// lists are reread, so connect types are queried again. The connectors library, its sync
        /// data and the records are dropped only if a library exists. They are rebuilt lazily on
        /// next access.
        /// </summary>
        private void ParamChangedHandler(object sender, Pelvira.AplicationServices.ParamEventArgs arg)
        {
            // library path changed
            if (arg.idParam == 9)
            {
                mapTemplateConnectTypes.Clear();
                RegetDatabaseTemplates();
                if (m_XPLibrary != null)
                {
                    m_XPLibrary.Dispose();
                    m_XPLibrary = null;
                    m_LibData = new McLibrarySyncData();
                    m_XRecords = null;
                }
            }
        }

        private void ObjectAppendedHandler(object sender, Pelvira.AplicationServices.ObjectEventArgs e)
        {
        }

        /// <summary>
        /// Queues an object's network id under its network, for CommandEndedHandler to strip from
        /// schematic links. Example: objects with ObjNetId 12 and 15, both with NetNetId 7, leave
        /// RemovedNetObjects as {7: {12, 15}}, and queuing 12 again changes nothing. Returns false
        /// only for a null object.
        /// </summary>
        public static bool AddNetObject4DelayLinksUpdate(McDynPropObject2 obj)
        {
            if (obj == null)
                return false;
            HashSet<uint> netObjects = null;
            if (RemovedNetObjects.TryGetValue(obj.NetNetId, out netObjects))
                netObjects.Add(obj.ObjNetId);
            else
            {
                netObjects = new HashSet<uint>();
                netObjects.Add(obj.ObjNetId);
                RemovedNetObjects.Add(obj.NetNetId, netObjects);
            }
            return true;
        }

        #endregion IExtensionApplication

        #region  command processors

        /// <summary>
        /// Set by cmd_ConnectionsTable when it opens the modeless table. While it is true that
        /// command does nothing, so the code that closes the form has to reset it before the table
        /// can open again.
        /// </summary>
        internal static bool IsConnectorsTableFormVisible = false;

        // built-in connector state before border placement
        internal static McDbEntity m_dbBuiltInConnectorBefore = null;

        /// <summary>
        /// Becomes true once the placing service has been told the network object types, and is
        /// read only in CommandEndedHandler.
        /// </summary>
        private static bool m_bPlaceServiceInitialized = false;

        /// <summary>
        /// add connector dynamic object ( data type 820 )
        /// </summary> 
        /// 
        [CommandMethodAttribute("Port", CommandFlags.Modal | CommandFlags.NoPaperSpace)]
        public static void cmd_AddConnector()
        {
            // Places connectors repeatedly until AddEngineerObject returns a failure. idTemplate
            // is passed by reference, so the template used in one placement becomes the start for
            // the next. Each successful placement saves the state that the next one restores.
            long idTemplate = 0;
            // hr starts at 0, which IsSuccess accepts, so the first placement always runs.
            Pelvira.hresult hr = (hresult)0;
            while (hr.IsSuccess())
                hr = AddEngineerObject(DynPropTypes.DYNPROP_CONNECTOR, ref idTemplate, true);
            return;
        }

        /// <summary>
        /// add transportation conduit dynamic object ( data type 821 )
        /// </summary> 
        /// 
        [CommandMethodAttribute("Trace", CommandFlags.Modal | CommandFlags.NoPaperSpace)]
        public static void cmd_AddTrace()
        {
            // Same repeating placement loop as cmd_AddConnector, for traces, with the template
            // carried between iterations.
            long idTemplate = 0;
            Pelvira.hresult hr = (hresult)0;
            while (hr.IsSuccess())
                hr = AddEngineerObject(DynPropTypes.DYNPROP_TRACE, ref idTemplate, true);
            return;
        }

        /// <summary>
        /// extend transportation conduit
        /// </summary> 
        /// 
        [CommandMethodAttribute("ExtendTrace", CommandFlags.Modal | CommandFlags.NoPaperSpace | CommandFlags.Session)]
        public static void cmd_ExtendTrace()
        {
            // Works only on a trace picked here. A pick that does not resolve to a McTraceObj2
            // ends the command without a message.
            McObjectId objId = McObjectManager.SelectObject(Properties.Resources.IDS_SELECT_TRACE_TO_EXTEND, McTraceObj2.TypeID);
            if (objId.IsNull)
                return;
            McTraceObj2 pObj = objId.GetObject() as McTraceObj2;
            if (pObj == null)
                return;
            // A non-null ParamEnd makes the trace count as fixed, and it is refused with a
            // warning. Only traces without an end parameter reach ExtendObject.
            if (!pObj.ParamEnd.IsNull)
            {
                Pelvira.AplicationServices.McContext.PopupWarning(Properties.Resources.IDS_UNABLE_TO_EXTEND_FIXED_TRACE);
                return;
            }
            pObj.ExtendObject();
            return;
        }


        /// <summary>
        /// add object to be equipped ( data type 822 )
        /// </summary> 
        /// 
        [CommandMethodAttribute("Equipment", CommandFlags.Modal | CommandFlags.NoPaperSpace)]
        public static void cmd_AddEquipment()
        {
            // Same repeating placement loop as cmd_AddConnector, for equipment, which is saved and
            // restored together with its child devices.
            long idTemplate = 0;
            Pelvira.hresult hr = (hresult)0;
            while (hr.IsSuccess())
                hr = AddEngineerObject(DynPropTypes.DYNPROP_EQUIPMENT, ref idTemplate, true);
            return;
        }







        /// <summary>
        /// Places one connector, trace or equipment object. When bRestoreFromPreviousState is set
        /// it starts from the state saved by the last successful placement of that type; otherwise
        /// it starts from a new object carrying the template uid. On success the template uid is
        /// returned through uidTemplate and the placed state is written back to the per-type file.
        /// Any other type returns e_InvalidArg before OnCommandStart runs.
        /// </summary>
        internal static hresult AddEngineerObject(int DbType,
                                                  ref long uidTemplate,
                                                  bool bRestoreFromPreviousState)
        {
            string sPathToSave = GetFilePathForEngineerDbType(DbType);
            // An empty path marks an unsupported type, because GetFilePathForEngineerDbType
            // returns String.Empty only in that case.
            if (sPathToSave == String.Empty)
                return hresult.e_InvalidArg;
            //
            OnCommandStart();

            //
            McDynPropObject2 pObj = null;
            List<McEntity> graph = null;
            //
            bool bNetNotEquipped = (DbType == DynPropTypes.DYNPROP_EQUIPMENT);
            // Equipment is stored with its child devices, so for it the saved bytes are read
            // together with a graph of related entities.
            if (bRestoreFromPreviousState)
            {
                // LoadBinaryDataFromFile returns null when the file is missing, empty or
                // unreadable.
                byte[] data = LoadBinaryDataFromFile(sPathToSave);

                McDynPropObject2 pNetObj = null;
                if (bNetNotEquipped)
                    pNetObj = McEntity.DeserializeNewFromBytes(data, out graph) as McDynPropObject2;
                else
                    pNetObj = McEntity.DeserializeNewFromBytes(data) as McDynPropObject2;

                // The bytes are first read as a plain entity. If that gives nothing or a different
                // data type, they are read again as a network object, collecting child devices for
                // equipment.
                if (pNetObj != null && pNetObj.IsCoincidentDataType(DbType))
                    pObj = pNetObj;
                else
                {
                    if (bNetNotEquipped)
                    {
                        List<McDynPropObject2> netDevices;
                        pObj = McDynPropObject2.NetDeserializeFromBytes(data, out netDevices);
                        if (netDevices != null)
                        {
                            // Child devices are copied into the generic entity list so the later
                            // loops can treat both read paths alike.
                            graph = new List<McEntity>();
                            for (int i = 0; i < netDevices.Count; i++)
                                graph.Add(netDevices[i]);
                        }
                    }
                    else
                        pObj = McDynPropObject2.NetDeserializeFromBytes(data);
                }

                if (pObj != null)
                {
                    // A restored object takes the current style's scale and measure scale, not the
                    // ones it was saved with.
                    pObj.DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                    pObj.DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
                }

                // Equipment and its children are added to the container before placement, so each
                // child can point at the parent's database id.
                if (pObj != null && bNetNotEquipped && graph != null)
                {
                    McObjectManager.Add2Container(pObj);
                    //
                    McPhysLevelManager pPhysMgr = NetSwitcher.ActiveManager.MgrPhys;
                    foreach (McEntity item in graph)
                    {
                        McDynPropObject2 netDevice = item as McDynPropObject2;
                        if (netDevice != null)
                        {
                            // Each child gets a default network state and is inserted as is. Its
                            // ParentId and its Param.ID both point at the equipment, and the cast
                            // expects every child to be a McConnectorObj2.
                            netDevice.InitNetDefaultState();
                            netDevice.InsertAsIs = true; 
                            McObjectManager.Add2Container(netDevice);
                            netDevice.DbEntity.ParentId = pObj.DbEntity.ID;
                            //
                            (netDevice as McConnectorObj2).Param.ID = pObj.DbEntity.ID;
                            //
                            pPhysMgr.AddChildTempId(pPhysMgr.GetFreeObjectId());
                            // A free physical-level id is registered before OnPlaceStart, and the
                            // device's own network id is registered after it.
                            netDevice.OnPlaceStart();
                            pPhysMgr.AddChildTempId(netDevice.ObjNetId);
                            //
                        }
                    }
                }
            }
            //
            if (pObj == null)
            {
                // Fallback when nothing could be restored: a new object of the type, given the
                // caller's template uid unless that uid is 0, the value the template lists use for
                // no template.
                pObj = McDynPropObject2.CreateObject4DataType(DbType);
                if (pObj == null)
                    return hresult.e_InvalidArg;
                if (uidTemplate != 0)
                    pObj.TemplateUId = uidTemplate;
            }
            else
            {
                // A restored object keeps its data but gets fresh geometry parameters, axes,
                // angles and attach values, so the saved attachment is not reused by the new
                // placement.
                pObj.InitNetDefaultState();
                pObj.InsertAsIs = true;
                //
                if (pObj is McConnectorObj2)
                {
                    (pObj as McConnectorObj2).Param = new McGeomParam();
                    (pObj as McConnectorObj2).ucsX = Vector3d.XAxis;
                    (pObj as McConnectorObj2).ucsY = Vector3d.YAxis;
                    (pObj as McConnectorObj2).AssocFreeNormalAngle = 0.0;
                    (pObj as McConnectorObj2).AssocFreeXAngle = 0.0;
                }
                else if (pObj is McEquipmentObj2)
                {
                    (pObj as McEquipmentObj2).Param = new McGeomParam();
                    (pObj as McEquipmentObj2).ucsX = Vector3d.XAxis;
                    (pObj as McEquipmentObj2).ucsY = Vector3d.YAxis;
                }
                else if (pObj is McTraceObj2)
                {
                    (pObj as McTraceObj2).ParamStart = new McGeomParam();
                    (pObj as McTraceObj2).ParamEnd = new McGeomParam();
                    (pObj as McTraceObj2).Trace = new Polyline3d();
                    (pObj as McTraceObj2).AttachAngleStart = -1.0;
                    (pObj as McTraceObj2).AttachAngleEnd = -1.0;
                    (pObj as McTraceObj2).AttachDistanceStart = -1.0;
                    (pObj as McTraceObj2).AttachDistanceEnd = -1.0;
                }
            }

            // execute command to input object display parameters
            Pelvira.hresult hr = pObj.PlaceObject();

            // PlaceObject runs the interactive input. Only success updates uidTemplate and the
            // saved file, so a failed placement leaves the previous state for the next run.
            if (hr.IsSuccess())
            {
                uidTemplate = pObj.TemplateUId;
                byte[] byteData = null;
                if (pObj is McConnectorObj2)
                {
                    // for built-in connectors in border placement case the previous state is lost already
                    if (!pObj.DbEntity.ParentId.IsNull && m_dbBuiltInConnectorBefore != null)
                    {
                        // For a connector with a parent, the state captured in
                        // m_dbBuiltInConnectorBefore is saved instead of the current one. The
                        // capture is then cleared so it is used only once.
                        byteData = m_dbBuiltInConnectorBefore.Entity.SerializeToBytes();
                        m_dbBuiltInConnectorBefore = null;
                    }
                }
                // Otherwise the object serializes itself, including its child devices when it is
                // equipment.
                if (byteData == null)
                    byteData = pObj.SerializeToBytes(bNetNotEquipped);
                SaveBinaryDataToFile(sPathToSave, byteData);
            }
            else if (bNetNotEquipped && graph != null)
            {
                // On failure, only the child devices collected in graph are removed from the
                // container here.
                foreach (McEntity item in graph)
                    McObjectManager.RemoveFromContainer(item.ID);
            }

            return hr;
        }

        /// <summary>
        /// template module internal commands
        /// </summary> 
        /// 
        [CommandMethodAttribute("CreatePort", CommandFlags.Modal)]
        public static void cmd_TemplateConnector()
        {
            // The three template commands share OnCmdCreateTemplate and differ only in the data
            // type they pass.
            OnCmdCreateTemplate(DynPropTypes.DYNPROP_CONNECTOR);
            return;
        }
        [CommandMethodAttribute("CreateTrace", CommandFlags.Modal)]
        public static void cmd_TemplateTrace()
        {
            OnCmdCreateTemplate(DynPropTypes.DYNPROP_TRACE);
            return;
        }
        [CommandMethodAttribute("CreateEquipment", CommandFlags.Modal)]
        public static void cmd_TemplateEquipment()
        {
            OnCmdCreateTemplate(DynPropTypes.DYNPROP_EQUIPMENT);
            return;
        }




        /// <summary>
        /// connections table editor
        /// </summary>
        /// 
        [CommandMethodAttribute("PortTable", CommandFlags.Session)]
        public static void cmd_ConnectionsTable()
        {
            // Only one modeless table is allowed at a time. The flag is set right before Show,
            // which returns at once without waiting for the form to close.
            if (IsConnectorsTableFormVisible)
                return;
            //
            OnCommandStart();
            //
            ConnectorsTableForm dlgConnects = new ConnectorsTableForm();
            IsConnectorsTableFormVisible = true;
            dlgConnects.Show(Pelvira.AplicationServices.McContext.MainWindow());

            return;
        }

        [CommandMethodAttribute("EquipmentLibrary", CommandFlags.Modal)]
        public static void cmd_EditTemplates()
        {
            // Opens the template editor modally. If InitTask fails, nothing is shown.
            OnCommandStart();
            //
            UniversalObjectTemplateForm dlg = new UniversalObjectTemplateForm();
            if (!dlg.InitTask(UniversalObjectTemplateForm.TaskModes.EditTemplates))
                return;
            dlg.ShowDialog(Pelvira.AplicationServices.McContext.MainWindow());
            return;
        }




        /// <summary>
        /// physics graph editor
        /// </summary>
        /// 
        [CommandMethodAttribute("TracingAdd", CommandFlags.Session)]
        public static void cmd_MakeTracing()
        {
            // Network info is loaded before the selection and unloaded at the end, whatever the
            // selection returned.
            OnCommandStart();
            //
            HashSet<uint> added = new HashSet<uint>();
            HashSet<uint> removed = new HashSet<uint>();
            NetSwitcher.ActiveManager.MgrProject.LoadObjectsNetInfo(false);
            // SelectObjectsForTracing fills the added and removed id sets. Only when it returns
            // true is the math model rebuilt from those sets and the typed tracing made on the
            // rebuilt model.
            if (NetSwitcher.ActiveManager.MgrPhys.SelectObjectsForTracing(added, removed))
            {
                // rebuild math model
                NetSwitcher.ActiveManager.MgrMath.RebuildMathModel(added, removed);
                // make typed tracing
                NetSwitcher.ActiveManager.MgrPhys.MakeTracing();
            }
            NetSwitcher.ActiveManager.MgrProject.UnloadObjectsNetInfo();
            return;
        }




        /// <summary>
        /// utilities
        /// </summary>
        /// 
        [CommandMethodAttribute("EquipmentSaveTemplate", CommandFlags.Interruptible | CommandFlags.Session)]
        public static void cmd_SaveObjectAsTemplate()
        {
            // Uses the current selection when it holds exactly one object. Otherwise the user
            // picks one, which replaces the collection's contents.
            ICollection<McObjectId> ids = McObjectManager.SelectionSet.CurrentSelection;
            if (ids.Count != 1)
            {
                McObjectId idObj = McObjectManager.SelectObject(Properties.Resources.IDS_SELECT_ENGINEERING_NETWORK_OBJECT);
                ids.Clear();
                ids.Add(idObj);
            }
            // Anything that is not a network dynamic object ends the command without a message.
            McDynPropObject2 pObj = ids.First().GetObject() as McDynPropObject2;
            if (pObj == null)
                return;

            // user apply
            int nDataType = pObj.GetDefaultClassFilter();
            // The object's default class filter gives the data type, which drives the proposed
            // element name and database folder.
            string sTypeName = McDynPropObject2.GetObjectLocalName(nDataType);
            string sElemPath = McDynPropObject2.GetDbFolder4Template(nDataType);
            //
            Connection pConn = new Connection();
            if (pConn == null)
                return;

            // A cancelled or invalid element ends the command before anything is written.
            Element pElem = pConn.ShowCreateElementDialog(null, sTypeName, sElemPath);
            if (pElem == null)
                return;
            if (!pElem.IsValid())
                return;
            // The element's data type is forced to match the object, so RegetDatabaseTemplates,
            // which filters elements by data type, will list it.
            if (nDataType != pElem.DataType)
            {
                pElem.DataType = nDataType;
                pElem.Update();
            }

            //
            pObj.CustomName = pElem.Name;
            // The object takes the element's final name before its data is saved into that
            // element.
            pObj.Save2Element(pConn, pElem, true);

            return;
        }

        #endregion  command processors

        #region Internal methods

        /// <summary>
        /// Refreshes shared state at the start of a command or edit: the highlight color, the
        /// active project's networks, the database template lists and the freshness of the
        /// connectors library. The library is kept only when its database element's modification
        /// time and the library path parameter both match the values recorded in m_LibData.
        /// Otherwise the library, its sync data and the records are dropped and later rebuilt
        /// lazily.
        /// </summary>
        internal static void OnCommandStart()
        {
            // 
            // update some constants
            ColorHL = Pelvira.AplicationServices.McParamManager.GetColorParam(4);
            //
            NetSwitcher.ReadActiveProjectNetworks(McNetSwitcher.ReadNetworkModes.Command);

            //
            // synchronize database templates
            //
            RegetDatabaseTemplates();

            // 
            // check for connectors library time stamp
            //
            if (m_XPLibrary != null)
            {
                // Assume the library is stale. Only a successful source lookup with matching time
                // and path clears this flag, so a missing library source also drops the cache.
                bool bClean = true;
                Connection pConn;
                Element pElemLib;
                Document pDocLib;
                if (XTool.DatabaseGetLibrarySource(out pConn, out pElemLib, out pDocLib))
                {
                    string sPathName = Pelvira.AplicationServices.McParamManager.GetStringParam(9);
                    if (pElemLib.ModifiedTime.CompareTo(m_LibData.Time) == 0 &&
                        sPathName.CompareTo(m_LibData.PathDb) == 0)
                        bClean = false;
                }
                // 
                if (bClean)
                {
                    m_XPLibrary.Dispose();
                    m_XPLibrary = null;
                    m_LibData = new McLibrarySyncData();
                    m_XRecords = null;
                }
            }
        }
        /// <summary>
        /// Returns false for any type other than connector, trace or equipment. Equipment templates
        /// may include only connectors, and a failed InitTask is undone with UnInitTask. A true
        /// result means the dialog was shown, not that a template was saved.
        /// </summary>
        internal static bool OnCmdCreateTemplate(int DbType)
        {
            if (DbType != DynPropTypes.DYNPROP_CONNECTOR &&
                 DbType != DynPropTypes.DYNPROP_TRACE &&
                  DbType != DynPropTypes.DYNPROP_EQUIPMENT)
                return false;

            OnCommandStart();
            UniversalObjectTemplateForm dlg = new UniversalObjectTemplateForm();
            int[] includeOnlyTypes = null;
            if (DbType == DynPropTypes.DYNPROP_EQUIPMENT)
                includeOnlyTypes = new int[] { DynPropTypes.DYNPROP_CONNECTOR };
            if (!dlg.InitTask(UniversalObjectTemplateForm.TaskModes.CreateTemplate, null, new int[] { DbType }, includeOnlyTypes))
            {
                dlg.UnInitTask();
                return false;
            }
            dlg.ShowDialog(Pelvira.AplicationServices.McContext.MainWindow());

            return true;
        }

        #endregion Internal methods

        #region database templates

        /// <summary>
        /// Rebuilds mapDbTemplates from the database for the three network types. For each type it
        /// searches the template folder, subfolders included, when that folder exists, and
        /// otherwise the whole connection. Every list starts with the no-template entry at index 0
        /// with uid 0. Trace connect types come from mapTemplateConnectTypes when cached, and this
        /// method never clears that cache.
        /// </summary>
        internal static bool RegetDatabaseTemplates()
        {
            Connection pConn = new Connection();
            ElementFilter filter = new ElementFilter();
            if (pConn == null || filter == null)
                return false;
            //
            mapDbTemplates.Clear();
            // The loop index maps to connector, trace and equipment in that order. The -1 check
            // ends the loop for any index that has no case.
            for (int i = 0; i < 3; i++)
            {
                int DbType = -1;
                switch (i)
                {
                    case 0:
                        DbType = DynPropTypes.DYNPROP_CONNECTOR;
                        break;
                    case 1:
                        DbType = DynPropTypes.DYNPROP_TRACE;
                        break;
                    case 2:
                        DbType = DynPropTypes.DYNPROP_EQUIPMENT;
                        break;
                }
                if (-1 == DbType)
                    break;
                //
                filter.DataType = DbType;
                //
                ICollection<Element> templates = null;
                string sElemPath = McDynPropObject2.GetDbFolder4Template(DbType);
                Folder folder = pConn.GetRoot(sElemPath);
                if (folder != null && folder.IsValid())
                {
                    filter.IncludeSubfolders = true;
                    templates = folder.GetElements(filter);
                }
                else
                    templates = pConn.GetElements(filter);
                //
                DbTypeTemplates pDbTemplates = new DbTypeTemplates();
                // Index 0 is the no-template entry. Its uid 0 matches the value AddEngineerObject
                // treats as no template.
                pDbTemplates.ListTemplateNames.Add(Properties.Resources.IDS_NO_TEMPLATE);
                pDbTemplates.ListTemplateUIDs.Add(0);
                pDbTemplates.ListConnectTypes.Add(String.Empty);
                if (templates != null)
                    foreach (Element elemT in templates)
                        AddDatabaseTemplate(pDbTemplates, elemT, DbType);
                mapDbTemplates.Add(DbType, pDbTemplates);
            }

            return true;
        }
        /// <summary>
        /// Appends one element to the three parallel lists, keeping them the same length. For
        /// traces the connect type comes from the template's ConnectType property, or is empty if
        /// that property is absent. It is cached by element id so later rebuilds skip the property
        /// query.
        /// </summary>
        internal static bool AddDatabaseTemplate(DbTypeTemplates templates,
                                                 Element elemT,
                                                 int DbType)
        {
            if (templates == null || elemT == null)
                return false;
            //
            if (DbType != DynPropTypes.DYNPROP_CONNECTOR && DbType != DynPropTypes.DYNPROP_TRACE && DbType != DynPropTypes.DYNPROP_EQUIPMENT)
                return false;
            //
            templates.ListTemplateNames.Add(elemT.Name);
            templates.ListTemplateUIDs.Add(elemT.ID);
            templates.ListConnectTypes.Add(String.Empty);
            if (DbType == DynPropTypes.DYNPROP_TRACE)
            {
                if (!mapTemplateConnectTypes.ContainsKey(elemT.ID))
                {
                    Dictionary<string, string> properties = McDynPropObject2.GetTemplateProperties(elemT);
                    string sContype = null;
                    if (!properties.TryGetValue("ConnectType", out sContype))
                        sContype = String.Empty;
                    // The placeholder added above is overwritten in place, so the connect type
                    // lines up with the name and uid at the same index.
                    templates.ListConnectTypes[templates.ListConnectTypes.Count - 1] = sContype;
                    mapTemplateConnectTypes[elemT.ID] = sContype;
                }
                else
                    templates.ListConnectTypes[templates.ListConnectTypes.Count - 1] = mapTemplateConnectTypes[elemT.ID];
            }

            return true;
        }
        /// <summary>
        /// Removes a template by uid from all three parallel lists at the same index so they stay
        /// aligned, and drops a trace's cached connect type. Returns false for an unsupported type,
        /// a type whose list is not loaded or an unknown uid.
        /// </summary>
        internal static bool RemoveDatabaseTemplate(long uidT,
                                                    int DbType)
        {
            if (DbType != DynPropTypes.DYNPROP_CONNECTOR && DbType != DynPropTypes.DYNPROP_TRACE && DbType != DynPropTypes.DYNPROP_EQUIPMENT)
                return false;
            DbTypeTemplates pDbTemplates = null;
            if (!mapDbTemplates.TryGetValue(DbType, out pDbTemplates))
                return false;
            //
            int nTidx = pDbTemplates.ListTemplateUIDs.IndexOf(uidT);
            if (-1 == nTidx)
                return false;
            pDbTemplates.ListTemplateNames.RemoveAt(nTidx);
            pDbTemplates.ListTemplateUIDs.RemoveAt(nTidx);
            pDbTemplates.ListConnectTypes.RemoveAt(nTidx);
            if (DbType == DynPropTypes.DYNPROP_TRACE)
                mapTemplateConnectTypes.Remove(uidT);

            return true;
        }


        #endregion database templates

        #region Other common methods

        /// <summary>
        /// Example: Hi = 1 and Lo = 2 give 4294967298, that is 0x0000000100000002.
        /// </summary>
        public static ulong MakeUInt64(uint Hi, uint Lo)
        {
            return (((ulong)Hi) << 32) + Lo;
        }
        /// <summary>
        /// Lo keeps its sign when widened before the add, so Hi = 1 and Lo = -1 give 4294967295.
        /// </summary>
        public static Int64 MakeInt64(Int32 Hi, Int32 Lo)
        {
            return (((Int64)Hi) << 32) + Lo;
        }
        /// <summary>
        /// Inverse of MakeUInt64: N = 0x0000000100000002 gives Hi = 1 and Lo = 2.
        /// </summary>
        public static void GetDWords(ulong N, out uint Hi, out uint Lo)
        {
            Hi = (uint)((N & 0xffffffff00000000) >> 32);
            Lo = (uint)(N & 0x00000000ffffffff);
        }
        /// <summary>
        /// Splits 32 bits into two 16-bit halves: N = 0x00030004 gives Hi = 3 and Lo = 4.
        /// </summary>
        public static void GetWords(uint N, out ushort Hi, out ushort Lo)
        {
            Hi = (ushort)((N & 0xffff0000) >> 16);
            Lo = (ushort)(N & 0x0000ffff);
        }

        // Simplest invisible MODAL Forms implementations
        public static bool HideModalForm(Form form)
        {
            // Returns false only for a null form. A form that is already hidden counts as success
            // without calling the helper.
            if (form == null)
                return false;
            //
            if (!form.Visible)
                return true;
            Pelvira.WinForms.Helpers.HideForm(form);
            return true;
        }
        public static bool RestoreModalForm(Form form)
        {
            // Shows the form again through the platform helper without checking whether it is
            // visible. Returns false only for null.
            if (form == null)
                return false;
            Pelvira.WinForms.Helpers.ShowForm(form);
            return true;
        }

        /// Simple swap templete type method
        public static void Swap<T>(ref T x, ref T y)
        {
            T tmp = x;
            x = y;
            y = tmp;
        }
        // for List<> collections
        public static bool Swap<T>(IList<T> list, int idx1, int idx2)
        {
            // Out-of-range indexes return false and leave the list untouched. Two equal valid
            // indexes succeed with no change.
            if (idx1 < 0 || idx1 >= list.Count ||
                idx2 < 0 || idx2 >= list.Count)
                return false;
            T tmp = list[idx1];
            list[idx1] = list[idx2];
            list[idx2] = tmp;
            return true;
        }


        //--------------------------------------------------------------------------
        /// Registry support methods
        /// 
        public static string RegGetModulePath()
        {
            // The platform's root data path followed by \McConnection. The registry helpers use
            // this string as a subkey path under HKEY_CURRENT_USER.
            string sModulePath = Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.FSRootPath);
            sModulePath += @"\" + "McConnection";
            return sModulePath;
        }
        /// <summary>
        /// Opens the module key, or creates it when opening throws or finds nothing. Errors from
        /// creating it are logged and null is returned, and a newly created key is writable
        /// whatever bWriteable says.
        /// </summary>
        public static RegistryKey RegGetModuleKey(bool bWriteable)
        {
            string sPath = RegGetModulePath();
            RegistryKey pRegKey = null;
            try { pRegKey = Registry.CurrentUser.OpenSubKey(sPath, bWriteable); }
            catch (Exception) { }
            if (pRegKey == null)
            {
                try { pRegKey = Registry.CurrentUser.CreateSubKey(sPath); }
                catch (Exception e)
                {
                    Pelvira.AplicationServices.McContext.DebugOutputMessage(e);
                }
            }
            return pRegKey;
        }
        /// <summary>
        /// Same open-then-create pattern for a child of keyTop. A null keyTop or name returns null,
        /// and the caller owns the returned key and closes it, for example with RegCloseKey.
        /// </summary>
        public static RegistryKey RegGetSubKey(RegistryKey keyTop,
                                               string sSubKey,
                                               bool bWriteable)
        {
            if (keyTop == null || sSubKey == null)
                return null;
            RegGetModulePath();
            RegistryKey pRegKey = null;
            try
            {
                pRegKey = keyTop.OpenSubKey(sSubKey, bWriteable);
            }
            catch (Exception) { }
            if (pRegKey == null)
            {
                try { pRegKey = keyTop.CreateSubKey(sSubKey); }
                catch (Exception e)
                {
                    Pelvira.AplicationServices.McContext.DebugOutputMessage(e);
                }
            }
            return pRegKey;
        }
        /// <summary>
        /// Writes through RegistryKey.SetValue, which picks the registry value kind from the .NET
        /// type. Null arguments, or a failure such as writing to a key opened read-only, return
        /// false after logging.
        /// </summary>
        public static bool RegPutKeyValue(RegistryKey key,
                                          string sName,
                                          object value)
        {
            if (key == null || sName == null || value == null)
                return false;
            try
            {
                key.SetValue(sName, value);
            }
            catch (Exception e)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the stored value, or null when the name is absent or reading throws.
        /// </summary>
        public static object RegGetKeyValue(RegistryKey key, string sName)
        {
            if (key == null || sName == null)
                return false;
            try
            {
                return key.GetValue(sName);
            }
            catch (Exception e)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(e);
            }
            return null;
        }
        public static bool RegCloseKey(RegistryKey key)
        {
            // Returns false for null or when closing throws. The exception is logged.
            if (key == null)
                return false;
            try
            {
                key.Close();
                return true;
            }
            catch (Exception e)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(e);
            }
            return false;
        }

        /// <summary>
        /// Drops everything up to and including the first dot of the full type name.
        /// McConnection.Main gives Main, a name like A.B.C gives B.C, and a name with no dot is
        /// returned whole.
        /// </summary>
        public static string GetSystemTypeName(object obj)
        {
            string sTypeName = obj.GetType().ToString();
            int nDot = sTypeName.IndexOf(".");
            if (nDot > 0)
                sTypeName = sTypeName.Substring(nDot + 1);

            return sTypeName;
        }
        public static void ErrorDebugMessage(string sMessage)
        {
            Pelvira.AplicationServices.McContext.DebugOutputMessage(sMessage, Pelvira.AplicationServices.McContext.DebugMessageTypeEnum.Error);
        }

        /// <summary>
        /// True for the TypeCode range SByte through Decimal. That covers every integer,
        /// floating-point and decimal type, but not Char or Boolean.
        /// </summary>
        public static bool IsNumeric(TypeCode code)
        {
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                return true;
            return false;
        }

        /// <summary>
        /// Method returns direction vector for EntityGeometry''s given moment.
        /// </summary>
        /// 
        /// <param name="geom"> Entity geometry. </param>
        //
        /// <param name="pointTo"> Moment of entity geometry to return direction at. </param>
        /// 
        /// <param name="mode"> Direction mode. </param>
        /// 
        /// <returns> Direction vector. 
        /// If moment for entity is invalid or direction vector for entity cannot be obtained, the result vector will be zero. </returns> 
        public static Vector3d GetGeomParamDirection(EntityGeometry geom, Point3d pointTo, GeomDirectionModes mode)
        {
            // Starts as the zero vector, which is what null geometry gets back.
            Vector3d v = Point3d.Origin.GetAsVector();
            //
            if ((EntityGeometry)null == geom)
                return v;
            EntityGeomType type = geom.GeometryType;
            // For the two type values tested here, the base direction is the segment's or the
            // arrow's own direction. Parallel_Backward reverses it, and the perpendicular modes
            // take GetPerpendicularVector, negated for the Backward mode.
            if (256 == (int)type ||
                134217728 == (int)type)
            {
                v = (256 == (int)type) ? geom.LineSeg.Direction : geom.ArrowGeom.Direction;
                if (GeomDirectionModes.Parallel_Backward == mode)
                    v = -v;
                else if (GeomDirectionModes.Perpendicular_Forward == mode)
                    v = v.GetPerpendicularVector();
                else if (GeomDirectionModes.Perpendicular_Backward == mode)
                    v = -v.GetPerpendicularVector();
            }
            else if (512 == (int)type || 1024 == (int)type)
            {
                // For the two arc types the base vector is radial, from the center to pointTo. The
                // perpendicular modes keep or reverse that radius, and the parallel modes turn it
                // a quarter turn about the arc normal, in opposite senses, to get a tangent. For
                // an ellipse the normal is the major axis crossed with the minor axis.
                v = pointTo - (512 == (int)type ? geom.CircArc.Center : geom.EllipArc.Center);
                Vector3d normal = 512 == (int)type ? geom.CircArc.Normal : geom.EllipArc.MajorAxis.CrossProduct(geom.EllipArc.MinorAxis);
                if (GeomDirectionModes.Perpendicular_Backward == mode)
                    v = -v;
                else if (GeomDirectionModes.Parallel_Forward == mode)
                    v = v.RotateBy(Math.PI / 2.0, normal);
                else if (GeomDirectionModes.Parallel_Backward == mode)
                    v = v.RotateBy(-Math.PI / 2.0, normal);
            }
            else
            {
                // Any other geometry uses its own GetDirection, with the same mode handling as the
                // segment case.
                v = geom.GetDirection();
                if (GeomDirectionModes.Parallel_Backward == mode)
                    v = -v;
                else if (GeomDirectionModes.Perpendicular_Forward == mode)
                    v = v.GetPerpendicularVector();
                else if (GeomDirectionModes.Perpendicular_Backward == mode)
                    v = -v.GetPerpendicularVector();
            }
            //
            if (v.IsZeroLength(tol))
                return v;
            // A vector shorter than tol is returned as it is rather than normalized. Anything else
            // comes back as a unit vector.
            return v.GetNormal();
        }


        #region Drawing

        // highlight object
        public static bool HighlightObject(McObjectId id, bool bHighlight)
        {
            // Resolves the id to its database entity and defers to the overload below. Null ids
            // and objects that are not entities give false.
            if (id.IsNull)
                return false;
            McEntity pEntity = id.GetObject() as McEntity;
            if (pEntity == null)
                return false;
            return HighlightObject(pEntity.DbEntity, bHighlight);
        }
        /// <summary>
        /// Works only for entities on the active sheet. An entity with a parent is not highlighted
        /// itself: if it is a connector, a start-place marker is drawn at its origin and direction
        /// on DocPainter, or the painter is cleared when turning the highlight off. Reading
        /// DocPainter right after clearing builds a fresh, empty painter, which is then updated.
        /// Top-level entities use the platform highlight in ColorHL.
        /// </summary>
        public static bool HighlightObject(McDbEntity DbEntity, bool bHighlight)
        {
            if (DbEntity == null)
                return false;
            McDocument pSheet = McDocumentsManager.GetActiveSheet();
            if (DbEntity.DocumentID != pSheet.ID)
                return false;
            //
            if (!DbEntity.ParentId.IsNull)
            {
                McConnectorObj2 conn = DbEntity.Entity as McConnectorObj2;
                if (conn != null)
                {
                    if (bHighlight)
                        DrawStartPlace(DocPainter, conn.ucsOrigin, conn.Direction);
                    else
                        DocPainter = null;
                    if (DocPainter != null)
                        DocPainter.Update();
                }
            }
            else
                DbEntity.Highlight(bHighlight, ColorHL);
            return true;
        }

        // helper highlighting method for renlelia
        public static McDbEntity Id2DbEnity(McObjectId id)
        {
            // Returns null when the id resolves to no object, and otherwise the object cast to its
            // database entity.
            McObject obj = id.GetObject();
            if (obj == null)
                return null;
            return obj.Cast<McDbEntity>();
        }

        /// <summary>
        /// draw start place ( and direction )
        /// </summary>
        public static bool DrawStartPlace(McPainter painter,
                                          Point3d ptStart,
                                          Vector3d vStart)
        {
            // Replaces everything on the painter with a filled circle at ptStart and, when vStart
            // is not zero, an arrow along it. Returns false only when there is no painter.
            if (painter == null)
                return false;
            //
            double dScale = McObjectManager.CurrentStyle.Scale;
            // Sizes follow the current style scale. With Scale 2 the circle radius is 1, the shaft
            // ends 20 units along a unit vStart, and each arrowhead stroke is 4 long.
            double dArrowSize = dScale * 0.5;
            double dDirLength = dScale * 10.0;
            double dDirArrowLength = dScale * 2.0;

            List<EntityGeometry> items = new List<EntityGeometry>();
            // circle
            Polyline3d circle1 = new Polyline3d();
            circle1 = new Polyline3d();
            // The circle is two half arcs, each through three points at the radius, joined into
            // one closed polyline so the hatch can fill it.
            circle1.AddGeometry(new CircArc3d(ptStart - Vector3d.XAxis * dArrowSize, ptStart - Vector3d.YAxis * dArrowSize, ptStart + Vector3d.XAxis * dArrowSize), 0.0, 0.0);
            circle1.AddGeometry(new CircArc3d(ptStart + Vector3d.XAxis * dArrowSize, ptStart + Vector3d.YAxis * dArrowSize, ptStart - Vector3d.XAxis * dArrowSize), 0.0, 0.0);
            circle1.SetClosed(true);
            items.Add(circle1);
            // hatch
            Hatch hatch = new Hatch(circle1, 0.0, 0.0, false);
            items.Add(hatch);

            // non-zero direction vector, make arrow
            if (!vStart.IsZeroLength(tol))
            {
                // For a unit vStart the shaft starts at the circle's edge. The two head strokes
                // are the reversed direction turned 15 degrees each way about the Z axis.
                Point3d pt0 = ptStart + vStart * dArrowSize;
                Point3d pt1 = ptStart + vStart * dDirLength;
                Vector3d v1 = (-vStart).RotateBy(Pelvira.Util.A2R(15.0), Vector3d.ZAxis);
                Vector3d v2 = (-vStart).RotateBy(Pelvira.Util.A2R(-15.0), Vector3d.ZAxis);
                items.Add(new LineSeg3d(pt0, pt1));
                items.Add(new LineSeg3d(pt1, pt1 + v1 * dDirArrowLength));
                items.Add(new LineSeg3d(pt1, pt1 + v2 * dDirArrowLength));
            }

            for (int i = 0; i < items.Count; i++)
            {
                EntityGeometry geom = items[i];
                geom.Color = ColorHL;
                geom.LineType = 1;
                geom.Weight = 1;
            }

            // RemoveAll first means a painter shows only one marker at a time. Update then makes
            // the new items visible.
            painter.RemoveAll();
            painter.AddCustom(items);
            painter.Update();

            items.Clear();
            return true;
        }

        #endregion Drawing
        #endregion Other common methods


        /// <summary>
        /// Win32 imports. SetFocus is public, while GetParent and GetClassName serve
        /// ProcessCmdKey's walk up the window chain.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetFocus", SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "GetParent")]
        private static extern IntPtr GetParent(IntPtr handle);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr handle, string name, int nMaxCount);

        /// <summary>
        /// Closes the form with DialogResult.Cancel when Escape arrives as a key-down message
        /// (0x0100) in a window inside it. It does not close when the chain holds a combo box, a
        /// menu, or an edit control whose parent is a tree view, since those use Escape themselves.
        /// Returns true only when it closed the form.
        /// </summary>
        internal static bool ProcessCmdKey(Message msg, Form form)
        {
            if (form == null)
                return false;
            //
            if (msg.Msg == 0x0100 && (int)Keys.Escape == (int)msg.WParam)
            {
                string[] controls = new string[] { "combobox", "menu", "edit" };
                List<IntPtr> pressWnds = new List<IntPtr>();
                List<string> processWndNames = new List<string>();
                IntPtr hWnd = msg.HWnd;
                // Walks from the window that received the key up through its parents, recording
                // each lowercased class name. It stops at the form or when no parent remains, and
                // a chain that never reaches the form is left alone.
                while (hWnd.ToInt64() != 0)
                {
                    int n = 0x100;
                    string window_name = new string(new char[n]);
                    GetClassName(hWnd, window_name, n);
                    processWndNames.Add(window_name.ToLowerInvariant());
                    pressWnds.Add(hWnd);

                    if (hWnd == form.Handle)
                        break;
                    hWnd = GetParent(hWnd);
                }
                //
                if (pressWnds.Contains(form.Handle))
                {
                    // as soon, as we cannot handle here the TreeView & it's editors
                    // we should hack us a little
                    // first - check for edit controls management
                    bool bHack = false;
                    for (int i = 0; i < processWndNames.Count; i++)
                    {
                        string window_name = processWndNames[i];
                        foreach (string control in controls)
                        {
                            // Names are checked from the key's window outward. An edit match
                            // counts only when the next window up is a tree view, as with a tree
                            // node label editor. A plain text box in the form therefore does not
                            // block closing, while any combo box or menu in the chain does.
                            if (window_name.Contains(control))
                            {
                                // simple check : ComboBox|Menu|TreeView(|TreeViewWithEdit)|Edit
                                // complex if Menu is open - by processWndNames order
                                if (control != "edit" ||
                                    (i + 1 < processWndNames.Count && processWndNames[i + 1].Contains("treeview")))
                                {
                                    bHack = true;
                                    break;
                                }
                            }
                        }
                        if (bHack)
                            break;
                    }

                    // close & throw previous handler away ( if it's our dialog, filter on handle )
                    if (!bHack)
                    {
                        if ((int)Keys.Escape == (int)msg.WParam)
                            form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        else
                            form.DialogResult = System.Windows.Forms.DialogResult.OK;
                        // Closing here and returning true tells the caller the key was handled.
                        form.Close();
                        return true;
                    }
                }
            }

            return false;
        }


        #region Internal file system storable objects routines
        //--------------------------------------------------------------------------
        /// internal file system storable objects routines
        /// 

        ///
        //--------------------------------------------------------------------------
        /// file paths for separated engineer database types
        /// 
        internal static string GetFilePathForEngineerDbType(int DbType)
        {
            // A supported type maps to db<type>.dat appended directly to the NETPath3 data path;
            // for example, type 820 gives that path followed by db820.dat. Any other type returns
            // String.Empty, which callers treat as unsupported.
            if (DynPropTypes.DYNPROP_CONNECTOR != DbType &&
                DynPropTypes.DYNPROP_TRACE != DbType &&
                DynPropTypes.DYNPROP_EQUIPMENT != DbType)
                return String.Empty;
            //
            string sPathToSave = Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.NETPath3);

            string sFileName = String.Format(Pelvira.AplicationServices.McContext.GetCulture(), "db{0}.dat", DbType);
            //
            return sPathToSave + sFileName;
        }

        ///
        //--------------------------------------------------------------------------
        /// file data read/write routines
        /// 
        internal static bool SaveBinaryDataToFile(string sPath, byte[] data)
        {
            // Replaces the whole file with data: an existing file is truncated first, then
            // reopened and written from the start. Null arguments return false, and IO errors are
            // logged and return false.
            if (sPath == null || data == null)
                return false;
            try
            {
                System.IO.FileStream pFile = null;
                if (System.IO.File.Exists(sPath))
                {
                    pFile = new System.IO.FileStream(sPath, System.IO.FileMode.Truncate, System.IO.FileAccess.ReadWrite);
                    if (pFile != null)
                        pFile.Close();
                }
                pFile = new System.IO.FileStream(sPath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                if (pFile == null)
                    return false;
                pFile.Seek(0, System.IO.SeekOrigin.Begin);
                pFile.Write(data, 0, data.Length);
                pFile.Flush();
                pFile.Close();
                return true;
            }
            catch (Exception E)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(E);
            }

            return false;
        }
        /// <summary>
        /// Reads the whole file with one Read call. A null path, a missing or unreadable file (the
        /// exception is logged), an empty file or a read of zero bytes all give null.
        /// </summary>
        internal static byte[] LoadBinaryDataFromFile(string sPath)
        {
            if (sPath == null)
                return null;
            try
            {
                byte[] data = null;
                int nRead = 0;
                System.IO.FileStream pFile = new System.IO.FileStream(sPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                if (pFile != null && pFile.Length > 0)
                {
                    data = new byte[pFile.Length];
                    pFile.Seek(0, System.IO.SeekOrigin.Begin);
                    nRead = pFile.Read(data, 0, (int)pFile.Length);
                }
                if (pFile != null)
                    pFile.Close();
                //
                if (nRead > 0)
                    return data;
            }
            catch (Exception E)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(E);
            }
            return null;
        }

        #endregion Internal file system storable objects routines

    }    // end of public class Main
    #endregion Protected section
}    // end of namespace McConnection
