/*
 * Connects a network-connection module to the host application: Initialize subscribes handlers to
 * host events, and the command methods place connector, trace and equipment objects, edit and
 * create templates, run tracing and open the port table. All of them share static state: a library
 * and record set built on first use, a painter tied to one document, template lists per data type,
 * and three queues that CommandEndedHandler empties after each command. Most commands begin with
 * OnCommandStart. It refreshes the highlight colour, re-reads the active networks and rebuilds the
 * template lists, and it drops the cached library when its source has changed. The remaining
 * methods are helpers for registry keys, cache files of the last placed objects, bit packing,
 * geometry directions and Escape handling in dialogs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using System.Runtime.InteropServices;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.CustomEntityData;
using McConnection.Properties;
using Pelvira.Projects;
using Pelvira.UI;
using Pelvira.Geometry;
using Pelvira.Painter;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using System.Windows.Forms;
using System.Linq;
using Renlelia.GUI;
using Pelvira.Helpers;
using Renlelia.PlacingService;
using Pelvira.Node;

namespace McConnection
{
    /// <summary>
    /// The host loads this class as the extension application. Every field is static, so its state
    /// exists once per process and is shared by all documents, commands and event handlers.
    /// </summary>
    public class Main : IExtensionApplication
    {
        //__________________________________________________________________________________________________
        public static IWin32Window MainAppWindow = null;

        //__________________________________________________________________________________________________
        public static NetPrjSwitchTabForm NetTab = null;

        //__________________________________________________________________________________________________
        public static HashSet<McObjectId> Objects4Erase = new HashSet<McObjectId>();

        //__________________________________________________________________________________________________
        public static HashSet<McObjectId> Objects4RebuildMarkers = new HashSet<McObjectId>();

        //__________________________________________________________________________________________________
        public static Dictionary<uint, HashSet<uint>> RemovedNetObjects = new Dictionary<uint, HashSet<uint>>();

        //__________________________________________________________________________________________________
        public static readonly System.Drawing.Color ColorGreen = Renlelia.GUI.Controls.McsPropertyGrid.Secondary.McEntityComboBox.ColorGreen;
        /// <summary>
        /// ColorHL starts as the same green as ColorGreen. OnCommandStart overwrites it with a host
        /// colour parameter, and HighlightObject and DrawStartPlace paint with it.
        /// </summary>
        public static System.Drawing.Color ColorHL = Renlelia.GUI.Controls.McsPropertyGrid.Secondary.McEntityComboBox.ColorGreen;
        public static System.Drawing.Color ColorGripSimple = System.Drawing.Color.Blue;
        public static System.Drawing.Color ColorGripIntel = Renlelia.GUI.Controls.McsPropertyGrid.Secondary.McEntityComboBox.ColorGreen;
        public static System.Drawing.Color ColorLinkGood = System.Drawing.Color.Green;

        //__________________________________________________________________________________________________
        public static readonly Tolerance tol = new Tolerance(0.0001);

        //__________________________________________________________________________________________________
        public enum GeomDirectionModes
        {
            /// <summary>
            /// GetGeomParamDirection applies no turn or flip for Freeware: lines and arrows keep
            /// their own direction, and circles and ellipses keep the radial vector from the
            /// centre.
            /// </summary>
            Freeware = 0,
            /// <summary>
            /// For lines, arrows and other geometry, Parallel_Forward keeps the geometry's
            /// direction. For circles and ellipses it turns the radial vector a quarter turn about
            /// the curve normal, which gives a tangent.
            /// </summary>
            Parallel_Forward = 1,
            Parallel_Backward = 2,
            /// <summary>
            /// For lines, the perpendicular modes take the perpendicular of the direction. For
            /// circles and ellipses, Perpendicular_Forward keeps the radial vector and
            /// Perpendicular_Backward reverses it.
            /// </summary>
            Perpendicular_Forward = 3,
            Perpendicular_Backward = 4
        }

        //__________________________________________________________________________________________________
        public static Dictionary<int, DbTypeTemplates> mapDbTemplates = new Dictionary<int, DbTypeTemplates>();
        /// <summary>
        /// Caches the "ConnectType" property of trace templates by template element id.
        /// AddDatabaseTemplate then reads the property once per template, and ParamChangedHandler
        /// clears the cache when the library path changes.
        /// </summary>
        protected static Dictionary<long, string> mapTemplateConnectTypes = new Dictionary<long, string>();

        //__________________________________________________________________________________________________
        protected static McXPropLibrary m_XPLibrary = null;
        /// <summary>
        /// Holds the time and path of the library that m_XPLibrary was built from. OnCommandStart
        /// compares them with the current source to decide whether to drop the library.
        /// </summary>
        protected static McLibrarySyncData m_LibData = new McLibrarySyncData();
        protected static McNetSwitcher m_NetSwitcher = null;
        protected static McXRecordSet m_XRecords = null;
        /// <summary>
        /// The painter and the id of the document it was built for always change together, so
        /// DocPainter can tell when the active document has switched.
        /// </summary>
        protected static McPainter m_painter = null;
        protected static McObjectId m_docIdPainter = McObjectId.Null;

        //__________________________________________________________________________________________________
        internal static McXPropLibrary XLibrary
        {
            get
            {
                // Reading builds the library on demand through CreateLibraryAndRecords, which also
                // builds the record set. If that build fails, the result can still be null.
                if ( m_XPLibrary == null )
                {
                    CreateLibraryAndRecords();
                }
                return m_XPLibrary;
            }
            set
            { 
                // A null value is ignored. A new library disposes the previous one before taking
                // its place.
                if ( value != null )
                {
                    if ( m_XPLibrary != null )
                    {
                        m_XPLibrary.Dispose();
                    }
                    m_XPLibrary = value;
                }
            }
        }

        /// <summary>
        /// Imported for Win32 focus changes. SetLastError lets callers read the failure code
        /// through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("User32.dll", SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hwnd);

        //__________________________________________________________________________________________________
        internal static bool CreateLibraryAndRecords()
        {
            XTool xtool = null;

            // Each part is built only if it is missing, and one XTool instance serves both parts
            // when both are needed.
            if ( m_XPLibrary == null )
            {
                if ( xtool == null )
                    xtool = new XTool();
                // m_LibData is passed in as sync data. Its Time and PathDb are the values
                // OnCommandStart later compares with the current library.
                m_XPLibrary = xtool.InitLibraryXml(LibraryData);
            }
            if ( m_XRecords == null )
            {
                if ( xtool == null )
                    xtool = new XTool();
                m_XRecords = xtool.InitSystemRecordsXml();
            }
            // Returns true only when both the library and the system records exist after the
            // attempt.
            return (m_XPLibrary != null && m_XRecords != null);
        }

        //__________________________________________________________________________________________________
        internal static McLibrarySyncData LibraryData
        {
            get
            {
                return m_LibData;
            }
            set
            {
                m_LibData = value;
            }
        }

        //__________________________________________________________________________________________________
        public static McNetSwitcher NetSwitcher
        {
            get
            {
                // Created on first use and kept for the whole process, so every command and
                // handler works with this one switcher.
                if ( m_NetSwitcher == null )
                {
                    m_NetSwitcher = new McNetSwitcher();
                }
                return m_NetSwitcher;
            }
        }

        //__________________________________________________________________________________________________
        internal static McXRecordSet XRecords
        {
            get
            {
                // A missing library or record set triggers the combined build.
                if ( m_XPLibrary == null || m_XRecords == null )
                {
                    CreateLibraryAndRecords();
                }
                // If the records are still missing after the build, an empty McXRecordSet is
                // stored, so this getter does not hand out null.
                if ( m_XRecords == null )
                {
                    m_XRecords = new McXRecordSet();
                }
                return m_XRecords;
            }
            set
            {
                // A null value is ignored. The old record set is cleared before the new one
                // replaces it.
                if ( value != null )
                {
                    if ( m_XRecords != null )
                    {
                        m_XRecords.Clear();
                    }
                    m_XRecords = value;
                }
            }
        }

        //__________________________________________________________________________________________________
        public static McPainter DocPainter
        {
            get
            {
                // The painter is reused while the active document id matches m_docIdPainter and
                // rebuilt otherwise. With no active document the getter returns null and leaves
                // the old painter in place.
                McDocument doc = McDocumentsManager.GetActiveDoc();
                if ( doc == null ) return null;
                if ( doc.ID == m_docIdPainter )
                {
                    return m_painter;
                }
                else
                {
                    // On a document switch, the old painter's geometry is removed, the painter is
                    // redrawn and then reset, so its overlay does not linger on the previous view.
                    if ( m_painter != null )
                    {
                        m_painter.RemoveAll();
                        m_painter.Update();
                        m_painter.Reset();
                        m_painter = null;
                        m_docIdPainter = McObjectId.Null;
                    }
                    m_painter = new McPainter();
                    // The new painter draws into the active view as a screen overlay in layout
                    // mode.
                    m_painter.Init(doc.ActiveView,
                                     OverlayTypes.ScreenOverLay, DrawingModes.Layout);
                    m_docIdPainter = doc.ID;
                    return m_painter;
                }
            }
            set
            {
                // Only null is acted on: it tears the painter down the same way as a document
                // switch. Any other assigned value is ignored.
                if ( value == null && m_painter != null )
                {
                    m_painter.RemoveAll();
                    m_painter.Update();
                    m_painter.Reset();
                    m_painter = null;
                    m_docIdPainter = McObjectId.Null;
                }
            }
        }

        //--------------------------------------------------------------------------------------
        //
        public void Initialize()
        {
            // The resource culture is set before any handler is hooked, so messages shown by the
            // handlers follow the host culture.
            McConnection.Properties.Resources.Culture = McContext.GetCulture();
            // Seven host events are hooked here. CommandEnded is the one that empties the deferred
            // queues filled while a command runs.
            GlobalEvents.EditObject +=
                new EventHandler<EditObjectArgs>(NetObjectEdit);
            GlobalEvents.EditObjects +=
                new EventHandler<EditObjectsArgs>(NetObjectsEdit);
            GlobalEvents.ChangesCompleted +=
                new EventHandler<ChangesEventsArgs>(NetChangesCompleted);
            GlobalEvents.CustomEvent +=
                new EventHandler<CustomEventEventArgs>(CustomEventHandler);
            GlobalEvents.ParamChanged +=
                new EventHandler<ParamEventArgs>(ParamChangedHandler);
            GlobalEvents.ObjectAppended +=
                new EventHandler<ObjectEventArgs>(ObjectAppendedHandler);
            GlobalEvents.CommandEnded +=
                new EventHandler<StringEventArgs>(CommandEndedHandler);
        }
        //________________________________________________________________________________________
        //
        public void Terminate()
        {
            // Удаляем вкладку проекта
            //         
            if ( NetTab != null )
            {
                // Only the reference to the project tab is released here.
                NetTab = null;
            }
        }

        //________________________________________________________________________________________
        //
        private void CustomEventHandler(object sender, CustomEventEventArgs arg)
        {
            // On each opened document the Connection tab is created once and placed in the project
            // side bar. Without a side bar, NetTab stays null and the next opened document tries
            // again.
            if ( CustomEventEventArgs.CustomEventEnum.OpenedDocument == arg.Event )
            {
                if ( NetTab == null )
                {
                    McProjectCtrl prj = McProjectManager.GetSideBar();
                    if ( prj != null )
                    {
                        NetTab = new NetPrjSwitchTabForm();
                        prj.SetSubWindow("Connection", NetTab);
                    }
                }
            }
        }

        //________________________________________________________________________________________
        //
        private void NetObjectEdit(object sender, EditObjectArgs arg)
        {
            // When another handler has already completed the edit, nothing is done here.
            if ( arg.EditComplete )
            {
                return;
            }
            else  // Вызываем наше редактирование
            {
                // For the four network object types only the shared state is refreshed.
                // EditComplete is left unchanged, so the host's own editing still follows.
                if ( arg.Entity.ClassID == McConnectorObj2.TypeID ||
                     arg.Entity.ClassID == McTraceObj2.TypeID ||
                     arg.Entity.ClassID == McEquipmentObj2.TypeID ||
                     arg.Entity.ClassID == McSchematicLinksObj2.TypeID )
                {
                    Main.OnCommandStart();
                }
            }
        }
        //________________________________________________________________________________________
        //
        private void NetObjectsEdit(object sender, EditObjectsArgs arg)
        {
            if ( arg.EditComplete )
            {
                return;
            }

            // Connectors, traces and equipment are gathered into one list. Schematic link objects
            // are not part of this multi-object edit.
            List<McObjectId> ids = new List<McObjectId>();
            List<McObjectId> conns = arg.GetObjectsByType(McConnectorObj2.TypeID);
            List<McObjectId> traces = arg.GetObjectsByType(McTraceObj2.TypeID);
            List<McObjectId> equips = arg.GetObjectsByType(McEquipmentObj2.TypeID);
            ids.AddRange(conns);
            ids.AddRange(traces);
            ids.AddRange(equips);

            if ( ids.Count > 0 )
            {
                OnCommandStart();

                using ( UniversalObjectTemplateForm figForm =
                    new UniversalObjectTemplateForm() )
                {
                    // If the form cannot set up the edit task, the handler returns without marking
                    // the edit complete.
                    if ( !figForm.InitTask(
                        UniversalObjectTemplateForm.TaskModes.EditObjects,
                        ids) )
                    {
                        return;
                    }
                    figForm.ShowDialog(McContext.MainWindow());
                    // The edit counts as done once the dialog closes, whatever closed it. The
                    // using block then disposes the form.
                    arg.EditComplete = true;
                }
            }
        }

        //_______________________________________________________________________
        private void NetChangesCompleted(object sender, ChangesEventsArgs arg)
        {
        }
        //________________________________________________________________________________________
        //
        private void CommandEndedHandler(object sender, StringEventArgs arg)
        {
            // Обновление данных
            //
            if ( RemovedNetObjects.Count > 0 )
            {
                McDocument doc = McDocumentsManager.GetActiveDoc();
                McProject prj = McProjectManager.GetProject(doc, McProjectManager.GetPrjType.Find,
                    "Connection", null);
                // Every manager registered for the Connection project of the active document is
                // visited. Each manager's project is made ready first, so that its schematic links
                // object can be fetched.
                foreach ( McTopManager topMgr in NetSwitcher.FindManagers4Project(prj.ID) )
                {
                    if ( !topMgr.MgrProject.IsReady() )
                    {
                        topMgr.MgrProject.TryReady();
                    }
                    McSchematicLinksObj2 links = topMgr.MgrProject.GetSchematicLinksObject(doc);
                    if ( links != null )
                    {
                        bool updateRecord = false;
                        // RemovedNetObjects maps a network id to the object ids removed from it,
                        // and only the entry whose key equals the links object's NetworkId
                        // applies. For example, with {5: {10, 11}}, a links object of network 5
                        // drops ids 10 and 11.
                        foreach ( KeyValuePair<uint, HashSet<uint>> pair in RemovedNetObjects )
                        {
                            if ( pair.Key == links.NetworkId )
                            {
                                {
                                    foreach ( uint removedId in pair.Value )
                                    {
                                        if ( links.RemoveNetId(removedId) )
                                        {
                                            updateRecord = true;
                                        }
                                    }
                                }
                            }
                        }
                        // The links entity is written back at most once per manager, and only when
                        // at least one id was actually removed.
                        if ( updateRecord )
                        {
                            links.DbEntity.Update();
                        }
                    }
                }
                // The queue is emptied after all managers are handled, so each recorded removal is
                // applied at the end of one command only.
                RemovedNetObjects.Clear();
            }
            if ( Objects4Erase.Count > 0 )
            {
                // Objects queued for erasure during the command are erased only now, after it has
                // ended, and the set is then cleared.
                foreach ( McObjectId id in Objects4Erase )
                {
                    McObjectManager.Erase(id);
                }
                Objects4Erase.Clear();
            }
            if ( Objects4RebuildMarkers.Count > 0 )
            {
                Dictionary< McObjectId, IEnumerable<KeyValuePair<long,McObjectId>> > objects =
                    new Dictionary< McObjectId, IEnumerable<KeyValuePair<long,McObjectId>> >();
                foreach ( McObjectId id in Objects4RebuildMarkers )
                {
                    McDynPropObject2 obj = id.GetObject() as McDynPropObject2;
                    if ( obj != null )
                    {
                        List<KeyValuePair<long, McObjectId>> markParams = null;
                        // Only objects that still resolve to McDynPropObject2 and report markers
                        // to rebuild take part. The others simply leave the queue when it is
                        // cleared.
                        if ( obj.PrepareMarkers4Rebuild(out markParams) )
                        {
                            objects.Add(id, markParams);
                        }
                    }
                }

                // Инициализация классов в пакете Renlelia.PlacingService
                //
                if ( !m_bPlaceServiceInitialized )
                {
                    // The placing service is given the three object types once per process,
                    // guarded by m_bPlaceServiceInitialized, before its first MarkObjects call.
                    PlacingService.InitializeExternalTypesForRules(
                        new Type[] { typeof(McConnectorObj2), typeof(McEquipmentObj2), typeof(McTraceObj2) } );
                    m_bPlaceServiceInitialized = true;
                }
                IDictionary< McObjectId, IDictionary<long,McObjectId> > results =
                    PlacingService.MarkObjects(objects);

                if ( results != null )
                {
                    foreach ( McObjectId id in results.Keys )
                    {
                        McDynPropObject2 obj = id.GetObject() as McDynPropObject2;
                        if ( obj != null )
                        {
                            // Markers are replaced, not merged: the object's existing markers are
                            // cleared, then each parameter id in the result gets its marker
                            // object.
                            obj.ClearMarkers();
                            IDictionary<long, McObjectId> markers = results[id];
                            foreach ( long paramId in markers.Keys )
                            {
                                obj.AddMarker(paramId, markers[paramId]);
                            }
                        }
                    }
                }
                Objects4RebuildMarkers.Clear();
            }
        }

        //_________________________________________________________________________
        private void ParamChangedHandler(Object sender, ParamEventArgs arg)
        {
            // OnCommandStart compares parameter 9 with m_LibData.PathDb. When it changes, the
            // connect-type cache and the template lists are rebuilt from the database.
            if ( arg.idParam == 9 )  // PathLib
            {
                mapTemplateConnectTypes.Clear();
                RegetDatabaseTemplates();
                // The library, its sync data and the records are dropped only when a library was
                // loaded. The next XLibrary or XRecords access then rebuilds them from the new
                // source.
                if ( m_XPLibrary != null )
                {
                    m_XPLibrary.Dispose();
                    m_XPLibrary = null;
                    m_LibData = new McLibrarySyncData();
                    m_XRecords = null;
                }
            }
        }

        //_________________________________________________________________________
        private void ObjectAppendedHandler(Object sender, ObjectEventArgs e)
        {
        }

        //________________________________________________________________________________________
        //
        public static bool AddNetObject4DelayLinksUpdate(McDynPropObject2 obj)
        {
            // A null object is not queued, and false is returned.
            if ( obj == null )
            {
                return false;
            }
            HashSet<uint> netObjs = null;
            // Ids are grouped under the object's NetNetId, and the set removes duplicates. For
            // example, (net 5, id 10), (net 5, id 11) and (net 7, id 10) give {5: {10, 11}, 7:
            // {10}}, which CommandEndedHandler applies and clears.
            if ( RemovedNetObjects.TryGetValue(obj.NetNetId, out netObjs) )
            {
                netObjs.Add(obj.ObjNetId);
            }
            else
            {
                netObjs = new HashSet<uint>();
                netObjs.Add(obj.ObjNetId);
                RemovedNetObjects.Add(obj.NetNetId, netObjs);
            }
            return true;
        }

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("Port", CommandFlags.AddSubregions)]
        public static void cmd_AddConnector()
        {
            // uidTemp starts at 0, meaning no template. AddEngineerObject writes back the template
            // uid of each placed object, so the next round reuses it. Placement repeats until a
            // negative result, such as a refused placement, ends the loop.
            long uidTemp = 0;
            while ( 0 <= (int)AddEngineerObject(820, ref uidTemp, true) );
        }
        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("Trace", CommandFlags.AddSubregions)]
        public static void cmd_AddTrace()
        {
            // Uses the same repeat-until-negative loop as the Port command, with its own data type
            // code. The template uid carries from one placement to the next.
            long uidTemp = 0;
            while ( 0 <= (int)AddEngineerObject(821, ref uidTemp, true) ) ;
        }

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("ExtendTrace", CommandFlags.AddSubregions | CommandFlags.Modal)]
        public static void cmd_ExtendTrace()
        {
            // The user picks a trace. An empty pick, or an object that is not a trace, ends the
            // command without a message.
            McObjectId idTrace = McObjectManager.SelectObject(McConnection.Properties.Resources.IDS_SELECT_TRACE_TO_EXTEND, McTraceObj2.TypeID);
            if ( idTrace.IsNull )
            {
                return;
            }
            if ( !(idTrace.GetObject() is McTraceObj2 trace) )
            {
                return;
            }
            // A trace whose ParamEnd is already set cannot be extended, so only a warning is
            // shown.
            if ( !trace.ParamEnd.IsNull )
            {
                McContext.PopupWarning(McConnection.Properties.Resources.IDS_UNABLE_TO_EXTEND_FIXED_TRACE);
                return;
            }
            trace.ExtendObject();
        }
        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("Equipment", CommandFlags.AddSubregions)]
        public static void cmd_AddEquipment()
        {
            // Uses the same repeat-until-negative loop as the Port and Trace commands. The
            // template uid from each placed object is fed into the next round.
            long uidTemp = 0;
            while ( 0 <= (int)AddEngineerObject(822, ref uidTemp, true) ) ;
        }

        //________________________________________________________________________________________
        //
        internal static hresult AddEngineerObject(int DbType, ref long uidTemplate, bool bRestoreFromPreviousState)
        {
            // Определяем имена файлов хранения предыдущих состояний
            //

            string sFilePath = GetFilePathForEngineerDbType(DbType);
            // An empty path means the type is none of the three handled types. Returning here
            // skips OnCommandStart and any file access.
            if ( sFilePath == string.Empty )
            {
                return hresult.E_INVALIDARG;
            }
            // OnCommandStart runs before the cache file is read, so the template lists and library
            // state are current for this placement.
            Main.OnCommandStart();

            McDynPropObject2 objMC = null;
            List<McEntity> listConnChildren = null;
            // bTrace is true only for the equipment data type. For that type the cached state also
            // carries child entities, which are restored, placed with the parent and saved back
            // with it.
            bool bTrace = (DbType == McEquipmentObj2.DbType);
            if ( bRestoreFromPreviousState )
            {
                // LoadBinaryDataFromFile returns null when no cache file has been written yet or
                // the file is empty.
                byte[] data = LoadBinaryDataFromFile(sFilePath);
                McDynPropObject2 objNew = null;
                if ( bTrace )
                {
                    objNew = McEntity.DeserializeNewFromBytes(data, out listConnChildren) as McDynPropObject2;
                }
                else
                {
                    objNew = McEntity.DeserializeNewFromBytes(data) as McDynPropObject2;
                }

                // Проверяем соответствие типа объекта
                //
                if ( objNew != null && objNew.IsCoincidentDataType(DbType) )
                {
                    // The result of DeserializeNewFromBytes is kept only when it matches the
                    // requested data type. Otherwise the same bytes are tried with
                    // NetDeserializeFromBytes, with or without children depending on bTrace.
                    objMC = objNew;
                }
                else if ( bTrace )
                {
                    List<McDynPropObject2> listChildren = null;
                    objMC = McDynPropObject2.NetDeserializeFromBytes(data, out listChildren);
                    if ( listChildren != null )
                    {
                        listConnChildren = new List<McEntity>();
                        foreach ( McEntity child in listChildren )
                        {
                            listConnChildren.Add(child);
                        }
                    }
                }
                else
                {
                    objMC = McDynPropObject2.NetDeserializeFromBytes(data);
                }

                // Если объект с дочерними объектами, добавляем их в контейнеры объектов
                //
                if ( objMC != null && bTrace && listConnChildren != null )
                {
                    // The parent goes into the container before its children, so its DbEntity.ID
                    // exists and can be stored as each child's ParentId and connector parameter
                    // id.
                    McObjectManager.Add2Container(objMC);
                    McPhysLevelManager physMgr = Main.NetSwitcher.ActiveManager.MgrPhys;
                    foreach ( McEntity child in listConnChildren )
                    {
                        McDynPropObject2 objChild4Trace = child as McDynPropObject2;
                        if ( objChild4Trace != null )
                        {
                            // Each child is reset to its default net state and marked InsertAsIs
                            // before its own placement start. A child that is not an
                            // McDynPropObject2 is skipped.
                            objChild4Trace.InitNetDefaultState();
                            objChild4Trace.InsertAsIs = true;
                            McObjectManager.Add2Container(objChild4Trace);

                            // Выставляем родителя и запоминаем его идентификатор в параметре
                            //
                            objChild4Trace.DbEntity.ParentId = objMC.DbEntity.ID;
                            (objChild4Trace as McConnectorObj2).Param.ID = objMC.DbEntity.ID;

                            // Фейковое global-id, чтобы не спрашивало, как на новый id заменять.
                            // Пересоздание будет в OnPlaceStart
                            //
                            physMgr.AddChildTempId(physMgr.GetFreeObjectId());

                            objChild4Trace.OnPlaceStart();
                            // Регистрируем global-id временно созданного объекта.
                            //
                            physMgr.AddChildTempId(objChild4Trace.ObjNetId);
                        }
                    }
                }
            }

            // Если ничего не восстановлено из кэшей, то создаем объект "из головы"
            //
            if ( objMC == null )
            {
                // Nothing usable came from the cache, so a fresh object of this type is created.
                // If no object can be created for the type, E_INVALIDARG is returned.
                objMC = McDynPropObject2.CreateObject4DataType(DbType);
                if ( objMC == null )
                {
                    return hresult.E_INVALIDARG;
                }
                // A non-zero uidTemplate, carried over from the caller's previous round, makes the
                // fresh object use the same template. A restored object keeps its own template
                // uid.
                if ( uidTemplate != 0 )
                {
                    objMC.TemplateUId = uidTemplate;
                }
            }
            else
            {
                // A restored object keeps its properties but loses its previous placement.
                // Geometric parameters become empty, axes reset to X and Y, and angles to 0. For
                // traces, the polyline is emptied and attach angles and distances are set to -1.
                objMC.InitNetDefaultState();
                objMC.InsertAsIs = true;
                if ( objMC is McConnectorObj2 )
                {
                    (objMC as McConnectorObj2).Param = new McGeomParam();
                    (objMC as McConnectorObj2).ucsX = Vector3d.XAxis;
                    (objMC as McConnectorObj2).ucsY = Vector3d.YAxis;
                    (objMC as McConnectorObj2).AssocFreeNormalAngle = 0.0;
                    (objMC as McConnectorObj2).AssocFreeXAngle = 0.0;
                }
                else if ( objMC is McEquipmentObj2 )
                {
                    (objMC as McEquipmentObj2).Param = new McGeomParam();
                    (objMC as McEquipmentObj2).ucsX = Vector3d.XAxis;
                    (objMC as McEquipmentObj2).ucsY = Vector3d.YAxis;
                }
                else if ( objMC is McTraceObj2 )
                {
                    (objMC as McTraceObj2).ParamStart = new McGeomParam();
                    (objMC as McTraceObj2).ParamEnd = new McGeomParam();
                    (objMC as McTraceObj2).Trace = new Polyline3d();
                    (objMC as McTraceObj2).AttachAngleStart = -1;
                    (objMC as McTraceObj2).AttachAngleEnd = -1;
                    (objMC as McTraceObj2).AttachDistanceStart = -1;
                    (objMC as McTraceObj2).AttachDistanceEnd = -1;
                }
            }

            // PlaceObject runs the interactive placement. A non-negative result means the object
            // went into the document.
            hresult hr = objMC.PlaceObject();

            // Сохраняем последнее состояние объекта, если пользователь вставил его в документ
            //
            if ( 0 <= (int)hr )
            {
                // The placed object's template uid flows back to the caller through the ref
                // parameter.
                uidTemplate = objMC.TemplateUId;

                byte[] data = null;
                if ( objMC is McConnectorObj2 )
                {
                    // For a connector placed inside a parent, the entity held in
                    // m_dbBuiltInConnectorBefore is cached instead, and the field is cleared so it
                    // is used once.
                    if ( !objMC.DbEntity.ParentId.IsNull && 
                        Main.m_dbBuiltInConnectorBefore != null )
                    {
                        data = Main.m_dbBuiltInConnectorBefore.Entity.SerializeToBytes();
                        Main.m_dbBuiltInConnectorBefore = null;
                    }
                }
                if ( data == null )
                {
                    // Otherwise the placed object itself is serialized, including its children
                    // when the type is equipment.
                    data = objMC.SerializeToBytes(bTrace);
                }
                // The cache file is overwritten, so the next call with bRestoreFromPreviousState
                // starts from this object.
                SaveBinaryDataToFile(sFilePath, data);
            }

            // Если пользователь отказался вставлять объект в документ, то
            // удаляем добавленные внутренние объекты
            //
            else if ( bTrace && listConnChildren != null )
            {
                // When placement fails, only the child entities restored for equipment are taken
                // out of the containers.
                foreach ( McEntity child in listConnChildren )
                {
                    McObjectManager.RemoveFromContainer(child.ID);
                }
            }

            return hr;
        }

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("CreatePort", CommandFlags.NoActions)]
        public static void cmd_TemplateConnector()
        {
            // Each template command passes its data type to OnCmdCreateTemplate, which rejects any
            // other type and opens the template dialog.
            Main.OnCmdCreateTemplate(McConnectorObj2.DbType);
        }
        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("CreateTrace", CommandFlags.NoActions)]
        public static void cmd_TemplateTrace()
        {
            Main.OnCmdCreateTemplate(McTraceObj2.DbType);
        }

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("CreateEquipment", CommandFlags.NoActions)]
        public static void cmd_TemplateEquipment()
        {
            Main.OnCmdCreateTemplate(McEquipmentObj2.DbType);
        }

        //________________________________________________________________________________________
        //
        private static bool m_bPlaceServiceInitialized = false;

        //________________________________________________________________________________________
        //
        internal static bool IsConnectorsTableFormVisible = false;

        //________________________________________________________________________________________
        //
        internal static McDbEntity m_dbBuiltInConnectorBefore = null;

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("PortTable", CommandFlags.Modal)]
        public static void cmd_ConnectionsTable()
        {
            // The flag is set before the form is shown modeless. While it stays true, further
            // calls return at once, so this command opens at most one table form.
            if ( IsConnectorsTableFormVisible )
            {
                return;
            }
            Main.OnCommandStart();
 
            ConnectorsTableForm tableForm = new ConnectorsTableForm();
            IsConnectorsTableFormVisible = true;
            tableForm.Show(McContext.MainWindow());
        }
        
        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("EquipmentLibrary", CommandFlags.NoActions)]
        public static void cmd_EditTemplates()
        {
            Main.OnCommandStart();

            UniversalObjectTemplateForm figForm = new UniversalObjectTemplateForm();
            // When InitTask fails, the command ends without showing the dialog.
            if ( !figForm.InitTask(UniversalObjectTemplateForm.TaskModes.EditTemplates) )
            {
                return;
            }
            figForm.ShowDialog(McContext.MainWindow());
        }

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("TracingAdd", CommandFlags.Modal)]
        public static void cmd_MakeTracing()
        {
            Main.OnCommandStart();

            // SelectObjectsForTracing fills both id sets, and RebuildMathModel then works on just
            // those regions and networks before tracing.
            HashSet<uint> idsRegions = new HashSet<uint>();
            HashSet<uint>idsNets = new HashSet<uint>();
            // Net info is loaded before selection and unloaded at the end, whether or not a
            // selection was made.
            NetSwitcher.ActiveManager.MgrProject.LoadObjectsNetInfo(false);

            if (NetSwitcher.ActiveManager.MgrPhys.SelectObjectsForTracing(idsRegions, idsNets))
            {
                NetSwitcher.ActiveManager.MgrMath.RebuildMathModel(idsRegions, idsNets);
                NetSwitcher.ActiveManager.MgrPhys.MakeTracing();
            }

            NetSwitcher.ActiveManager.MgrProject.UnloadObjectsNetInfo();
        }

        //________________________________________________________________________________________
        //
        [CommandMethodAttribute("EquipmentSaveTemplate", CommandFlags.Redraw | CommandFlags.Modal)]
        public static void cmd_SaveObjectAsTemplate()
        {
            // Выбираем объект для создания шаблона
            //
            ICollection<McObjectId> colSelection = McObjectManager.SelectionSet.CurrentSelection;
            // A single selected object is used directly. With none or several selected, the user
            // picks one and the collection is replaced by that id.
            if ( colSelection.Count != 1 )
            {
                McObjectId idObj = McObjectManager.SelectObject(McConnection.Properties.Resources.IDS_SELECT_ENGINEERING_NETWORK_OBJECT);
                colSelection.Clear();
                colSelection.Add(idObj);
            }
            // If the pick yields no object, or an object that is not an McDynPropObject2, the
            // command ends with nothing saved.
            McDynPropObject2 template = colSelection.First().GetObject() as McDynPropObject2;
            if ( null == template )
            {
                return;
            }

            // Определяем тип объекта, необходимый для форм пользователя
            //
            int type = template.GetDefaultClassFilter();
            // The type's local name and template folder preset the create-element dialog.
            string typeLocal = McDynPropObject2.GetObjectLocalName(type);
            string folderTypePath = McDynPropObject2.GetDbFolder4Template(type);
            Connection conn = new Connection();
            if ( conn == null )
            {
                return;
            }
            // A null or invalid element from the dialog, as after cancelling, stops the command.
            Element elem = conn.ShowCreateElementDialog(null, typeLocal, folderTypePath);
            if ( elem == null )
            {
                return;
            }
            if ( !elem.IsValid() )
            {
                return;
            }
            // The element's data type is set to the object's class filter type, so lookups by data
            // type, as in RegetDatabaseTemplates, find the new template.
            if ( type != elem.DataType )
            {
                elem.DataType = type;
                elem.Update();
            }
            // The object takes the element's name before it is saved into the element.
            template.CustomName = elem.Name;
            template.Save2Element(conn, elem, true);
        }

        #region 
        //________________________________________________________________________________________
        //
        internal static void OnCommandStart()
        {
            // The colour parameter is re-read on every command start, so a changed highlight
            // colour applies from the next command on.
            ColorHL = McParamManager.GetColorParam(4);  // HighLight

            // Подгоняем положение проекта на активном шите
            //
            NetSwitcher.ReadActiveProjectNetworks(McNetSwitcher.ReadNetworkModes.Command);

            // Если открыт другой файл библиотеки, то сбрасываем сохраняемые
            // в памяти данные чтения xml (на случай редактирования xml-файла
            // без перезапуска программы)
            //
            RegetDatabaseTemplates();
            // Nothing is compared while no library is loaded. The next XLibrary access builds one.
            if ( m_XPLibrary != null )
            {
                bool xReload = true;
                Connection conn = null;
                Element library = null;
                Document doc = null;               
                // The cached library survives only when the library element's modified time and
                // path parameter 9 both equal the values in m_LibData. A failed source lookup
                // leaves xReload true and drops the library.
                if ( XTool.DatabaseGetLibrarySource(out conn, out library, out doc) )
                {
                    string sPathLibCurrent = McParamManager.GetStringParam(9);  // PathLib
                    if ( library.ModifiedTime.CompareTo(m_LibData.Time) == 0 &&
                        sPathLibCurrent.CompareTo(m_LibData.PathDb) == 0 )
                    {
                        xReload = false;
                    }
                }
                // Library and records are dropped together and m_LibData is replaced. For example,
                // editing the library element between commands changes its modified time, so the
                // old library is disposed here and rebuilt on next access.
                if ( xReload )
                {
                    m_XPLibrary.Dispose();
                    m_XPLibrary = null;
                    m_LibData = new McLibrarySyncData();
                    m_XRecords = null;
                }
            }
        }

        //________________________________________________________________________________________
        //
        internal static bool OnCmdCreateTemplate(int DbType)
        {
            // Обслуживаемые типы объектов
            //
            if ( DbType != McConnectorObj2.DbType &&
                 DbType != McTraceObj2.DbType &&
                 DbType != McEquipmentObj2.DbType )
            {
                return false;
            }
            OnCommandStart();

            // Запускаем диалог формы создания элемента БД
            //
            UniversalObjectTemplateForm figForm = new UniversalObjectTemplateForm();
            int[] derivatives = null;
            // Equipment templates also accept connector elements as derivatives. The other two
            // types pass null.
            if ( DbType == McEquipmentObj2.DbType )
            {
                derivatives = new int[] { McConnectorObj2.DbType };
            }
            if ( !figForm.InitTask(
                UniversalObjectTemplateForm.TaskModes.CreateTemplate, null,
                new int[] { DbType }, derivatives) )
            {
                // On failed initialization, the form is uninitialized and false is returned
                // without showing it. Otherwise true is returned once the dialog closes, whatever
                // its result.
                figForm.UnInitTask();
                return false;
            }
            figForm.ShowDialog(McContext.MainWindow());
            return true;
        }

        //________________________________________________________________________________________
        //
        internal static bool RegetDatabaseTemplates()
        {
            Connection conn = new Connection();
            ElementFilter filter = new ElementFilter();
            if ( conn == null || filter == null ) return false;

            // The map is rebuilt from scratch. OnCommandStart calls this method at every command
            // start, so the lists follow the database as it was read then.
            mapDbTemplates.Clear();
            // The switch maps i values 0, 1 and 2 to the connector, trace and equipment types. At
            // i = 3 DbType stays -1 and the loop ends, so exactly three entries are added.
            for ( int i = 0; ; ++i )
            {
                int DbType = -1;
                switch ( i )
                {
                    case 0:
                        DbType = McConnectorObj2.DbType;
                        break;
                    case 1:
                        DbType = McTraceObj2.DbType;
                        break;
                    case 2:
                        DbType = McEquipmentObj2.DbType;
                        break;
                    default:
                        break;
                }
                if ( -1 == DbType )
                {
                    break;
                }
                filter.DataType = DbType;
                ICollection<Element> elems = null;

                string path = McDynPropObject2.GetDbFolder4Template(DbType);
                Folder root = conn.GetRoot(path);
                // Elements are searched in the type's template folder, including subfolders, when
                // that folder exists and is valid. Otherwise the whole connection is searched by
                // data type.
                if ( root != null && root.IsValid() )
                {
                    filter.IncludeSubfolders = true;
                    elems = root.GetElements(filter);
                }
                else { elems = conn.GetElements(filter); }

                // Every list begins with a "no template" row whose uid is 0 and whose connect type
                // is empty. Index 0 therefore means no template, and the three lists stay
                // parallel.
                DbTypeTemplates templates = new DbTypeTemplates();
                templates.ListTemplateNames.Add(
							 McConnection.Properties.Resources.IDS_NO_TEMPLATE);
                templates.ListTemplateUIDs.Add((long)0);
                templates.ListConnectTypes.Add(string.Empty);

                if ( elems != null )
                {
                    foreach ( Element elemT in elems )
                    {
                        AddDatabaseTemplate(templates, elemT, DbType);
                    }
                }
                // Add cannot meet a duplicate key here because the map was cleared before the loop
                // and each type appears once.
                mapDbTemplates.Add(DbType, templates);
            }
            return true;
        }

        //________________________________________________________________________________________
        //
        internal static bool AddDatabaseTemplate(DbTypeTemplates templates, Element elemT, int DbType)
        {
            // Null arguments, or a type outside the three handled ones, add nothing and return
            // false.
            if ( templates == null || elemT == null ) return false;
            if ( DbType != McConnectorObj2.DbType &&
                 DbType != McTraceObj2.DbType &&
                 DbType != McEquipmentObj2.DbType )
            {
                return false;
            }
            // One row is appended to all three lists together to keep them index-aligned, and its
            // connect type starts empty.
            templates.ListTemplateNames.Add(elemT.Name);
            templates.ListTemplateUIDs.Add(elemT.ID);
            templates.ListConnectTypes.Add(string.Empty);

            // Only trace templates get a connect type: it is read from the template's
            // "ConnectType" property the first time, then taken from mapTemplateConnectTypes. For
            // example, ConnectType "A" fills the row and the cache. A missing property gives an
            // empty string.
            if ( DbType == McTraceObj2.DbType )
            {
                if ( !mapTemplateConnectTypes.ContainsKey(elemT.ID) )
                {
                    Dictionary<string, string> dict = McDynPropObject2.GetTemplateProperties(elemT);
                    string sConnType = null;
                    if ( !dict.TryGetValue("ConnectType", out sConnType) )
                    {
                        sConnType = string.Empty;
                    }
                    templates.ListConnectTypes[templates.ListConnectTypes.Count - 1] = sConnType;
                    mapTemplateConnectTypes[elemT.ID] = sConnType;
                }
                else
                {
                    templates.ListConnectTypes[templates.ListConnectTypes.Count - 1] =
                        mapTemplateConnectTypes[elemT.ID];
                }
            }
            return true;
        }

        //________________________________________________________________________________________
        //
        internal static bool RemoveDatabaseTemplate(long uidT, int DbType)
        {
            if ( DbType != McConnectorObj2.DbType &&
                 DbType != McTraceObj2.DbType &&
                 DbType != McEquipmentObj2.DbType )
            {
                return false;
            }
            DbTypeTemplates templates = null;
            if ( !mapDbTemplates.TryGetValue(DbType, out templates) )
            {
                return false;
            }
            // The first index of the uid in ListTemplateUIDs selects the row that is removed from
            // all three lists. An unknown uid, an unlisted type or a type without a map entry
            // returns false and changes nothing.
            int indx = templates.ListTemplateUIDs.IndexOf(uidT);
            if ( -1 == indx ) return false;
            templates.ListTemplateNames.RemoveAt(indx);
            templates.ListTemplateUIDs.RemoveAt(indx);
            templates.ListConnectTypes.RemoveAt(indx);
            // The cached connect type is dropped as well, so adding the template again reads its
            // property anew.
            if ( DbType == McTraceObj2.DbType )
            {
                mapTemplateConnectTypes.Remove(uidT);
            }
            return true;
        }

        //________________________________________________________________________________________
        //        
        public static ulong MakeUInt64(uint Hi, uint Lo)
        {
            ulong N;
            // Hi fills the upper 32 bits and Lo the lower 32 bits. For example, Hi 1 and Lo 2 give
            // 4294967298, which is 0x100000002.
            N = (((ulong)Hi) << 32) + Lo;
            return N;
        }

        //________________________________________________________________________________________
        //
        public static long MakeInt64(int Hi, int Lo)
        {
            long N;
            // Lo is an int and is sign-extended before the addition, so a negative Lo borrows from
            // the high half. Hi 1 with Lo -1 gives 4294967295, while Hi 1 with Lo 2 gives
            // 4294967298.
            N = (((long)Hi) << 32) + Lo;
            return N;
        }

        //________________________________________________________________________________________
        //        
        public static void GetDWords(ulong N, out uint Hi, out uint Lo)
        {

            // получить старшее слово
            Hi = (uint)((N & 0xFFFFFFFF00000000) >> 32);
            // получить младшее слово
            Lo = (uint)(N & 0x00000000FFFFFFFF);
        }

        //________________________________________________________________________________________
        //
        public static void GetWords(uint N, out ushort Hi, out ushort Lo)
        {

            // получить старшее слово
            Hi = (ushort)((N & 0xFFFF0000) >> 16);
            // получить младшее слово
            Lo = (ushort)(N & 0x0000FFFF);
        }

        //________________________________________________________________________________________
        //
        public static bool HideModalForm(Form form)
        {
            if ( null == form )
            {
                return false;
            }
            // An already hidden form counts as success without calling the host helper. Only a
            // null form returns false.
            if ( !form.Visible )
            {
                return true;
            }
            Pelvira.WinForms.Helpers.HideForm(form);
            return true;
        }

        //________________________________________________________________________________________
        //
        public static bool RestoreModalForm(Form form)
        {
            if ( null == form )
            {
                return false;
            }
            // The form is shown through the host helper whether or not it is currently visible.
            // Only a null form returns false.
            Pelvira.WinForms.Helpers.ShowForm(form);
            return true;
        }

        //________________________________________________________________________________________
        //
        public static void Swap<T>(ref T x, ref T y)
        {
            T tmp = x;
            x = y;
            y = tmp;
        }

        //________________________________________________________________________________________
        //
        public static bool Swap<T>(IList<T> list, int idx1, int idx2)
        {
            // Both indices must lie in 0..Count-1, or false is returned and the list is untouched.
            // Equal indices are accepted and leave the list unchanged.
            if ( idx1 < 0 || idx1 >= list.Count ||
                 idx2 < 0 || idx2 >= list.Count ) return false;
            T tmp = list[idx1];
            list[idx1] = list[idx2];
            list[idx2] = tmp;
            return true;
        }

        //________________________________________________________________________________________
        //
        public static string RegGetModulePath()
        {
            // The module key is the host's current registry data path with "\McConnection"
            // appended. RegGetModuleKey opens it under HKEY_CURRENT_USER.
            return McContext.GetDataPath(McContext.DataPathType.IDS_PATH_REGACTUAL) +
                @"\McConnection";
        }

        //________________________________________________________________________________________
        //
        public static RegistryKey RegGetModuleKey(bool bWriteable)
        {
            string sModulePath = RegGetModulePath();    // ключ модуля
            RegistryKey key = null;
            try
            {
                // Failures to open are swallowed so that the create attempt can follow. A key made
                // by CreateSubKey comes back with write access even when bWriteable is false.
                key = Registry.CurrentUser.OpenSubKey(sModulePath, bWriteable);
            }
            catch ( Exception ) { }
            if ( null == key )
            {
                try
                {
                    key = Registry.CurrentUser.CreateSubKey(sModulePath);
                }
                catch ( Exception ex )
                {
                    McContext.DebugOutputMessage(ex);
                    return null;
                }
            }
            // The caller owns the returned key and should release it, for example through
            // RegCloseKey.
            return key;
        }

        //________________________________________________________________________________________
        //
        public static RegistryKey RegGetSubKey( RegistryKey keyTop, string sSubKey, bool bWriteable )
        {
            if ( null == keyTop || null == sSubKey ) return null;
            string sModulePath = RegGetModulePath();
            RegistryKey key = null;
            try
            {
                // Uses the same open-then-create order as RegGetModuleKey, but relative to keyTop.
                // A null key or subkey name returns null.
                key = keyTop.OpenSubKey( sSubKey, bWriteable );
            }
            catch ( Exception ) { }
            if ( null == key )
            {
                try
                {
                    key = keyTop.CreateSubKey( sSubKey );
                }
                catch ( Exception ex )
                {
                    McContext.DebugOutputMessage(ex);
                    return null;
                }
            }
            return key;
        }

        //________________________________________________________________________________________
        //
        public static bool RegPutKeyValue(RegistryKey key, string sName, object value)
        {
            if ( null == key || null == sName || null == value ) return false;
            try
            {
                // SetValue chooses the registry value kind from the value's type; for example, an
                // int is stored as a DWORD and a string as a string value.
                key.SetValue( sName, value );
            }
            catch ( Exception ex )
            {
                McContext.DebugOutputMessage(ex);
                return false;
            }
            return true;
        }

        //________________________________________________________________________________________
        //
        public static object RegGetKeyValue(RegistryKey key, string sName)
        {
            // A null key or name yields the boxed value false, and a failed read yields null after
            // logging. GetValue also gives null for a missing name, so callers must check the
            // result's type before casting.
            if ( null == key || null == sName) return false;
            try
            {
                return key.GetValue(sName);
            }
            catch ( Exception ex )
            {
                McContext.DebugOutputMessage(ex);
            }
            return null;
        }

        //________________________________________________________________________________________
        //
        public static bool RegCloseKey(RegistryKey key)
        {
            if ( null == key ) return false;
            try 
            { 
                // Close releases the handle. A false result means a null key or a failure that was
                // logged.
                key.Close();
                return true;
            }
            catch ( Exception ex )
            {
                McContext.DebugOutputMessage(ex);
                return false;
            }
        }

        //________________________________________________________________________________________
        //
        public static string GetSystemTypeName(object obj)
        {
            // Only the text up to the first dot is removed: "McConnection.Main" gives "Main", and
            // a name without a dot comes back unchanged. obj must not be null, since GetType is
            // called on it.
            string typeName = obj.GetType().ToString();	// fullname
            int pos = typeName.IndexOf(".");
            if ( pos > 0 ) typeName = typeName.Substring(pos + 1);
            return typeName;
        }

        //________________________________________________________________________________________
        //
        public static void ErrorDebugMessage(string sMessage)
        {
            McContext.DebugOutputMessage(sMessage, McContext.DebugMessageTypeEnum.Error);
        }

        //________________________________________________________________________________________
        //
        public static bool IsNumeric(TypeCode code)
        {
            // Integer, floating-point and decimal codes count as numeric. Char, Boolean, DateTime,
            // String, Object, DBNull and Empty all fall through to false.
            switch ( code )
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        //________________________________________________________________________________________
        //
        public static Vector3d GetGeomParamDirection(
                                    EntityGeometry geom,
                                    Point3d pointTo,
                                    GeomDirectionModes mode)
        {
            // The direction starts as a zero vector. For circles and ellipses it is set from the
            // centre towards pointTo, and the rotations there turn it about the curve's normal.
            Vector3d dirParam = Point3d.Origin.GetAsVector();
            // A null geometry returns the zero vector unchanged.
            if ( null == geom )
            {
                return dirParam;
            }
            EntityGeomType geomType = geom.GeometryType;
            switch ( geomType )
            {
                case EntityGeomType.EntityGeomLine:
                case EntityGeomType.EntityGeomArrow:
                    {
                        if ( EntityGeomType.EntityGeomLine == geomType )
                        {
                            dirParam = (geom.LineSeg as LineEnt3d).Direction;
                        }
                        else if ( EntityGeomType.EntityGeomArrow == geomType )
                        {
                            dirParam = geom.ArrowGeom.Direction;
                        }
                        // For lines and arrows, Parallel_Backward negates the direction. The
                        // perpendicular modes take its perpendicular, negated for Backward;
                        // Freeware and Parallel_Forward leave it as it is.
                        if ( mode == GeomDirectionModes.Parallel_Backward )
                        {
                            dirParam = -(dirParam);
                        }
                        else if ( mode == GeomDirectionModes.Perpendicular_Forward )
                        {
                            dirParam = dirParam.GetPerpendicularVector();
                        }
                        else if ( mode == GeomDirectionModes.Perpendicular_Backward )
                        {
                            dirParam = -(dirParam.GetPerpendicularVector());
                        }
                    }
                    break;
                case EntityGeomType.EntityGeomCirc:
                case EntityGeomType.EntityGeomEllip:
                    {
                        Point3d ptC = Point3d.Origin;
                        Vector3d plane = Vector3d.Identity;
                        if ( EntityGeomType.EntityGeomCirc == geomType )
                        {
                            ptC = geom.CircArc.Center;
                            plane = geom.CircArc.Normal;
                        }
                        else if ( EntityGeomType.EntityGeomEllip == geomType )
                        {
                            ptC = geom.EllipArc.Center;
                            plane = geom.EllipArc.Normal;
                        }
                        // The radial vector runs from the centre to pointTo. With centre (1,1,0)
                        // and pointTo (4,5,0) it is (3,4,0), which normalizes to (0.6,0.8,0) when
                        // no turn or flip applies.
                        dirParam = pointTo - ptC;
                        if ( mode == GeomDirectionModes.Perpendicular_Backward )
                        {
                            dirParam = -(dirParam);
                        }
                        else if ( mode == GeomDirectionModes.Parallel_Forward )
                        {
                            // This rotation uses the normal of the circle or ellipse.
                            dirParam = dirParam.RotateBy(Math.PI / 2.0, plane);
                        }
                        else if ( mode == GeomDirectionModes.Parallel_Backward )
                        {
                            // The two Parallel modes turn the radial vector a quarter turn about
                            // the normal in opposite senses, so they give the two opposite tangent
                            // directions at pointTo.
                            dirParam = dirParam.RotateBy(-Math.PI / 2.0, plane);
                        }
                    }
                    break;
                default:
                    {
                        // Any other geometry type uses its own GetDirection, with the same flips
                        // and perpendiculars as lines.
                        dirParam = geom.GetDirection();
                        if ( mode == GeomDirectionModes.Parallel_Backward )
                        {
                            dirParam = -(dirParam);
                        }
                        else if ( mode == GeomDirectionModes.Perpendicular_Forward )
                        {
                            dirParam = dirParam.GetPerpendicularVector();
                        }
                        else if ( mode == GeomDirectionModes.Perpendicular_Backward )
                        {
                            dirParam = -(dirParam.GetPerpendicularVector());
                        }
                    }
                    break;
            }
            // A zero-length result, such as pointTo lying on the centre, is returned as it is
            // because it cannot be normalized. Any other result comes back with unit length.
            if ( dirParam.IsZeroLength(tol) )
            {
                return dirParam;
            }
            dirParam = dirParam.GetNormal();
            return dirParam;
        }

        //________________________________________________________________________________________
        //
        public static bool HighlightObject(McObjectId id, bool bHighlight)
        {
            // A null id, or an object that is not an McEntity, returns false without highlighting
            // anything.
            if ( id.IsNull ) return false;
            McEntity entity = id.GetObject() as McEntity;
            if ( null == entity ) return false;            
            return HighlightObject(entity.DbEntity, bHighlight);
        }

        //________________________________________________________________________________________
        //
        public static bool HighlightObject(McDbEntity DbEntity, bool bHighlight)
        {
            if ( DbEntity == null )
            {
                return false;
            }
            // Entities that belong to any sheet other than the active one are left alone, and
            // false is returned.
            McDocument docActive = McDocumentsManager.GetActiveSheet();
            if ( DbEntity.DocumentID != docActive.ID )
            {
                return false;
            }
            // An entity with a parent is shown with a start marker on the screen painter instead
            // of the host highlight. A nested entity that is not a connector draws nothing but
            // still returns true.
            if ( !DbEntity.ParentId.IsNull )
            {
                McConnectorObj2 conn = DbEntity.Entity as McConnectorObj2;
                if ( conn != null )
                {
                    if ( bHighlight )
                    {
                        DrawStartPlace(DocPainter, conn.ucsOrigin, conn.Direction);
                    }
                    else
                    {
                        // Clearing DocPainter tears the overlay down. Reading it again goes
                        // through the getter, which builds a new painter when the active document
                        // id differs from the cached one, and Update then refreshes that painter.
                        DocPainter = null;
                    }
                    if ( DocPainter != null )
                    {
                        DocPainter.Update();
                    }
                }
            }
            else
            {
                // Top-level entities use the host highlight in ColorHL, which OnCommandStart
                // refreshes.
                DbEntity.Highlight(bHighlight, ColorHL);
            }
            return true;
        }

        //________________________________________________________________________________________
        //
        public static McDbEntity Id2DbEnity(McObjectId id)
        {
            McObject obj = id.GetObject();
            // Returns null when the id resolves to no object.
            if ( null == obj ) return null;
            return obj.Cast<McDbEntity>();
        }

        //________________________________________________________________________________________
        //
        public static bool DrawStartPlace(McPainter painter,
                                          Point3d ptStart, Vector3d vStart)
        {
            if ( null == painter ) return false;
            double scale = McObjectManager.CurrentStyle.Scale;
            // With a style scale of 2 the disc radius is 1, the arrow reaches 20 units from
            // ptStart and each barb is 4 units long, provided vStart has unit length.
            double r = 0.5 * scale;
            double lenArrow = 10 * scale;
            double lenSuffix = 2 * scale;
            List<EntityGeometry> listGeom =
                new List<EntityGeometry>();

            Polyline3d plineCircle = new Polyline3d();

            {
                plineCircle = new Polyline3d();
                // The disc outline is two half arcs, each through three points: left, bottom and
                // right, then right, top and left. Together they form a closed circle of radius r
                // around ptStart.
                plineCircle.AddGeometry(new CircArc3d(ptStart - Vector3d.XAxis * r,
                                ptStart - Vector3d.YAxis * r,
                                ptStart + Vector3d.XAxis * r), 0.0, 0.0);
                plineCircle.AddGeometry(new CircArc3d(ptStart + Vector3d.XAxis * r,
                                ptStart + Vector3d.YAxis * r,
                                ptStart - Vector3d.XAxis * r), 0.0, 0.0);
                plineCircle.SetClosed(true);
                listGeom.Add(plineCircle);
            }

            // The hatch fills the closed outline, so the start point shows as a solid disc.
            Hatch hatch = new Hatch(plineCircle, 0.0, 0.0, false);
            listGeom.Add(hatch);
            // The arrow is added only for a non-zero direction. A zero vStart draws just the disc.
            if ( !vStart.IsZeroLength(tol) )
            {
                // The shaft starts on the disc edge at distance r and ends at lenArrow. Both
                // offsets scale with vStart's length.
                Point3d p1 = ptStart + r * vStart;
                Point3d p2 = ptStart + lenArrow * vStart;
                // The two barbs start from -vStart, turned 15 degrees each way about the Z axis,
                // so they spread 30 degrees apart at the arrow tip p2.
                Vector3d v1 = (-vStart).RotateBy(Util.A2R(15.0), Vector3d.ZAxis);
                Vector3d v2 = (-vStart).RotateBy(Util.A2R(-15.0), Vector3d.ZAxis);
                listGeom.Add(new LineSeg3d(p1, p2));
                listGeom.Add(new LineSeg3d(p2, p2 + v1 * lenSuffix));
                listGeom.Add(new LineSeg3d(p2, p2 + v2 * lenSuffix));
            }
            for ( int i = 0; i < listGeom.Count; ++i )
            {
                EntityGeometry e = listGeom[i];
                e.Color = ColorHL;
                e.LineType = 1;
                e.Weight = 1;
            }
            // The painter is emptied before the new geometry goes in, so only this marker remains
            // on it. listGeom is cleared after being handed over.
            painter.RemoveAll();
            painter.AddCustom(listGeom);
            painter.Update();
            listGeom.Clear();
            return true;
        }
        #endregion

        #region
        //________________________________________________________________________________________
        // Работа с файлами на диске

        //________________________________________________________________________________________
        // Запрет выхода по Esc при редактировании табличных ячеек
        //
        internal static bool ProcessCmdKey(Message msg, Form form)
        {
            if ( null == form )
            {
                return false;
            }
            // 0x0100 is the Win32 WM_KEYDOWN message. Key-up and all other messages fall through
            // to false.
            const int WM_KEYDOWN = 0x0100;

            if ( msg.Msg == WM_KEYDOWN && (Int32)msg.WParam == (int)Keys.Escape )
            {
                String[] clsNames = { "combobox", "menu", "edit" };
                List<IntPtr> listRelatedWnds = new List<IntPtr>();
                List<string> listRelatedClsNames = new List<string>();

                // The walk starts at the window that received the key and climbs through its
                // parents until it reaches the form or runs out of parents. If it runs out, the
                // form never joins the list and the key is left alone.
                IntPtr hWndChild = msg.HWnd;
                while ( hWndChild.ToInt64() != 0 )
                {
                    int nMaxCount = 256;
                    // A 256-character string serves as the buffer for GetClassName. Names are
                    // compared in lower case and by substring.
                    string clsName = new string(new char[nMaxCount]);
                    GetClassName(hWndChild, clsName, nMaxCount);
                    listRelatedClsNames.Add(clsName.ToLowerInvariant());
                    listRelatedWnds.Add(hWndChild);
                    if ( hWndChild == form.Handle )
                    {
                        break;
                    }
                    hWndChild = GetParent(hWndChild);
                }
                if ( listRelatedWnds.Contains(form.Handle) )
                {
                    bool discarded = false;
                    for ( int i = 0 ; i < listRelatedClsNames.Count ; ++i )
                    {
                        string clsName = listRelatedClsNames[i];
                        foreach ( string clsN in clsNames )
                        {
                            if ( clsName.Contains(clsN) )
                            {
                                // A name containing "edit" blocks closing only when the next
                                // window up is a tree view, as when a node label is being edited.
                                // Otherwise the walk goes on, so an edit inside a combobox still
                                // blocks through the combobox entry.
                                if ( string.Compare(clsN,"edit") == 0 )
                                {
                                    // Проверяем следующий в списке родитель: если это
                                    // дерево, то редактирование идёт в его узле
                                    //
                                    if ( (i + 1) < listRelatedClsNames.Count &&
                                         listRelatedClsNames[i+1].Contains("treeview") )
                                    {
                                        discarded = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    discarded = true;
                                    break;
                                }
                            }
                        }
                        if ( discarded )
                        {
                            break;
                        }
                    }
                    // When no window in the chain blocks it, Escape closes the form with Cancel,
                    // and true tells the caller that the key was consumed.
                    if ( !discarded )
                    {
                        if ( (Int32)msg.WParam == (int)Keys.Escape )
                            form.DialogResult = DialogResult.Cancel;
                        else
                            form.DialogResult = DialogResult.OK;
                        form.Close();
                        return true;
                    }
                }
            }
            // Returns false for a null form, for any other message, or when a combobox, menu or
            // tree-view edit in the chain keeps the Escape.
            return false;
        }

        //________________________________________________________________________________________
        //
        internal static string GetFilePathForEngineerDbType(int DbType)
        {
            if ( McConnectorObj2.DbType != DbType &&
                 McTraceObj2.DbType != DbType &&
                 McEquipmentObj2.DbType != DbType )
            {
                // Unsupported types return an empty string, which AddEngineerObject treats as an
                // invalid argument.
                return string.Empty;
            }
            string sPathCache = McContext.GetDataPath(McContext.DataPathType.PathHistory);
            string sFileName = string.Format(McContext.GetCulture(), "db{0}.dat", DbType);
            // The history path and file name are joined without adding a separator. A DbType of 7,
            // for instance, yields the history path followed by "db7.dat", one cache file per
            // type.
            string sPath = sPathCache + sFileName;
            return sPath;
        }

        //________________________________________________________________________________________
        //
        internal static bool SaveBinaryDataToFile(string sPath, byte[] data)
        {
            if ( sPath == null || data == null )
            {
                return false;
            }
            try
            {
                FileStream fs = null;
                // An existing file is first opened with Truncate and closed, so a shorter payload
                // leaves none of the older bytes behind; OpenOrCreate alone would keep the old
                // tail.
                if ( File.Exists(sPath) )
                {
                    fs = new FileStream(sPath, FileMode.Truncate, FileAccess.ReadWrite);
                    if ( fs != null ) fs.Close();
                }
                fs = new FileStream(sPath, FileMode.OpenOrCreate, FileAccess.Write);
                if ( fs == null )
                {
                    return false;
                }
                // Writing starts at offset 0. Any exception is logged and turns into a false
                // result.
                fs.Seek(0, SeekOrigin.Begin);
                fs.Write(data, 0, data.Length);
                fs.Flush();
                fs.Close();
                return true;
            }
            catch ( Exception ex )
            {
                McContext.DebugOutputMessage(ex);
            }
            return false;
        }

        //________________________________________________________________________________________
        //
        internal static byte[] LoadBinaryDataFromFile(string sPath)
        {
            if ( sPath == null )
            {
                return null;
            }
            try
            {
                byte[] data = null;
                int numRead = 0;
                // FileMode.Open throws when the file is absent. The catch logs the error and null
                // is returned, which is the usual result before the first save.
                FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read);
                if ( fs != null && fs.Length > 0 )
                {
                    data = new byte[fs.Length];
                    fs.Seek(0, SeekOrigin.Begin);
                    // A single Read call fills a buffer sized to the file. For an empty file
                    // nothing is read and null is returned.
                    numRead = fs.Read(data, 0, (int)fs.Length);
                }
                if ( fs != null ) fs.Close();
                // The data is returned whenever at least one byte was read.
                if ( numRead > 0 ) return data;
            }
            catch ( Exception ex )
            {
                McContext.DebugOutputMessage(ex);
            }
            return null;
        }  // static byte[] LoadBinaryDataFromFile(string sPath)
        #endregion

        #region
        //__________________________________________________________________________________________________
        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr handle);
        /// <summary>
        /// Imported with the Unicode character set. ProcessCmdKey passes a 256-character string as
        /// the buffer that receives the window class name.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr handle, String name, int nMaxCount);
        #endregion
    }
}
