/*
 * Runs a properties dialog for one or more McRoom objects. It has a grid of room parameters, a
 * checked list of standard and custom room markers with a preview, a floor-finish tab, and extra
 * tabs contributed through McRoom.Fire_OnShowForm. Named flooring types are kept in an XML file,
 * and flooring section pictures are rendered from blocks of a separate drawing. ShowDialogEx shows
 * the form modeless and keeps requesting InputJig points until DialogResultEx leaves None.
 * SetObjects must run before the form is shown, because RoomForm_Shown fills the grid, the
 * flooring combo and the marker list from m_objects. Flooring XML texts and section metafiles live
 * in static caches shared by all instances and built once by InitStaticSources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Renlelia.GUI.Controls;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Renlelia.GUI.Controls.McsPropertyGrid.Editors.TextEditors;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Pelvira.DataServices;
using Pelvira.DatabaseServices;
using Pelvira.WinForms;
using Pelvira.Symbols;

using Pelvira.Geometry;
using Pelvira.Geometry.UI;
using System.Runtime.InteropServices;
using System.IO;
using Pelvira.Architecture.Controls.Selector;

namespace Pelvira.Architecture.Controls
{
    public partial class RoomForm : Form, IMgdDialog
    {
        /// <summary>
        /// user32 EnableWindow; RoomForm_Load calls it with true on the host main window so that
        /// window keeps accepting input while this modeless dialog is open.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool EnableWindow(IntPtr hwnd, bool bEnable);

        /// <summary>
        /// Set by InitStaticSources and cleared by RoomUninit; the constructor builds the static
        /// flooring caches only while it is false, so every later instance reuses them until
        /// RoomUninit runs.
        /// </summary>
        public static bool wasInit;

        static RoomForm()
        {
            // Seeds LastUsedMarkers so the first room-creation dialog opens with the name-and-area
            // standard marker checked; UpdateMarkers later replaces the contents with whatever the
            // user checked.
            LastUsedMarkers = new List<object> { McRoomDrawType.McRdDrawNameArea };
        }

        public void Clear()
        {
            // The IMgdDialog Clear request disposes the whole form, so this instance cannot be
            // shown again afterwards.
            Dispose();
        }

        public IntPtr GetHandle()
        {
            return Handle;
        }

        public IMgdDialog createEntity(string typeEntity, List<object> objs)
        {
            return null;
        }

        /// <summary>
        /// True only when ShowDialogEx ends with OK; Cancel, a frame close, or a nested call (which
        /// returns None) all give false.
        /// </summary>
        public bool ShowForm(IWin32Window parent)
        {
            return ShowDialogEx(parent) == DialogResult.OK;
        }

        /// <summary>
        /// Shows the form modeless under owner, then keeps asking DummyInputJig for points so the
        /// host's input loop keeps running while the dialog acts like a modal one. The loop ends
        /// once DialogResultEx leaves None, which OK, Cancel and OnClosedEvent arrange, or when
        /// GetPoint reports Cancel. A non-null DummyInputJig marks a dialog already running, so a
        /// nested call returns None at once.
        /// </summary>
        public DialogResult ShowDialogEx(IWin32Window owner)
        {
            if (DummyInputJig == null)
            {
                // Kept so WndProc can give focus back to the owner when the window receives
                // WM_CLOSE.
                this.OwnerEx = owner;
                base.Show(owner);
                DummyInputJig = new InputJig();
                try
                {
                    while (DialogResultEx == DialogResult.None)
                    {
                        // A null result or any non-cancel result simply repeats the request.
                        InputResult res = DummyInputJig.GetPoint();
                        if ((res != null) && (res.Result == InputResult.ResultCode.Cancel))
                        {
                            // If a button already set the result when the point request was
                            // cancelled, that result is kept rather than overwritten with Cancel.
                            if (DialogResultEx != DialogResult.None)
                                break;
                            DialogResultEx = DialogResult.Cancel;
                            break;
                        }
                    }
                }
                finally
                {
                    // Clearing the jig in finally lets a later ShowDialogEx call run even if
                    // GetPoint threw, and tells OnClosedEvent no request is pending.
                    DummyInputJig = null;
                }
                return DialogResultEx;
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Reads a root identifier from application parameter 20675 and returns the elements under
        /// that root whose DataType is 647 or 648; these become the custom entries of the marker
        /// list. An empty parameter, a missing root or a null element list yield an empty list,
        /// leaving only standard markers.
        /// </summary>
        static IList<Pelvira.DataServices.Element> CreateCustomMarkerElementList()
        {
            List<Pelvira.DataServices.Element> custom = new List<Pelvira.DataServices.Element>();
            Pelvira.DataServices.Connection dataSvc = new Pelvira.DataServices.Connection();
            string pid = Pelvira.AplicationServices.McParamManager.GetStringParam(20675);
            if (!string.IsNullOrEmpty(pid))
            {
                var root = dataSvc.GetRoot(pid);
                if (root != null)
                {
                    var elements = root.GetElements();
                    if (elements != null)
                    {
                        foreach (var el in elements)
                        {
                            if (el.DataType == 648 || el.DataType == 647)
                                custom.Add(el);
                        }
                    }
                }
            }
            return custom;
        }

        /// <summary>
        /// The order of the five standard types here is both the order of the checked list and the
        /// order in which AddAndLayoutMarkers places newly added standard markers around the room.
        /// </summary>
        static IList<McRoomDrawType> CreateStandardMarkerTypeList()
        {
            return new List<McRoomDrawType> {McRoomDrawType.McRdDrawNameArea, McRoomDrawType.McRdDrawNumber,McRoomDrawType.McRdDrawArea, McRoomDrawType.McRdDrawNameFinishedArea, McRoomDrawType.McRdDrawFinishedArea};
        }

        /// <summary>
        /// Maps each of the five standard types to its localized display name; any other value,
        /// such as McRoomDrawTypeCount used by custom items, gives an empty string.
        /// </summary>
        static string GetStandardMarkerName(McRoomDrawType markerType)
        {
            switch (markerType)
            {
                case McRoomDrawType.McRdDrawNameArea:
                    return RoomDialogResources.StdMarkerName_NameAndArea;
                case McRoomDrawType.McRdDrawNumber:
                    return RoomDialogResources.StdMarkerName_RoomNumber;
                case McRoomDrawType.McRdDrawArea:
                    return RoomDialogResources.StdMarkerName_Area;
                case McRoomDrawType.McRdDrawNameFinishedArea:
                    return RoomDialogResources.StdMarkerName_NameAndFinishedArea;
                case McRoomDrawType.McRdDrawFinishedArea:
                    return RoomDialogResources.StdMarkerName_FinishedArea;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds bindingMarkersToCheckedListBox and checkedListBox1 from scratch, standard
        /// markers first and custom markers after, so an item has the same index in both;
        /// checkedListBox1_ItemCheck relies on that. BeginUpdate and EndUpdate stop a repaint per
        /// added item. rooms must already be filled, as RoomForm_Shown does before calling it.
        /// </summary>
        void InitializeMarkerListBox()
        {
            this.checkedListBox1.BeginUpdate();

            this.checkedListBox1.SelectedIndex = -1;
            this.checkedListBox1.Items.Clear();
            bindingMarkersToCheckedListBox.Clear();

            IList<McRoomDrawType> stdMarkerTypes = CreateStandardMarkerTypeList();
            IList<Pelvira.DataServices.Element> customMarkerElements = CreateCustomMarkerElementList();

            // Creating a room: there are no existing markers to inspect, so check states come from
            // LastUsedMarkers, which holds McRoomDrawType values for standard markers and element
            // IDs for custom ones.
            if (IsRoomCreationCase)
            {
                foreach (var markerType in stdMarkerTypes)
                {
                    var stdListItem = new MarkerListItem(markerType);
                    if (LastUsedMarkers.Contains(markerType))
                        stdListItem.CheckState = CheckState.Checked;
                    bindingMarkersToCheckedListBox.Add(stdListItem);
                }

                foreach (Pelvira.DataServices.Element element in customMarkerElements)
                {
                    var mktListItem = new MarkerListItem(element);
                    // LastUsedMarkers holds boxed values and Contains compares them by value, so a
                    // custom marker checked in an earlier dialog is checked again here.
                    if (LastUsedMarkers.Contains(element.ID))
                        mktListItem.CheckState = CheckState.Checked;
                    bindingMarkersToCheckedListBox.Add(mktListItem);
                }
            }
            else
            {
                // Editing: counts, for each marker kind, on how many of the selected rooms it is
                // present.
                var stdMarkerUsageStatistic = new Dictionary<McRoomDrawType, int>();
                var customUsageStatistics = new Dictionary<long, int>();

                foreach (var room in rooms)
                {
                    foreach (var stdMarkerInfo in room.StandardMarkers)
                    {
                        if (stdMarkerUsageStatistic.ContainsKey(stdMarkerInfo.markerType))
                            stdMarkerUsageStatistic[stdMarkerInfo.markerType]++;
                        else
                            stdMarkerUsageStatistic.Add(stdMarkerInfo.markerType, 1);
                    }

                    // Only custom links to objects that still exist are counted, so a room whose
                    // marker was erased does not count as having it.
                    var customMarkers = GetValidCustomMarkersFromRoom(room);
                    foreach (var customMarkerUid in customMarkers.Keys)
                    {
                        if (customUsageStatistics.ContainsKey(customMarkerUid))
                            customUsageStatistics[customMarkerUid]++;
                        else
                            customUsageStatistics.Add(customMarkerUid, 1);
                    }
                }

                // Example with three selected rooms: a marker found on all three is Checked, one
                // found on one or two is Indeterminate, and one found on none keeps the Unchecked
                // state from the MarkerListItem constructor. UpdateMarkers leaves Indeterminate
                // markers untouched on each room.
                var numberOfSelectedRooms = rooms.Count;
                foreach (var markerType in stdMarkerTypes)
                {
                    var stdListItem = new MarkerListItem(markerType);
                    if (stdMarkerUsageStatistic.ContainsKey(markerType))
                    {
                        int usage = stdMarkerUsageStatistic[markerType];
                        if (usage == numberOfSelectedRooms)
                            stdListItem.CheckState = CheckState.Checked;
                        else if (usage > 0)
                            stdListItem.CheckState = CheckState.Indeterminate;
                        else
                            stdListItem.CheckState = CheckState.Unchecked;
                    }
                    bindingMarkersToCheckedListBox.Add(stdListItem);
                }

                foreach (Pelvira.DataServices.Element element in customMarkerElements)
                {
                    var mktListItem = new MarkerListItem(element);
                    if (customUsageStatistics.ContainsKey(element.ID))
                    {
                        int usage = customUsageStatistics[element.ID];
                        if (usage == numberOfSelectedRooms)
                            mktListItem.CheckState = CheckState.Checked;
                        else if (usage > 0)
                            mktListItem.CheckState = CheckState.Indeterminate;
                        else
                            mktListItem.CheckState = CheckState.Unchecked;
                    }
                    bindingMarkersToCheckedListBox.Add(mktListItem);
                }
            }

            foreach (var markerOption in bindingMarkersToCheckedListBox)
            {
                checkedListBox1.Items.Add(markerOption, markerOption.CheckState);
            }

            // The list always holds the five standard items, so index 0 exists; selecting it
            // raises SelectedIndexChanged, which draws the preview and needs rooms to hold at
            // least one room.
            this.checkedListBox1.SelectedIndex = 0;
            this.checkedListBox1.EndUpdate();
        }

        /// <summary>
        /// Pairs the room's MarkersFromBase object ids with MarkersUIDS by position and keeps pairs
        /// whose object is non-null and still resolves through GetObject. The result maps marker
        /// uid to object id and serves UpdateMarkers, InitializeMarkerListBox and
        /// AddAndLayoutMarkers as the room's current set of custom markers. The uid at each index
        /// is taken to belong to the object at the same index, and each uid may occur only once
        /// because Dictionary.Add throws on a repeat.
        /// </summary>
        static Dictionary<long, McObjectId> GetValidCustomMarkersFromRoom(McRoom room)
        {
            // отбирются только фильтруются  только валидне сслки на объекты, которые существуют в базе данных - это нужно для точного подсчета выделенных меток при вызове диалога на нескольких помещениях
            var dict = new Dictionary<long, McObjectId>();
            // Both room collections are copied into lists so the loop can index them together.
            var markersUids = new List<long>(room.MarkersUIDS);
            var markersFromBase = new List<McObjectId>(room.MarkersFromBase);

            for (int idx = 0, idxCount = markersFromBase.Count; idx < idxCount; idx++)
            {
                var oid = markersFromBase[idx];
                if (oid.IsNull)
                    continue;  // such object links shouldn't exist

                if (oid.GetObject() == null)
                    continue;  // link to erased object should not be stored in section Architecture.Rooms Symbols

                var uid = markersUids[idx];
                dict.Add(uid, oid);

            }
            return dict;
        }

        /// <summary>
        /// Places newly added markers on a circle around the centre of the bounding box of the
        /// room's first external loop: standard markers first in list order, then custom
        /// annotations, each a further equal step clockwise. The radius grows with the largest
        /// marker diagonal so neighbours stay apart. Afterwards the new annotations are appended to
        /// the room's stored custom-marker links, keyed by customMarkerUids, which must be parallel
        /// to customMarkerAnnotations.
        /// </summary>
        void AddAndLayoutMarkers(McRoom room,
                                 IList<McRoomDrawType> standardMarkerTypes,
                                 IList<McAnnotation> customMarkerAnnotations,
                                 IList<long> customMarkerUids)
        {
            if (room == null)
                return;

            if (standardMarkerTypes == null)
                standardMarkerTypes = new List<McRoomDrawType>(0); // only empty list to enumerate further

            if (customMarkerAnnotations == null)
                customMarkerAnnotations = new List<McAnnotation>(0); // only empty list to enumerate further

            var roomDbE = room.Cast<McDbEntity>();
            if (roomDbE == null)
                return;

            var markersCount = standardMarkerTypes.Count + customMarkerAnnotations.Count;
            double maxMarkerRadius = 0;

            Matrix3d ocsMatrix = room.OCS;

            // Standard markers are measured through the room's own bound block for that marker
            // type.
            foreach (var markerType in standardMarkerTypes)
            {
                var len = room.MarkerBoundBlock(markerType).Diagonal.Length;
                if (maxMarkerRadius < len)
                    maxMarkerRadius = len;
            }

            // Custom annotations take the room's scale, drawing scale and coordinate system before
            // being measured, so their bounding box matches how they will look in this room.
            foreach (var annotation in customMarkerAnnotations)
            {
                var annotationDbEnktiy = annotation.Cast<McDbEntity>();
                if (annotationDbEnktiy == null)
                    continue;
                annotationDbEnktiy.DScale = roomDbE.DScale;
                annotationDbEnktiy.Scale = roomDbE.Scale;
                annotationDbEnktiy.OCS = ocsMatrix;

                var len = annotationDbEnktiy.BoundingBox.Diagonal.Length;
                if (maxMarkerRadius < len)
                    maxMarkerRadius = len;
            }

            // Angular step between markers. With four markers ang is π/2 and sin(ang) is 1, so the
            // radius equals the largest diagonal; with three, ang is 2π/3 and the radius is about
            // 1.15 times it. Two markers get half a diagonal, and a single marker gets radius zero
            // and lands on the centre itself.
            var ang = 2 * Math.PI / markersCount;
            double arcRadius = 0;

            if (markersCount > 2)
            {
                arcRadius = maxMarkerRadius / Math.Sin(ang);
            }
            else if (markersCount == 2)
            {
                arcRadius = maxMarkerRadius / 2;
            }

            // The centre of the first loop's external contour bounding box is the pivot of every
            // rotation below.
            var room_center = room.Loops.First().External.boundBlock().Center;
            Point3d arc_center = room_center;

            // arc_center is the unrotated point one radius to the right of the centre; every
            // marker position is this point rotated about room_center.
            if (markersCount > 1)
            {
                arc_center.X += arcRadius;
            }

            // Starting at π puts the first marker to the left of the centre; subtracting ang after
            // each marker moves the next one clockwise.
            double angleToFirstMarker = Math.PI;  // upper edge of each marker bound block must be nearest to arc center point

            for (int idx = 0; idx < standardMarkerTypes.Count; idx++)
            {
                // Example with two markers and radius 0.5: the first is rotated by π and lands 0.5
                // left of the centre, the second by 0 and lands 0.5 right of it.
                Matrix3d transform = Matrix3d.Rotation(angleToFirstMarker, Vector3d.ZAxis, room_center);
                Point3d next_marker_position = arc_center.TransformBy(transform);
                var stdMarkerType = standardMarkerTypes[idx];
                room.AddStandardMarkerAtLocation(stdMarkerType, next_marker_position);
                angleToFirstMarker -= ang;
            }

            // angleToFirstMarker carries on from the standard loop, so custom annotations continue
            // the same circle after the standard ones.
            foreach (var annotation in customMarkerAnnotations)
            {
                Matrix3d transform = Matrix3d.Rotation(angleToFirstMarker, Vector3d.ZAxis, room_center);
                Point3d next_marker_position = arc_center.TransformBy(transform);
                annotation.Place(room_center, room.ID, next_marker_position);

                angleToFirstMarker -= ang;
            }

            // Links are stored only when every annotation has a uid. The existing valid links are
            // read back first, so the new pairs are appended rather than replacing them.
            if (customMarkerAnnotations.Count > 0 && customMarkerAnnotations.Count == customMarkerUids.Count)
            {
                var idMarkersDict = GetValidCustomMarkersFromRoom(room);
                for (int idx = 0; idx < customMarkerAnnotations.Count; idx++)
                {
                    var annotation = customMarkerAnnotations[idx];
                    // Each annotation is updated before its ID is recorded in the room.
                    annotation.Cast<McDbEntity>().Update();
                    idMarkersDict.Add(customMarkerUids[idx], annotation.ID);
                }

                room.SetMarkersFromBase(idMarkersDict.Values, idMarkersDict.Keys);
            }
        }

        /// <summary>
        /// Turns the check states into per-room changes: Checked markers missing from a room are
        /// added, Unchecked markers present on it are removed, and Indeterminate markers are left
        /// as each room has them. LastUsedMarkers is rebuilt from the Checked items so the next
        /// creation dialog starts from this choice; it is refilled inside the room loop, so one
        /// marker can be added once per room.
        /// </summary>
        void UpdateMarkers()
        {
            // обновление меток
            // при повторном вызове диалога перерисовываются только те метки, которые отмечены галочкой в диалоге. условие - новые метки добавиьл, старые убрал
            // отмеченные добавляются, снятые убираются. 

            LastUsedMarkers.Clear();
            foreach (var room in rooms)
            {
                var addStandardMarkerTypeList = new List<McRoomDrawType>();
                var remStandardMarkerTypeList = new List<McRoomDrawType>();

                var addCustomMarkerList = new List<McAnnotation>();
                var addCustomMarkerUidList = new List<long>();

                var remCustomMarkerUidList = new List<long>();

                // Read before any change, so add and remove decisions are made against the room's
                // markers as they were when the dialog opened.
                var customMarkers = GetValidCustomMarkersFromRoom(room); // nearest step may change room object

                foreach (var markerBoxItem in bindingMarkersToCheckedListBox)
                {
                    if (markerBoxItem.MarkerIsStandard)
                    {
                        if (markerBoxItem.CheckState == CheckState.Checked)
                        {
                            if (!room.HasStandardMarker(markerBoxItem.StandardMarkerType))
                                addStandardMarkerTypeList.Add(markerBoxItem.StandardMarkerType);

                            LastUsedMarkers.Add(markerBoxItem.StandardMarkerType);
                        }
                        else if (markerBoxItem.CheckState == CheckState.Unchecked)
                        {
                            if (room.HasStandardMarker(markerBoxItem.StandardMarkerType))
                                remStandardMarkerTypeList.Add(markerBoxItem.StandardMarkerType);
                        }
                    }
                    else
                    {
                        if (markerBoxItem.CheckState == CheckState.Checked)
                        {
                            // A fresh annotation is built from the element for each room; a null
                            // conversion skips the marker for this room and also leaves it out of
                            // LastUsedMarkers.
                            var newMarker = ConvertElementToAnnotation(markerBoxItem.Element);
                            if (newMarker == null)
                                continue;

                            var newMarkerDbE = newMarker.Cast<McDbEntity>();
                            if (newMarkerDbE != null)
                                newMarkerDbE.OCS = room.OCS;

                            if (!customMarkers.ContainsKey(markerBoxItem.Element.ID))  // adding check on existence in room
                            {
                                addCustomMarkerList.Add(newMarker);
                                addCustomMarkerUidList.Add(markerBoxItem.Element.ID);
                            }

                            LastUsedMarkers.Add(markerBoxItem.Element.ID);
                        }
                        else if (markerBoxItem.CheckState == CheckState.Unchecked)
                        {
                            if (customMarkers.ContainsKey(markerBoxItem.Element.ID))
                                remCustomMarkerUidList.Add(markerBoxItem.Element.ID);
                        }
                    }
                }

                // Standard markers are removed through the room; custom ones are erased as drawing
                // entities and dropped from the uid map.
                foreach (McRoomDrawType markerType in remStandardMarkerTypeList)
                    room.RemoveStandardMarker(markerType);

                foreach (long uid in remCustomMarkerUidList)
                {
                    // customMarkers holds only links whose objects resolved, so GetObject is
                    // expected to find the annotation here.
                    var annotation = customMarkers[uid].GetObject().Cast<McDbEntity>();
                    if (annotation != null)
                    {
                        annotation.Erase();
                    }

                    customMarkers.Remove(uid);
                }

                // переустановка старых меток без изменения
                room.SetMarkersFromBase(customMarkers.Values, customMarkers.Keys);

                // AddAndLayoutMarkers re-reads the links just written back and appends the new
                // custom annotations to them, so the erased ones are gone from the stored list
                // before new ones are added.
                AddAndLayoutMarkers(room, addStandardMarkerTypeList, addCustomMarkerList, addCustomMarkerUidList);
            }
        }

        /// <summary>
        /// Fills the flooring XML cache, then opens the floor-finish constructions drawing only
        /// long enough to render one metafile per block into PicturesFromBaseDocument. wasInit is
        /// set even if the drawing could not be opened, so later instances do not try again.
        /// </summary>
        private void InitStaticSources()
        {
            LoadDefaultFloorings();
            var blocksDoc = McDocumentsManager.OpenDocument(McContext.GetDataPath(McContext.DataPathType.MGD_Dwg_RoomsFloorFinishConstructions), true, true);
            if (blocksDoc != null)
            {
                PicturesFromBaseDocument = getPicturesSectionFloorsFromDoc(blocksDoc);
                blocksDoc.Close();
            }
            wasInit = true;
        }

        /// <summary>
        /// Handles an edit request for selected objects: rooms and annotations are collected,
        /// passed through RoomsFinishingTableForm.GetOriginalRooms, and the dialog opens only if
        /// that returns any ids.
        /// </summary>
        internal static void RoomsEdit(object sender, EditObjectsArgs arg)
        {
            if (arg.EditComplete)
                return;
            var objects = arg.GetObjectsByType(McRoom.TypeID);
            objects.AddRange(arg.GetObjectsByType(McAnnotation.TypeID));
            if (objects.Count > 0)
            {
                objects = RoomsFinishingTableForm.GetOriginalRooms(objects);
                if (objects.Count > 0)
                {
                    // The undo point starts before the form changes anything, so a non-OK result
                    // rolls back every edit, including those already written by Apply.
                    var undoService = new McUndoPoint();
                    undoService.Start();

                    using (RoomForm frm = new RoomForm())
                    {
                        // SetParameter acts only on "IsRoomCreationCase", so this call returns
                        // false and leaves the form in editing mode.
                        frm.SetParameter("isEdit", null);
                        frm.SetUndoPoint(undoService);
                        frm.SetObjects(objects);

                        if (frm.ShowDialogEx(McContext.MainWindow()) != DialogResult.OK)
                        {
                            undoService.Undo();
                        }
                        else
                        {
                            // After OK each resulting room runs VerificationIncludedMarkers over
                            // its marker links.
                            foreach (var oid in objects)
                            {
                                McRoom room = oid.GetObject().Cast<McRoom>();
                                if (room != null)
                                    room.VerificationIncludedMarkers();
                            }
                        }
                        // Marks the request handled; the check at the top makes any later call
                        // with the same arguments return at once.
                        arg.EditComplete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the cached metafiles only if they were built, then drops the dictionary; the
        /// next RoomForm constructor rebuilds both caches because wasInit is false again.
        /// </summary>
        internal static void RoomUninit()
        {
            if (wasInit)
            {
                ClearPictures(PicturesFromBaseDocument);
                wasInit = false;
            }
            PicturesFromBaseDocument = null;
        }

        /// <summary>
        /// Reads every flooring node under root/basic/default_flooring of the default floorings XML
        /// into DefaultXMLs, keyed by its name attribute and wrapped as a small root document that
        /// FlooringControl.AddFlorings receives later. The dictionary is replaced only when at
        /// least one node exists, and when two nodes share a name the first wins. Any load or parse
        /// error is caught and leaves DefaultXMLs as it was.
        /// </summary>
        public static void LoadDefaultFloorings()
        {
            try
            {
                {
                    var doc2 = new XmlDocument();
                    doc2.Load(Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.MGD_Xml_DefaultFloorings));

                    var nodes = doc2.SelectNodes("root/basic/default_flooring/flooring");
                    if (nodes != null && nodes.Count != 0)
                    {
                        DefaultXMLs = new Dictionary<string, string>(nodes.Count);
                        foreach (XmlElement node in nodes)
                        {
                            string attr = node.GetAttribute("name");
                            if (DefaultXMLs.ContainsKey(attr) == false)
                                DefaultXMLs.Add(attr, string.Format("<root><flooring>{0}</flooring></root>", node.InnerXml));
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Appends the ids, so calling it twice accumulates them, and shares the same list with the
        /// garniture and flooring controls. Pages from index 2, the ones contributed through
        /// McRoom.Fire_OnShowForm, also get the list and event 10. Returns whether any ids are
        /// held.
        /// </summary>
        public bool SetObjects(List<McObjectId> objects)
        {
            m_objects.AddRange(objects);

            this._garnitureControl.SetObjects(m_objects);
            this._flooringControl.SetObjects(m_objects);

            int cot = Pages.Count;
            if (cot > 2)
            {
                for (int i = 2; i < cot; i++)
                {
                    var ctrl = Pages[i] as IMgdDialog;
                    if (ctrl != null)
                    {
                        ctrl.SetObjects(m_objects);
                        ctrl.OnEvent(10, null, this);
                    }
                }
            }
            return m_objects.Count > 0;
        }

        /// <summary>
        /// Event 5 from the host runs the same help logic as the toolbar button; every other code
        /// is declined with false.
        /// </summary>
        public bool OnEvent(int Event, object param1, object param2)
        {
            if (Event == 5)
            {
                Help_Click(null, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only "IsRoomCreationCase" with a bool value is accepted; it switches
        /// InitializeMarkerListBox to LastUsedMarkers and lets Cancel undo after Apply.
        /// </summary>
        public bool SetParameter(string name, object val)
        {
            if (name == "IsRoomCreationCase" && val is bool)
            {
                IsRoomCreationCase = (bool)val;
                return true;
            }
            return false;
        }

        public object GetParameter(string name)
        {
            return null;
        }

        public void SetUndoPoint(McUndoPoint UndoService)
        {
            this.UndoService = UndoService;
        }

        /// <summary>
        /// Ids of the rooms being edited, filled by SetObjects; RoomForm_Shown turns the entries
        /// that cast to McRoom into rooms.
        /// </summary>
        private List<McObjectId> m_objects = new List<McObjectId>();
        /// <summary>
        /// Geometry behind the flooring section preview: either objects picked from the drawing by
        /// toolStripButton3 (SectionWasModify true) or the contents of the base-drawing block named
        /// by KeyPictures.
        /// </summary>
        List<McObjectId> lstFloorPreviewObs = new List<McObjectId>();
        /// <summary>
        /// Parallel to checkedListBox1.Items by index and holding the check state of each marker
        /// that UpdateMarkers reads.
        /// </summary>
        BindingList<MarkerListItem> bindingMarkersToCheckedListBox = new BindingList<MarkerListItem>();

        /// <summary>
        /// Builds the controls, then in a try block loads the static caches on first use, sets
        /// toolbar icons, attaches the size profile and combo handlers and reads the custom marker
        /// elements. The finally block runs even when the catch returns, so the garniture and
        /// flooring pages, contributed pages and change callbacks exist whatever failed before.
        /// Pages must exist before McInitializeComponent and be filled in the order garniture,
        /// flooring, contributed pages, because Help_Click, Options_Click and
        /// tabControl1_SelectedIndexChanged map tab i to Pages[i - 1].
        /// </summary>
        public RoomForm()
        {
            Pages = new List<Control>();
            McInitializeComponent();
            /*
             * Подправка компоновки tableLayoutPanel: Для кнопок отделки добавлены отступы относительно границ блока toolStrip.
            */
            this.tableLayoutPanel2.Resize += new EventHandler(
                (s, e) =>
                {
                    // Lays out the flooring tab by hand whenever its table resizes. Margins are 3
                    // pixels scaled by DPI relative to 96: at 144 DPI the factor is 1.5 and both
                    // left and top become ceil(4.5) = 5. h is the measured caption height, so
                    // content starts below the group box title.
                    var g = this.groupBox1.CreateGraphics();
                    float scaleFactorX = g.DpiX/96.0f;
                    float scaleFactorY = g.DpiY/96.0f;
                    var h = (int)Math.Ceiling(g.MeasureString(this.groupBox1.Text, this.groupBox1.Font).Height);
                    g.Dispose();
                    
                    int left = (int)Math.Ceiling(3 * scaleFactorX);
                    int top = (int)Math.Ceiling(3 * scaleFactorY);

                    // Caption, margin, combo, margin, toolbar and two more margins, so the combo
                    // and the toolbar under it both fit inside the group box.
                    this.groupBox1.Height = h + top + this._floorTypeComboBox.Height + top + this.toolStrip4.Height + 2 * top;

                    this._floorTypeComboBox.Location = new Point(2 * left, h + top);
                    this._floorTypeComboBox.Width = this.groupBox1.Width - 4*left;

                    // The add and delete toolbar is right-aligned inside groupBox1 at 2 * left
                    // from its edge.
                    this.toolStrip4.Location = new Point(this.groupBox1.Width - 2*left - this.toolStrip4.Width, this._floorTypeComboBox.Location.Y + this.toolStrip4.Height + top);

                    this.panel3.Location = new Point(2 * left, h + top);
                    // The preview panel fills groupBox2 apart from the caption and the bottom
                    // toolbar, which is right-aligned along the bottom edge.
                    this.panel3.Size = new Size(this.groupBox2.Width - 4*left, this.groupBox2.Height - (h + this.toolStrip2.Height + 3*top));
                    this.toolStrip2.Location = new Point(this.groupBox2.Width - this.toolStrip2.Width - 2*left, this.groupBox2.Height - this.toolStrip2.Height - top);
                });

            try
            {
                if (wasInit == false)
                    InitStaticSources();

                // Image indices below refer to the host's shared image list returned by
                // McContext.GetImageList.
                var icons1 = McContext.GetImageList(true);

                this.toolStrip1.ImageList = icons1;
                this.toolStrip1.Renderer = new ToolStripSystemRendererWithoutLine();
                this.Help.ImageIndex = 0;
                this.Options.ImageIndex = 72;
                this.Hatch.ImageIndex = 506;
                this.OverrideArea.ImageIndex = 367;

                this.toolStrip2.ImageList = icons1;
                this.toolStrip2.Renderer = new ToolStripSystemRendererWithoutLine();
                this.toolStripButton3.ImageIndex = 162;
                this.toolStripButton4.ImageIndex = 433;
                this.toolStripButton7.ImageIndex = 237;

                this.toolStrip4.ImageList = icons1;
                this.toolStrip4.Renderer = new ToolStripSystemRendererWithoutLine();
                this.toolStripButton1.ImageIndex = 3;
                this.toolStripButton2.ImageIndex = 165;

                this.Icon = McContext.MainIcon;

                // объедение чтения и сохранения размера формы с другими блоками
                string path = McContext.GetDataPath(McContext.DataPathType.MGD_Sys_Profile);
                // The profile path plus the Room suffix gives this form its own stored entry.
                this.mod = new RealModify(path + "\\Room", this);

                // для того, чтобы список раскрывался корректно, в зависимости от текста в комбобоксе
                this._floorTypeComboBox.DropDown += new EventHandler(
                    (s, arg) =>
                    {
                        // Widens the drop-down to fit the longest item: each item is measured
                        // through a Label's PreferredWidth and 6 pixels are added.
                        int maxWidth = 0;
                        var lb = new Label();
                        foreach (string item in this._floorTypeComboBox.Items)
                        {
                            lb.Text = item;
                            maxWidth = Math.Max(lb.PreferredWidth, maxWidth);
                        }
                        this._floorTypeComboBox.DropDownWidth = maxWidth + 6;
                    });

                // для того, чтобы при нажатии Enter текст не пропадал из комбобокса
                this._floorTypeComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(
                    (ss, ee) =>
                    {
                        // Sending Tab moves focus out of the combo, which raises Validating and so
                        // runs comboBox1_TextChanged_1.
                        if (ee.KeyCode == System.Windows.Forms.Keys.Enter)
                            System.Windows.Forms.SendKeys.SendWait("{TAB}");
                    });

                this.elemsFromBase = CreateCustomMarkerElementList();
    }
            catch
            {
                // The constructor returns from here on any failure, but the finally block below
                // still runs.
                return;
            }
            finally
            {
                // The Hatch button's click handler is attached here; the component setup leaves it
                // without one.
                Hatch.Click += new EventHandler(this.hatchButtonClick);

                this._floorTypeComboBox.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
                // Validating, not TextChanged, runs comboBox1_TextChanged_1, so typed text reaches
                // the rooms only when focus leaves the combo.
                this._floorTypeComboBox.Validating += new CancelEventHandler(this.comboBox1_TextChanged_1);

                this._garnitureControl = new GarnitureCtrl();
                this.tabPage2.Controls.Add(this._garnitureControl);
                {
                    this._garnitureControl.Dock = DockStyle.Fill;
                    this._garnitureControl.Name = "garniture";
                    // Pages[0] is the garniture control on tabPage2.
                    Pages.Add(this._garnitureControl);
                }

                this._flooringControl = new FlooringControl();
                this._flooringControl.Dock = DockStyle.Fill;
                this._flooringTabSplitContainer.Panel2.Controls.Add(this._flooringControl);
                // Pages[1] is the flooring control in the right panel of tabPage3.
                Pages.Add(this._flooringControl);

                // The flooring tab is removed unless the host language is Russian, while its
                // control stays in Pages.
                if (McContext.LanguageID != LanguageID.Rus)
                    this.tabControl1.TabPages.Remove(this.tabPage3);

                try
                {
                    // Other code may contribute controls here. An IMgdDialog supplies its own
                    // TabPage through GetParameter("tab") and receives event 9 once added; one
                    // without a tab is skipped. Any other control is docked into a new tab whose
                    // title and name carry i + 2, where i is its index in controlList.
                    var args = new OnShowFormEventArgs();
                    McRoom.Fire_OnShowForm(this, args);
                    var ctrls = args.controlList;
                    var cot = ctrls.Count;
                    for (int i = 0; i < cot; i++)
                    {
                        var ctrl = ctrls[i] as Control;
                        if (ctrl != null)
                        {
                            if (ctrl is IMgdDialog)
                            {
                                var mgd = (IMgdDialog)ctrl;
                                var tp = mgd.GetParameter("tab") as TabPage;
                                if (tp != null)
                                {
                                    this.tabControl1.TabPages.Add(tp);
                                    Pages.Add(ctrl);

                                    mgd.OnEvent(9, null, this);
                                }
                            }
                            else
                            {
                                Pages.Add(ctrl);
                                this.tabControl1.TabPages.Add("Отделка " + (i + 2));
                                this.tabControl1.TabPages[this.tabControl1.TabPages.Count - 1].Controls.Add(ctrl);
                                ctrl.Dock = DockStyle.Fill;
                                ctrl.Name = "control" + (i + 2);
                            }
                        }
                    }
                }
                catch
                {
                }

                // Every IMgdDialog page gets OnChangedGarnitureControl as its "changed" callback,
                // so its edits enable Apply.
                foreach (Control page in Pages)
                {
                    if (page is IMgdDialog)
                        (page as IMgdDialog).SetParameter("changed", (Action)OnChangedGarnitureControl);
                }
            }
        }

        /// <summary>
        /// Fills the dialog from m_objects once it is visible: property grid, flooring type,
        /// section picture, title and marker list. A flooring type or section name is shown only if
        /// every room has the same value; for rooms with "tile" and "wood" the type becomes null
        /// and the flooring add and delete buttons are disabled. Ids that do not cast to McRoom are
        /// left out of rooms and of the grid.
        /// </summary>
        private void RoomForm_Shown(object sender, EventArgs e)
        {
            if (m_objects.Count == 0)
                return;

            // Area override works on a single room; OverrideArea_Click also returns when more than
            // one room is loaded.
            if (m_objects.Count > 1)
            {
                // Можно точно установить площадь для одного помещения
                this.OverrideArea.Enabled = false;
            }

            // The combo is filled from DefaultXMLs once per form; FloorTypeComboBoxFilled prevents
            // duplicate items if Shown runs again.
            if (DefaultXMLs != null && DefaultXMLs.Count > 0 && FloorTypeComboBoxFilled == false)
            {
                foreach (var key in DefaultXMLs.Keys)
                    this._floorTypeComboBox.Items.Add(key);
                FloorTypeComboBoxFilled = true;
            }

            string flootType = null;
            // Only these property names appear in the grid, because UseOnlyTargetProperties is
            // set.
            var properties = new List<string>
            {
                "number", "description", "category", "group", "Floor", "appartment_type",
                "draw_boundary", "label_flooring", "height", "mc_area", "mc_perimeter", "capacity"
            };

            var targetObjects = new List<object>();
            rooms = new List<McRoom>(m_objects.Count);
            for (int idx = 0; idx < m_objects.Count; idx++)
            {
                var room = m_objects[idx].GetObject().Cast<McRoom>();
                if (room == null)
                    continue;

                rooms.Add(room);

                var rdbE = room.DbEntity;
                targetObjects.Add(rdbE.ObjectProperties);

                // The first room sets both candidates; a later room that differs clears a
                // candidate, and once null it stays null.
                if (idx == 0)
                {
                    flootType = rdbE.ObjectProperties["mc_flooring_type"] as string;
                    currNameSection = rdbE.ObjectProperties["mc_flooring_emf"] as string;
                }
                else
                {
                    if (flootType != null)
                    {
                        if (flootType != (rdbE.ObjectProperties["mc_flooring_type"] as string))
                            flootType = null;
                    }

                    if (currNameSection != null)
                    {
                        if (currNameSection != (rdbE.ObjectProperties["mc_flooring_emf"] as string))
                            currNameSection = null;
                    }
                }
            }

            this._paramsTabPropertyGrid.TargetPropertiesNames = properties;
            // With several rooms the grid edits all their ObjectProperties at once.
            this._paramsTabPropertyGrid.SelectedObjects = targetObjects.ToArray();   // select into property grid
            
            if (string.IsNullOrEmpty(flootType))
            {
                this.toolStripButton1.Enabled = false;
                this.toolStripButton2.Enabled = false;
            }

            this._floorTypeComboBox.Text = flootType;   // select into combo
            // Called directly so the buttons and the stored type follow the text; with null or
            // empty text it only disables the buttons and returns.
            comboBox1_TextChanged_1(this._floorTypeComboBox, null);

            if (currNameSection != null)
                setToImagesByNameBlokFromBasePcts(currNameSection);

            // The title reads the description of the first id directly, so that id is expected to
            // be a room.
            var roomDescription = (string)m_objects[0].GetObject().Cast<McRoom>().DbEntity.ObjectProperties["description"];
            if (m_objects.Count > 1)
                this.Text = string.Format(RoomDialogResources.NumberOfSelectedRooms_Format, m_objects.Count);
            else
                this.Text = roomDescription;

            // markersCollection maps each room to its marker objects and uids, skipping deleted
            // objects.
            this.markersCollection = loadMarkersFromObjects(rooms);
            InitializeMarkerListBox();

            // Runs the layout handler once so the marker list and preview are sized before the
            // user resizes anything.
            this.splitContainer1_Panel2_SizeChanged_1(this, null);

            _paramsTabPropertyGrid.Focus();
            // Focus goes to the number row; if its editor is a RichTextBox, its text is selected
            // so typing replaces it.
            _paramsTabPropertyGrid.SetSelectedRow("number");

            if (_paramsTabPropertyGrid.GetSelectedRow() != null && _paramsTabPropertyGrid.GetSelectedRow().Control is RichTextBox)
                ((RichTextBox)_paramsTabPropertyGrid.GetSelectedRow().Control).SelectAll();
        }

        /// <summary>
        /// Writes pending changes without closing: new section geometry into the base drawing,
        /// marker changes, then event 7 to each IMgdDialog page. UndoService.Start and
        /// UpdateModifiedObjects follow, and each room entity is updated. Apply is then disabled
        /// until another change re-enables it, and ApplyButtonWasPushed lets Cancel undo a freshly
        /// created room. An exception is caught and leaves the dialog open with Apply still
        /// enabled.
        /// </summary>
        void OnApplyButtonClickEvent(object sender, EventArgs e)
        {
            try
            {
                SetChangedInBaseDoc();

                // redraw the markers at room if they check boxes are changed
                this.UpdateMarkers();

                foreach (Control ctrl in Pages)
                {
                    if (ctrl is IMgdDialog)
                        (ctrl as IMgdDialog).OnEvent(7, null, null);
                }

                if (UndoService != null)
                {
                    UndoService.Start();
                    UndoService.UpdateModifiedObjects();
                }

                foreach (var oid in m_objects)
                {
                    var room = oid.GetObject().Cast<McRoom>();
                    if (room != null)
                        room.DbEntity.Update();
                }
                this.button2.Enabled = false;
                ApplyButtonWasPushed = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// For a room being created after Apply was pressed, Cancel undoes through UndoService yet
        /// reports OK; otherwise it reports Cancel. Setting DialogResultEx closes the modeless form
        /// at once, so pages receive event 13 from OnClosingEvent before event 8 here.
        /// </summary>
        void OnCancelButtonClickEvent(object sender, EventArgs e)
        {
            try
            {
                if (IsRoomCreationCase && ApplyButtonWasPushed)
                {
                    if (UndoService != null)
                        UndoService.Undo();
                    DialogResultEx = DialogResult.OK;
                }
                else
                {
                    DialogResultEx = DialogResult.Cancel;
                }

                foreach (Control ctrl in Pages)
                {
                    if (ctrl is IMgdDialog)
                        (ctrl as IMgdDialog).OnEvent(8, null, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Performs the same writes as Apply but without undo bookkeeping or entity updates. The
        /// finally block sets OK even if a step throws, so the form always closes with OK.
        /// </summary>
        void OnOkButtonClickEvent(object sender, EventArgs e)
        {
            try
            {
                SetChangedInBaseDoc();
                #region draw markers at room

                // redraw the markers at room if they check boxes are changed
                this.UpdateMarkers();

                #endregion

                foreach (Control ctrl in Pages)
                {
                    if (ctrl is IMgdDialog)
                        (ctrl as IMgdDialog).OnEvent(7, null, null);
                }
            }
            finally
            {
                DialogResultEx = DialogResult.OK;
            }
        }

        /// <summary>
        /// Tab 0 opens the host help topic "MCS_HELP_ROOM"; any other tab forwards event 5 to
        /// Pages[SelectedIndex - 1]. Errors, such as a tab with no matching page, are caught and
        /// ignored.
        /// </summary>
        void Help_Click(object sender, EventArgs e)
        {
            try
            {
                if (tabControl1.SelectedIndex == 0)
                    McContext.CallHelp("MCS_HELP_ROOM", this.Handle);
                else
                {
                    if (Pages[tabControl1.SelectedIndex - 1] is IMgdDialog)
                        (Pages[tabControl1.SelectedIndex - 1] as IMgdDialog).OnEvent(5, null, this);
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Tab 0 opens the host options under id "18048"; any other tab forwards event 11 to its
        /// page.
        /// </summary>
        void Options_Click(object sender, EventArgs e)
        {
            try
            {
                if (tabControl1.SelectedIndex == 0)
                {
                    McParamManager.CallOptions("18048", this);
                }
                else
                {
                    if (Pages[tabControl1.SelectedIndex - 1] is IMgdDialog)
                        (Pages[tabControl1.SelectedIndex - 1] as IMgdDialog).OnEvent(11, null, this);
                }
            }
            catch
            {
            }
        }

        UITypeEditor GetEditor(McProperty prop)
        {
            return null;
        }

        /// <summary>
        /// Any grid edit enables Apply and forwards the changed item to every IMgdDialog page with
        /// event 12.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged_1(object sender, PropertiesValueChangedEventArgs e)
        {
            this.button2.Enabled = true;

            foreach (Control ctrl in Pages)
            {
                if (ctrl is IMgdDialog)
                    (ctrl as IMgdDialog).OnEvent(12, e.ChangedItem, this);
            }
        }

        /// <summary>
        /// Pages receive event 13, then the base drawing is saved only when SetChangedInBaseDoc
        /// copied geometry into it, and closed in either case.
        /// </summary>
        void OnClosingEvent(object sender, FormClosingEventArgs e)
        {
            try
            {
                foreach (Control ctrl in Pages)
                {
                    if (ctrl is IMgdDialog)
                        (ctrl as IMgdDialog).OnEvent(13, null, this);
                }
                if (this.BaseDocument != null)
                {
                    if (DocumentWasModified)
                        this.BaseDocument.Save();
                    this.BaseDocument.Close();
                    this.BaseDocument = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ends a pending point request and makes a close through the window frame count as Cancel,
        /// which also ends the loop in ShowDialogEx.
        /// </summary>
        void OnClosedEvent(object sender, FormClosedEventArgs e)
        {
            if (DummyInputJig != null)
                DummyInputJig.Terminate();
            if (DialogResultEx == System.Windows.Forms.DialogResult.None)
                DialogResultEx = System.Windows.Forms.DialogResult.Cancel;
        }

        private void RoomForm_Load(object sender, EventArgs e)
        {
            EnableWindow(McContext.MainWindow().Handle, true);
        }

        #region контрол гарнитуры и отделки
        /// <summary>
        /// Change notifications from pages and the flooring tab end here; a changed state is shown
        /// by enabling Apply.
        /// </summary>
        private void OnChangedGarnitureControl()
        {
            this.button2.Enabled = true;
        }
        #endregion
        #region вкладка "помещение. отделка"
        /// <summary>
        /// Reacts only to a user's choice: selection changes made while the combo lacks focus are
        /// ignored. The flooring control is refilled from the stored XML for the chosen name, the
        /// section preview switches to the picture cached under that name, and Apply is enabled.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._floorTypeComboBox.Focused == false)
                    return;

                if (_flooringControl != null)
                {
                    _flooringControl.Clear();
                    if (DefaultXMLs != null)
                        _flooringControl.AddFlorings(DefaultXMLs[this._floorTypeComboBox.Text]);
                }

                currNameSection = this._floorTypeComboBox.Text;
                setToImagesByNameBlokFromBasePcts(currNameSection);

                OnChangedGarnitureControl();

                if (!string.IsNullOrEmpty(this._floorTypeComboBox.Text))
                {
                    this.toolStripButton1.Enabled = true;
                    this.toolStripButton2.Enabled = true;
                }
                else
                {
                    this.toolStripButton1.Enabled = false;
                    this.toolStripButton2.Enabled = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on Validating and from RoomForm_Shown. Non-empty text is written as
        /// mc_flooring_type into every selected object and Apply is enabled; empty text only
        /// disables the flooring add and delete buttons.
        /// </summary>
        private void comboBox1_TextChanged_1(object sender, EventArgs e)
        {
            // enabled or disabled buttons add and update name in combobox
            if (string.IsNullOrEmpty(this._floorTypeComboBox.Text))
            {
                this.toolStripButton1.Enabled = false;
                this.toolStripButton2.Enabled = false;
                return;
            }
            else
            {
                this.toolStripButton1.Enabled = true;
                this.toolStripButton2.Enabled = true;
            }

            foreach (var ob in m_objects)
            {
                ob.GetObject().Cast<McPropertySource>().ObjectProperties["mc_flooring_type"] = this._floorTypeComboBox.Text;
            }

            this.toolStripButton1.Enabled = true;
            this.toolStripButton2.Enabled = true;

            this.OnChangedGarnitureControl();
        }

        /// <summary>
        /// Deletes the named flooring type from the XML file, DefaultXMLs and the combo, but only
        /// for a node whose isDef attribute is "false"; other nodes keep their name. The file is
        /// saved and the first combo item selected even when nothing was removed.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(this._floorTypeComboBox.Text))
                    return;

                if (DefaultXMLs == null || DefaultXMLs.Count == 0)
                    return;

                // delete name
                if (DefaultXMLs.ContainsKey(this._floorTypeComboBox.Text))
                {
                    XmlDocument doc2 = new XmlDocument();
                    doc2.Load(Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.MGD_Xml_DefaultFloorings));

                    var nodes = doc2.SelectNodes("root/basic/default_flooring/flooring");
                    var node = doc2.SelectSingleNode("root/basic/default_flooring");
                    if (nodes != null && node != null)
                    {
                        foreach (XmlElement doc in nodes)
                        {
                            if (doc.GetAttribute("name") == this._floorTypeComboBox.Text && doc.GetAttribute("isDef") == "false")
                            {
                                node.RemoveChild(doc);
                                DefaultXMLs.Remove(_floorTypeComboBox.Text);
                                this._floorTypeComboBox.Items.Remove(_floorTypeComboBox.Text);
                                break;
                            }
                        }
                    }
                    doc2.Save(Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.MGD_Xml_DefaultFloorings));
                    this._floorTypeComboBox.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves the current flooring under the combo text: an existing entry is removed from the
        /// XML and DefaultXMLs and rebuilt, while a new name is added to the combo. If preview
        /// geometry is available it is copied into the base drawing as a block named after the
        /// type, the picture cache is rebuilt and the drawing saved. Finally
        /// FlooringControl.getCurrentXml builds the node, which is appended to the file and stored
        /// in DefaultXMLs.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // save name
            try
            {
                if (string.IsNullOrEmpty(this._floorTypeComboBox.Text))
                    return;

                if (DefaultXMLs == null)
                    DefaultXMLs = new Dictionary<string, string>();

                #region update floorings.xml file. generate node with flooring and update _flootTypeComboBox

                var doc2 = new XmlDocument();
                doc2.Load(Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.MGD_Xml_DefaultFloorings));

                var node = doc2.SelectSingleNode("root/basic/default_flooring");
                // update
                if (DefaultXMLs.ContainsKey(this._floorTypeComboBox.Text) && node != null)
                {
                    var nodes = node.SelectNodes("flooring");
                    if (nodes != null)
                    {
                        foreach (XmlElement doc in nodes)
                        {
                            if (doc.GetAttribute("name") == this._floorTypeComboBox.Text)
                            {
                                node.RemoveChild(doc);
                                DefaultXMLs.Remove(_floorTypeComboBox.Text);
                                break;
                            }
                        }
                    }

                    currNameSection = this._floorTypeComboBox.Text;
                }
                else
                {
                    _floorTypeComboBox.Items.Add(this._floorTypeComboBox.Text);
                }

                #endregion

                #region save graphic marker preview

                if (this.BaseDocument == null)
                {
                    this.BaseDocument = McDocumentsManager.OpenDocument(McContext.GetDataPath(McContext.DataPathType.MGD_Dwg_RoomsFloorFinishConstructions), true, true);
                }

                if (BaseDocument != null)
                {
                    // берем объекты только при отправки на базу, иначе объекты берем из поля lstFloorPreviewObs
                    if (SectionWasModify == false && KeyPictures != null)
                    {
                        // When the preview is not a fresh drawing selection, its geometry is
                        // reread from the block named by KeyPictures, because
                        // setToImagesByNameBlokFromBasePcts empties lstFloorPreviewObs.
                        lstFloorPreviewObs = getGeomElemsFromBlock(KeyPictures);
                    }

                    if (lstFloorPreviewObs != null && lstFloorPreviewObs.Count > 0)
                    {
                        // A fresh selection lives in the active sheet and is copied from there;
                        // block contents are copied within the base drawing under the new name.
                        if (this.SectionWasModify)
                        {
                            McDocumentsManager.GetActiveSheet().CopyObjects(lstFloorPreviewObs, this.BaseDocument, this._floorTypeComboBox.Text);
                        }
                        else
                        {
                            this.BaseDocument.CopyObjects(lstFloorPreviewObs, this.BaseDocument, this._floorTypeComboBox.Text);
                        }

                        // Old metafiles are disposed before the cache is rebuilt from the updated
                        // drawing.
                        ClearPictures(PicturesFromBaseDocument);
                        PicturesFromBaseDocument = getPicturesSectionFloorsFromDoc(this.BaseDocument);
                        this.BaseDocument.Save();

                        KeyPictures = this._floorTypeComboBox.Text;
                        SectionWasModify = false;
                    }
                }

                #endregion

                // doc2 is passed so the returned node belongs to that document and can be appended
                // to it.
                var flootE = _flooringControl.getCurrentXml(this._floorTypeComboBox.Text, doc2);

                DefaultXMLs.Add(this._floorTypeComboBox.Text, string.Format("<root>{0}</root>", flootE.InnerXml));
                if (node != null)
                    node.AppendChild(flootE.SelectSingleNode("flooring"));

                doc2.Save(Pelvira.AplicationServices.McContext.GetDataPath(Pelvira.AplicationServices.McContext.DataPathType.MGD_Xml_DefaultFloorings));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Hides the form and lets the user pick objects; an empty pick just shows the form again.
        /// The picked objects become the preview and SectionWasModify is set; they reach the base
        /// drawing only through SetChangedInBaseDoc on Apply or OK, or through saving a flooring
        /// type.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            try
            {
                Helpers.HideForm(this);
                var res = McObjectManager.SelectObjects(RoomDialogResources.SelectFloorCrossSection_Prompt);

                if (res == null || res.Length == 0)
                {
                    Helpers.ShowForm(this, true);
                    return;
                }

                currNameSection = this._floorTypeComboBox.Text;
                SectionWasModify = true;

                var emfSettings = new McEmfParams();   // keep here because it is hide if it's keep as static field
                emfSettings.BgrColor = Color.White;
                emfSettings.SquareEmf = true;
                emfSettings.UseColor = true;
                emfSettings.UseWidth = true;

                lstFloorPreviewObs = new List<McObjectId>(res.Length);
                foreach (var oid in res)
                    lstFloorPreviewObs.Add(oid);

                this.pictureBox2.Image = McNativeGate.CreateEmf(lstFloorPreviewObs, emfSettings);
                this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;

                this.OnChangedGarnitureControl();
                Helpers.ShowForm(this, true);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the base drawing if needed and shows its block chooser; the chosen name becomes
        /// currNameSection, its cached picture is shown and Apply is enabled.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.BaseDocument == null)
                {
                    this.BaseDocument = McDocumentsManager.OpenDocument(McContext.GetDataPath(McContext.DataPathType.MGD_Dwg_RoomsFloorFinishConstructions), true, true);
                }
                
                if (this.BaseDocument != null)
                {
                    string name = string.Empty;

                    McObjectId blockId;
                    if (BaseDocument.ShowSelectBlockForm(ref name, out blockId, Handle))
                    {
                        setToImagesByNameBlokFromBasePcts(name);
                        currNameSection = name;
                        this.OnChangedGarnitureControl();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Inserts copies of the preview geometry into the current drawing at a picked point. With
        /// no preview list it rereads the block named KeyPictures, unless the preview came from a
        /// drawing selection. Objects are cloned, so their sources are left unchanged.
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (lstFloorPreviewObs == null || lstFloorPreviewObs.Count == 0)
            {
                if (SectionWasModify)
                    return;

                if (this.BaseDocument == null)
                {
                    this.BaseDocument = McDocumentsManager.OpenDocument(McContext.GetDataPath(McContext.DataPathType.MGD_Dwg_RoomsFloorFinishConstructions), true, true);
                }
                lstFloorPreviewObs = getGeomElemsFromBlock(KeyPictures);
                if (lstFloorPreviewObs == null || lstFloorPreviewObs.Count == 0)
                    return;
            }

            Helpers.HideForm(this);

            var objectsToCreate = new List<McDbObject>(lstFloorPreviewObs.Count);
            
            foreach (var oid in lstFloorPreviewObs)
            {
                var dobj = McObjectManager.GetObject(oid).Cast<McDbObject>();
                if (dobj != null)
                {
                    dobj = (McDbObject)dobj.Clone();
                    objectsToCreate.Add(dobj);
                }
            }

            if (objectsToCreate.Count == 0)
            {
                Helpers.ShowForm(this, true);
                return;
            }

            var ipos = new InputJig();
            var pRes = ipos.GetPoint(RoomDialogResources.SpecifyInsertionPoint_Prompt);
            if (pRes.Result != InputResult.ResultCode.Cancel)
            {
                // An object without a DbEntity leaves a null slot in the bounds array.
                var boundBlockList = new BoundBlock[objectsToCreate.Count];
                for (int idx = 0; idx < objectsToCreate.Count; idx++)
                {
                    if (objectsToCreate[idx].Entity.DbEntity != null)
                        boundBlockList[idx] = objectsToCreate[idx].Entity.DbEntity.BoundingBox;
                }

                // The copies move by the vector from the merged bounds centre to the picked point:
                // centre (10,10,0) and point (50,20,0) give a shift of (40,10,0). Without bounds
                // the shift is zero.
                var bounds = BoundBlock.Merge(boundBlockList, false);
                var differencePoint = new Vector3d(0, 0, 0);
                if (bounds != null)
                    differencePoint = pRes.RawPoint - bounds.Center;

                foreach (var obj in objectsToCreate)
                {
                    obj.Entity.DbEntity.Transform(Matrix3d.Displacement(differencePoint));
                    obj.AddToCurrentDocument();
                    obj.Update();
                }
            }

            Helpers.ShowForm(this, true);
        }

        /// <summary>
        /// Runs first in Apply and OK. If a section was picked from the drawing, its geometry is
        /// copied into the base drawing as a block under a free name, the picture cache is rebuilt,
        /// and DocumentWasModified makes OnClosingEvent save the drawing. Whenever currNameSection
        /// is non-empty, that name is written as mc_flooring_emf into each object's properties.
        /// </summary>
        private void SetChangedInBaseDoc()
        {
            try
            {
                if (!string.IsNullOrEmpty(currNameSection))
                {
                    if (SectionWasModify && lstFloorPreviewObs != null && lstFloorPreviewObs.Count != 0)
                    {
                        if (this.BaseDocument == null)
                        {
                            this.BaseDocument = McDocumentsManager.OpenDocument(McContext.GetDataPath(McContext.DataPathType.MGD_Dwg_RoomsFloorFinishConstructions), true, true);
                        }

                        if (BaseDocument != null)
                        {
                            // A taken name gets the first free numeric suffix: if "Tile" and
                            // "Tile_0" exist, the block becomes "Tile_1".
                            if (BaseDocument.GetBlock(currNameSection) != McObjectId.Null)
                            {
                                int st = 0;
                                while (true)
                                {
                                    if (BaseDocument.GetBlock(currNameSection + "_" + st) == McObjectId.Null)
                                    {
                                        currNameSection = currNameSection + "_" + st;   // add + "_st" to name
                                        break;
                                    }
                                    st++;
                                }
                            }
                            McDocumentsManager.GetActiveSheet().CopyObjects(lstFloorPreviewObs, this.BaseDocument, currNameSection);

                            ClearPictures(PicturesFromBaseDocument);
                            PicturesFromBaseDocument = getPicturesSectionFloorsFromDoc(this.BaseDocument);

                            // KeyPictures now points at the new block, and clearing
                            // SectionWasModify makes later steps treat the preview as block
                            // content.
                            KeyPictures = currNameSection;
                            this.SectionWasModify = false;
                            this.DocumentWasModified = true;
                        }
                    }

                    for (int idx = 0; idx < m_objects.Count; idx++)
                        (m_objects[idx].GetObject().Cast<McPropertySource>().GetProperties(McProperties.PropertyType.ObjectProperty))["mc_flooring_emf"] = currNameSection;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Renders the preview straight from a base-drawing block instead of the cache and loads
        /// the block's objects into lstFloorPreviewObs. An empty block clears the picture; a
        /// missing block disposes and clears it. Nothing happens while the base drawing is closed.
        /// </summary>
        void setToImagesByNameBlok(string name)
        {
            try
            {
                if (BaseDocument != null)
                {
                    var docId = BaseDocument.GetBlock(name);
                    if (docId != McObjectId.Null)
                    {
                        var fl = new ObjectFilter(false);
                        fl.AddDocId(docId);
                        fl.AllObjects = true;
                        lstFloorPreviewObs = fl.GetObjects();

                        if (lstFloorPreviewObs.Count == 0)
                        {
                            pictureBox2.Image = null;
                            return;
                        }

                        var emfSettings = new McEmfParams();
                        emfSettings.BgrColor = Color.White;
                        emfSettings.SquareEmf = true;
                        emfSettings.UseColor = true;
                        emfSettings.UseWidth = true;

                        this.pictureBox2.Image = McNativeGate.CreateEmf(lstFloorPreviewObs, emfSettings);
                        this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
                    }
                    else
                    {
                        if (pictureBox2.Image != null)
                            pictureBox2.Image.Dispose();
                        pictureBox2.Image = null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the cached metafile for name and records the name in KeyPictures, or clears
        /// KeyPictures when nothing is cached under it. The picture box gets a clone, so disposing
        /// its image later leaves the cached metafile intact. Emptying lstFloorPreviewObs and
        /// SectionWasModify marks the preview as block content, reread by name when needed.
        /// </summary>
        void setToImagesByNameBlokFromBasePcts(string name)
        {
            if (pictureBox2.Image != null)
            {
                pictureBox2.Image.Dispose();
                pictureBox2.Image = null;
            }

            if (PicturesFromBaseDocument != null && PicturesFromBaseDocument.ContainsKey(name))
            {
                KeyPictures = name;
                pictureBox2.Image = (PicturesFromBaseDocument[name]).Clone() as System.Drawing.Image;
                pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            }
            else
            {
                this.KeyPictures = null;
            }
            this.SectionWasModify = false;
            
            if (lstFloorPreviewObs != null)
                lstFloorPreviewObs.Clear();

        }

        /// <summary>
        /// Returns null while the base drawing is closed or has no block of that name; otherwise
        /// the block's objects, possibly an empty list.
        /// </summary>
        List<McObjectId> getGeomElemsFromBlock(string nameBlock)
        {
            List<McObjectId> copyObjects = null;
            if (this.BaseDocument != null)
            {
                var docId = this.BaseDocument.GetBlock(nameBlock);
                if (docId != McObjectId.Null)
                {   // get obs
                    var fl = new ObjectFilter(false);
                    fl.AddDocId(docId);
                    fl.AllObjects = true;
                    copyObjects = fl.GetObjects();
                }
            }
            return copyObjects;
        }

        /// <summary>
        /// Renders one metafile per block that holds objects, keyed by block name with the first
        /// occurrence kept; empty blocks are left out. Any error returns null, so callers must
        /// accept null. The dictionary owns the metafiles until ClearPictures disposes them.
        /// </summary>
        public static Dictionary<string, Metafile> getPicturesSectionFloorsFromDoc(McDocument doc)
        {
            try
            {
                var blocks = doc.GetBlocks();
                var imagesDict = new Dictionary<string, Metafile>(blocks.Count);

                foreach (var docId in blocks)
                {
                    var blDoc = McDocumentsManager.GetDocument(docId);
                    if (blDoc != null)
                    {
                        string name = blDoc.Name;
                        if (imagesDict.ContainsKey(name) == false)
                        {
                            var fl = new ObjectFilter(false);
                            fl.AddDocId(docId);
                            fl.AllObjects = true;
                            var geoms = fl.GetObjects();
                            if (geoms != null && geoms.Count > 0)
                            {
                                var emfSettings = new McEmfParams();   // keep here because it is hide if it's keep as static field
                                emfSettings.BgrColor = Color.White;
                                emfSettings.SquareEmf = true;
                                emfSettings.UseColor = true;
                                emfSettings.UseWidth = true;

                                imagesDict.Add(name, McNativeGate.CreateEmf(geoms, emfSettings));
                            }
                        }
                    }
                }
                return imagesDict;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Disposes every metafile and empties the dictionary; a null dictionary is ignored.
        /// </summary>
        public static void ClearPictures(Dictionary<string, Metafile> clPcts)
        {
            if (clPcts != null)
            {
                foreach (Metafile value in clPcts.Values)
                {
                    if (value != null)
                        value.Dispose();
                }
                clPcts.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Message 0x0053 is answered by Help_Click with result 1 and not passed on. On WM_CLOSE
        /// focus returns to the owner first; OwnerEx is then cleared, so this happens only once.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_CLOSE = 0x0010;

            if (m.Msg == 0x0053)
            {
                Help_Click(null, null);
                m.Result = new IntPtr(1);
                return;
            }

            if (m.Msg == WM_CLOSE && OwnerEx != null)
            {
                SetFocus(OwnerEx.Handle);
                OwnerEx = null;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// user32 SetFocus, used by WndProc to give focus back to the owner window.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Splits the parameters tab's right panel between the marker list and its preview: each
        /// gets half the width left after a 10-pixel margin and a 6-pixel gap. For a 300-pixel
        /// panel each is (300 - 10 - 6) / 2 = 142 wide and the preview starts at x = 5 + 142 + 6 =
        /// 153, both 25 pixels from the top under the labels.
        /// </summary>
        private void splitContainer1_Panel2_SizeChanged_1(object sender, EventArgs e)
        {
            const int space = 6;
            var width = (this._paramsTabSplitContainer.Panel2.Width - 10 - space)/2;
            this.checkedListBox1.Width = width;
            this._paramsTabMarkPreviewPanel.Width = width;
            this._paramsTabMarkPreviewPanel.Height = this.checkedListBox1.Height = this._paramsTabSplitContainer.Panel2.Height - 25 - space;
            this._paramsTabMarkPreviewPanel.Location = new Point(5 + width + space, 25);
            this.label2.Location = new Point(this._paramsTabMarkPreviewPanel.Location.X, this.label2.Location.Y);
        }

        /// <summary>
        /// Edits one hatch for all selected rooms. The editor starts from the first room's hatch
        /// and display flag only if every room has the same hatch (compared with !=) and flag;
        /// otherwise it starts from a new hidden hatch with spacing 100. On OK a visible hatch is
        /// assigned to each room and its border shown, while an invisible one removes the hatch
        /// from each room.
        /// </summary>
        void hatchButtonClick(object e, EventArgs arg)
        {
            var room = m_objects[0].GetObject().Cast<McRoom>();
            var hatch = room.HatchEntRoom;
            var display = room.DisplayHatch;

            // ищем общую штриховку
            for (int i = 1; i < m_objects.Count; i++)
            {
                var room1 = m_objects[i].GetObject().Cast<McRoom>();
                if (display != room1.DisplayHatch)
                {
                    display = false;
                    break;
                }
            }

            bool commonExist = true;
            for (int i = 1; i < m_objects.Count; i++)
            {
                var hatch2 = m_objects[i].GetObject().Cast<McRoom>().HatchEntRoom;
                if (hatch != hatch2)
                {
                    commonExist = false;
                    break;
                }
            }

            if (commonExist == false || hatch == null)
            {
                hatch = new EntityGeometry(new Hatch() { Spacing = 100 });
                hatch.Visible = false;
                // Установка атрибутов по умолчанию, равных By_Block
                hatch.LineType = -1;
                hatch.Weight = -1;
            }
            else
            {
                hatch.Visible = display;
            }

            // The form is disabled while the hatch editor is open, so it cannot be used meanwhile.
            Enabled = false;
            bool editRes = HatchPropertiesEditor.ShowDialog(hatch, this);
            Enabled = true;

            if (editRes)
            {
                for (int i = 0; i < m_objects.Count; i++)
                {
                    var room1 = m_objects[i].GetObject().Cast<McRoom>();
                    if (hatch.Visible)
                    {
                        room1.HatchEntRoom = hatch;
                        room1.ShowBorder = true;
                    }
                    else
                    {
                        room1.HatchEntRoom = null;
                    }
                }

                this.button2.Enabled = true;
                this._paramsTabPropertyGrid.Refresh();
            }
        }

        #region  draw Markers at Rooms

        /// <summary>
        /// Name of the flooring section block written to rooms as mc_flooring_emf; null when the
        /// selected rooms disagree.
        /// </summary>
        private string currNameSection;
        private Pelvira.WinForms.RealModify mod = null;
        /// <summary>
        /// Rooms resolved from m_objects in RoomForm_Shown; null until then, which
        /// checkedListBox1_ItemCheck tests.
        /// </summary>
        List<McRoom> rooms = null;
        
        ICollection<Pelvira.DataServices.Element> elemsFromBase = null;
        /// <summary>
        /// Per room id, a map from each existing marker object to its uid, built by
        /// loadMarkersFromObjects.
        /// </summary>
        private Dictionary<McObjectId, Dictionary<McObjectId, long>> markersCollection = null;

        /// <summary>
        /// For each room, maps marker object id to uid. Both room lists are walked together and
        /// stop at the shorter one, and links to deleted objects are skipped.
        /// </summary>
        Dictionary<McObjectId, Dictionary<McObjectId, long>> loadMarkersFromObjects(ICollection<McRoom> objs)
        {
            var collection = new Dictionary<McObjectId, Dictionary<McObjectId, long>>(objs.Count);
            foreach (var itm in objs)
            {
                var pairs = new Dictionary<McObjectId, long>(itm.MarkersFromBase.Count);
                IEnumerator<McObjectId> enObj = itm.MarkersFromBase.GetEnumerator();
                IEnumerator<long> enUid = itm.MarkersUIDS.GetEnumerator();
                while (enObj.MoveNext() && enUid.MoveNext())
                {
                    if (enObj.Current.GetObject() != null)  // link to object which was deleted
                        pairs.Add(enObj.Current, enUid.Current);
                }
                collection.Add(itm.ID, pairs);
            }
            return collection;
        }

        /// <summary>
        /// Narrows baseUIDS in place to elements whose ID is a uid in every room of
        /// markersCollection: rooms with {1,2} and {2,3} reduce elements {1,2,3} to {2}. Walking
        /// backwards keeps RemoveAt from skipping items, and the scan stops once nothing is left.
        /// </summary>
        private void getAvailableItemsForOverride(List<Pelvira.DataServices.Element> baseUIDS)
        {
            foreach (KeyValuePair<McObjectId, Dictionary<McObjectId, long>> dictItem in markersCollection)
            {
                for (int i = baseUIDS.Count - 1; i >= 0; i--)
                {
                    if (dictItem.Value.ContainsValue(baseUIDS[i].ID) == false)
                    {
                        baseUIDS.RemoveAt(i);
                    }
                }
                if (baseUIDS.Count == 0)
                    break;
            }
        }

        /// <summary>
        /// ItemCheck fires before the box changes its state, so e.NewValue is copied into the item
        /// at the same index in the binding list, which UpdateMarkers reads. Changes are ignored
        /// until rooms is loaded.
        /// </summary>
        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (rooms != null)
            {
                this.bindingMarkersToCheckedListBox[e.Index].CheckState = e.NewValue;
                this.button2.Enabled = true;
            }
        }

        /// <summary>
        /// Previews the selected marker for the first room. Standard markers come from the room as
        /// a 500 by 350 image. A custom marker is built as a temporary annotation, given the room's
        /// scales, placed at the room centre, rendered to a metafile and then erased; the previous
        /// image is disposed first.
        /// </summary>
        private void checkedListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._paramsTabMarkPreviewPictureBox.Image != null)
            {
                this._paramsTabMarkPreviewPictureBox.Image.Dispose();
                this._paramsTabMarkPreviewPictureBox.Image = null;
            }

            var room = rooms[0];
            MarkerListItem markerItem = (MarkerListItem)checkedListBox1.SelectedItem;

            if (markerItem.MarkerIsStandard)
            {
                this._paramsTabMarkPreviewPictureBox.Image = room.GetMarkerImage(markerItem.StandardMarkerType, 500, 350);
            }
            else
            {
                var marker = ConvertElementToAnnotation(markerItem.Element);
                if (marker == null)
                    return;

                var selectedMarkerDbEnt = marker.Cast<McDbEntity>();
                if (selectedMarkerDbEnt == null)
                    return;

                var roomDbEnt = room.Cast<McDbEntity>();
                if (roomDbEnt == null)
                    return;

                selectedMarkerDbEnt.DScale = roomDbEnt.DScale;
                selectedMarkerDbEnt.Scale = roomDbEnt.Scale;

                var center = room.Loops.First().External.boundBlock().Center;
                BoundBlock curMarkerBlock = marker.TextBounds;

                var curMarkerPoint = new Vector3d(curMarkerBlock.SizeByX, curMarkerBlock.SizeByY, 0d);
                // The second placement point is offset from the centre by the text bounds' width
                // and height.
                marker.Place(center, room.ID, center + curMarkerPoint);

                selectedMarkerDbEnt.Update();
                
                var emfSettings = new McEmfParams();
                emfSettings.BgrColor = Color.White;
                emfSettings.SquareEmf = true;
                emfSettings.UseColor = true;
                emfSettings.UseWidth = true;
                this._paramsTabMarkPreviewPictureBox.Image = McNativeGate.CreateEmf(new List<McObjectId> { marker.ID }, emfSettings);
                this._paramsTabMarkPreviewPictureBox.SizeMode = PictureBoxSizeMode.Zoom;

                selectedMarkerDbEnt.Erase();
            }
        }
        #endregion

        /// <summary>
        /// Works on a single room only, with the form hidden. Pages commit with event 7 before
        /// RebuildContour, and after a successful rebuild the same ids are passed to both controls
        /// again.
        /// </summary>
        private void OverrideArea_Click(object sender, EventArgs e)
        {
            if (rooms.Count > 1) return;    // pass more than one object

            Helpers.HideForm(this);

            this._garnitureControl.OnEvent(7, null, null);
            this._flooringControl.OnEvent(7, null, null);

            if (rooms[0].RebuildContour())
            {
                this._garnitureControl.SetObjects(m_objects);
                this._flooringControl.SetObjects(m_objects);
            }

            Helpers.ShowForm(this, true);
        }

        public bool SetValues(List<ExValue> vls)
        {
            return false;
        }

        public List<ExValue> GetValues()
        {
            return null;
        }

        /// <summary>
        /// Enter never reaches base.ProcessDialogKey; it is reported as handled only while the OK
        /// button or a control inside it has focus.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            const Keys Enter = Keys.KeyCode & Keys.Enter;
            if ((keyData & Keys.KeyCode) == Enter)
            {
                return this.button5.Focused || this.button5.ContainsFocus; // other focus on buttons Cancel, Open parameters.
            }
            return base.ProcessDialogKey(keyData);
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching to tab i above 0 sends event 4 to Pages[i - 1].
            if (this.tabControl1.SelectedIndex > 0)
            {
                var mgd = Pages[this.tabControl1.SelectedIndex - 1] as IMgdDialog;
                if (mgd != null)
                    mgd.OnEvent(4, null, this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // We should free references (owner and table in propertygrid) otherwise element will be Free non correctly (bugfix on McAnnotation)
                this._paramsTabPropertyGrid.SelectedObjects = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout using the standard ComponentResourceManager; the constructor calls
        /// McInitializeComponent instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            ComponentResourceManager resources = new ComponentResourceManager(typeof(global::Pelvira.Architecture.Controls.RoomForm));
            this._flooringTabSplitContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._floorTypeComboBox = new System.Windows.Forms.ComboBox();
            this.toolStrip4 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.Help = new System.Windows.Forms.ToolStripButton();
            this.Options = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.Hatch = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.OverrideArea = new System.Windows.Forms.ToolStripButton();
            this.button5 = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._paramsTabSplitContainer = new System.Windows.Forms.SplitContainer();
            this._paramsTabPropertyGrid = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._paramsTabMarkPreviewPanel = new System.Windows.Forms.Panel();
            this._paramsTabMarkPreviewPictureBox = new System.Windows.Forms.PictureBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._flooringTabSplitContainer)).BeginInit();
            this._flooringTabSplitContainer.Panel1.SuspendLayout();
            this._flooringTabSplitContainer.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabSplitContainer)).BeginInit();
            this._paramsTabSplitContainer.Panel1.SuspendLayout();
            this._paramsTabSplitContainer.Panel2.SuspendLayout();
            this._paramsTabSplitContainer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._paramsTabMarkPreviewPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabMarkPreviewPictureBox)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _flooringTabSplitContainer
            // 
            resources.ApplyResources(this._flooringTabSplitContainer, "_flooringTabSplitContainer");
            this._flooringTabSplitContainer.Name = "_flooringTabSplitContainer";
            // 
            // _flooringTabSplitContainer.Panel1
            // 
            this._flooringTabSplitContainer.Panel1.Controls.Add(this.tableLayoutPanel2);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.groupBox2, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._floorTypeComboBox);
            this.groupBox1.Controls.Add(this.toolStrip4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _floorTypeComboBox
            // 
            this._floorTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._floorTypeComboBox, "_floorTypeComboBox");
            this._floorTypeComboBox.Name = "_floorTypeComboBox";
            // 
            // toolStrip4
            // 
            this.toolStrip4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.toolStrip4, "toolStrip4");
            this.toolStrip4.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripSeparator2,
            this.toolStripButton2});
            this.toolStrip4.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip4.Name = "toolStrip4";
            this.toolStrip4.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.toolStrip2);
            this.groupBox2.Controls.Add(this.panel3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // toolStrip2
            // 
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton3,
            this.toolStripSeparator1,
            this.toolStripButton4,
            this.toolStripSeparator3,
            this.toolStripButton7});
            this.toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton3, "toolStripButton3");
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton4, "toolStripButton4");
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton7, "toolStripButton7");
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.pictureBox2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Controls.Add(this.button5);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.OnApplyButtonClickEvent);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.OnCancelButtonClickEvent);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Help,
            this.Options,
            this.toolStripSeparator4,
            this.Hatch,
            this.toolStripSeparator5,
            this.OverrideArea});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // Help
            // 
            this.Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.Help, "Help");
            this.Help.Name = "Help";
            this.Help.Click += new System.EventHandler(this.Help_Click);
            // 
            // Options
            // 
            this.Options.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.Options, "Options");
            this.Options.Name = "Options";
            this.Options.Click += new System.EventHandler(this.Options_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // Hatch
            // 
            this.Hatch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.Hatch, "Hatch");
            this.Hatch.Name = "Hatch";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // OverrideArea
            // 
            this.OverrideArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.OverrideArea, "OverrideArea");
            this.OverrideArea.Name = "OverrideArea";
            this.OverrideArea.Click += new System.EventHandler(this.OverrideArea_Click);
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.OnOkButtonClickEvent);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.HotTrack = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._paramsTabSplitContainer);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _paramsTabSplitContainer
            // 
            resources.ApplyResources(this._paramsTabSplitContainer, "_paramsTabSplitContainer");
            this._paramsTabSplitContainer.Name = "_paramsTabSplitContainer";
            // 
            // _paramsTabSplitContainer.Panel1
            // 
            this._paramsTabSplitContainer.Panel1.Controls.Add(this._paramsTabPropertyGrid);
            // 
            // _paramsTabSplitContainer.Panel2
            // 
            this._paramsTabSplitContainer.Panel2.Controls.Add(this.tableLayoutPanel1);
            this._paramsTabSplitContainer.Panel2.SizeChanged += new System.EventHandler(this.splitContainer1_Panel2_SizeChanged_1);
            // 
            // _paramsTabPropertyGrid
            // 
            this._paramsTabPropertyGrid.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
            this._paramsTabPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
            this._paramsTabPropertyGrid.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.DescriptionPanelColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.DisplayCategories = true;
            this._paramsTabPropertyGrid.HelpVisible = false;
            this._paramsTabPropertyGrid.MainPanelBorderColor = System.Drawing.SystemColors.Window;
            this._paramsTabPropertyGrid.MainPanelColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._paramsTabPropertyGrid, "_paramsTabPropertyGrid");
            this._paramsTabPropertyGrid.Name = "_paramsTabPropertyGrid";
            this._paramsTabPropertyGrid.Precision = 2;
            this._paramsTabPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._paramsTabPropertyGrid.SelectedObject = null;
            this._paramsTabPropertyGrid.TimerIntervalOnTextChanged = 400;
            this._paramsTabPropertyGrid.ToolBarColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.ToolbarVisible = false;
            this._paramsTabPropertyGrid.UseOnlyTargetProperties = true;
            this._paramsTabPropertyGrid.PropertiesValueChanged += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertiesValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged_1);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._paramsTabMarkPreviewPanel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkedListBox1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _paramsTabMarkPreviewPanel
            // 
            this._paramsTabMarkPreviewPanel.BackColor = System.Drawing.Color.White;
            this._paramsTabMarkPreviewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._paramsTabMarkPreviewPanel.Controls.Add(this._paramsTabMarkPreviewPictureBox);
            resources.ApplyResources(this._paramsTabMarkPreviewPanel, "_paramsTabMarkPreviewPanel");
            this._paramsTabMarkPreviewPanel.Name = "_paramsTabMarkPreviewPanel";
            // 
            // _paramsTabMarkPreviewPictureBox
            // 
            this._paramsTabMarkPreviewPictureBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._paramsTabMarkPreviewPictureBox, "_paramsTabMarkPreviewPictureBox");
            this._paramsTabMarkPreviewPictureBox.Name = "_paramsTabMarkPreviewPictureBox";
            this._paramsTabMarkPreviewPictureBox.TabStop = false;
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox1, "checkedListBox1");
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            this.checkedListBox1.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this._flooringTabSplitContainer);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tabControl1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // RoomForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RoomForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosingEvent);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosedEvent);
            this.Load += new System.EventHandler(this.RoomForm_Load);
            this.Shown += new System.EventHandler(this.RoomForm_Shown);
            this._flooringTabSplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._flooringTabSplitContainer)).EndInit();
            this._flooringTabSplitContainer.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip4.ResumeLayout(false);
            this.toolStrip4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this._paramsTabSplitContainer.Panel1.ResumeLayout(false);
            this._paramsTabSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabSplitContainer)).EndInit();
            this._paramsTabSplitContainer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._paramsTabMarkPreviewPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabMarkPreviewPictureBox)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the same controls and wiring as InitializeComponent, but resources are read
        /// through McCompResMan, so captions and layout follow the host's culture with fallbacks.
        /// </summary>
        void McInitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            McCompResMan resources = new McCompResMan(typeof(global::Pelvira.Architecture.Controls.RoomForm));
            this._flooringTabSplitContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._floorTypeComboBox = new System.Windows.Forms.ComboBox();
            this.toolStrip4 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.Help = new System.Windows.Forms.ToolStripButton();
            this.Options = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.Hatch = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.OverrideArea = new System.Windows.Forms.ToolStripButton();
            this.button5 = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this._paramsTabSplitContainer = new System.Windows.Forms.SplitContainer();
            this._paramsTabPropertyGrid = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._paramsTabMarkPreviewPanel = new System.Windows.Forms.Panel();
            this._paramsTabMarkPreviewPictureBox = new System.Windows.Forms.PictureBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._flooringTabSplitContainer)).BeginInit();
            this._flooringTabSplitContainer.Panel1.SuspendLayout();
            this._flooringTabSplitContainer.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.toolStrip4.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabSplitContainer)).BeginInit();
            this._paramsTabSplitContainer.Panel1.SuspendLayout();
            this._paramsTabSplitContainer.Panel2.SuspendLayout();
            this._paramsTabSplitContainer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._paramsTabMarkPreviewPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabMarkPreviewPictureBox)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _flooringTabSplitContainer
            // 
            resources.ApplyResources(this._flooringTabSplitContainer, "_flooringTabSplitContainer");
            this._flooringTabSplitContainer.Name = "_flooringTabSplitContainer";
            // 
            // _flooringTabSplitContainer.Panel1
            // 
            this._flooringTabSplitContainer.Panel1.Controls.Add(this.tableLayoutPanel2);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.groupBox2, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._floorTypeComboBox);
            this.groupBox1.Controls.Add(this.toolStrip4);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _floorTypeComboBox
            // 
            this._floorTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._floorTypeComboBox, "_floorTypeComboBox");
            this._floorTypeComboBox.Name = "_floorTypeComboBox";
            // 
            // toolStrip4
            // 
            this.toolStrip4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.toolStrip4, "toolStrip4");
            this.toolStrip4.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripSeparator2,
            this.toolStripButton2});
            this.toolStrip4.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip4.Name = "toolStrip4";
            this.toolStrip4.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.toolStrip2);
            this.groupBox2.Controls.Add(this.panel3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // toolStrip2
            // 
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton3,
            this.toolStripSeparator1,
            this.toolStripButton4,
            this.toolStripSeparator3,
            this.toolStripButton7});
            this.toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton3, "toolStripButton3");
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton4, "toolStripButton4");
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton7, "toolStripButton7");
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.pictureBox2);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Controls.Add(this.button5);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.OnApplyButtonClickEvent);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.OnCancelButtonClickEvent);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Help,
            this.Options,
            this.toolStripSeparator4,
            this.Hatch,
            this.toolStripSeparator5,
            this.OverrideArea});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // Help
            // 
            this.Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.Help, "Help");
            this.Help.Name = "Help";
            this.Help.Click += new System.EventHandler(this.Help_Click);
            // 
            // Options
            // 
            this.Options.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.Options, "Options");
            this.Options.Name = "Options";
            this.Options.Click += new System.EventHandler(this.Options_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // Hatch
            // 
            this.Hatch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.Hatch, "Hatch");
            this.Hatch.Name = "Hatch";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // OverrideArea
            // 
            this.OverrideArea.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.OverrideArea, "OverrideArea");
            this.OverrideArea.Name = "OverrideArea";
            this.OverrideArea.Click += new System.EventHandler(this.OverrideArea_Click);
            // 
            // button5
            // 
            resources.ApplyResources(this.button5, "button5");
            this.button5.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button5.Name = "button5";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.OnOkButtonClickEvent);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.HotTrack = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._paramsTabSplitContainer);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _paramsTabSplitContainer
            // 
            resources.ApplyResources(this._paramsTabSplitContainer, "_paramsTabSplitContainer");
            this._paramsTabSplitContainer.Name = "_paramsTabSplitContainer";
            // 
            // _paramsTabSplitContainer.Panel1
            // 
            this._paramsTabSplitContainer.Panel1.Controls.Add(this._paramsTabPropertyGrid);
            // 
            // _paramsTabSplitContainer.Panel2
            // 
            this._paramsTabSplitContainer.Panel2.Controls.Add(this.tableLayoutPanel1);
            this._paramsTabSplitContainer.Panel2.SizeChanged += new System.EventHandler(this.splitContainer1_Panel2_SizeChanged_1);
            // 
            // _paramsTabPropertyGrid
            // 
            this._paramsTabPropertyGrid.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
            this._paramsTabPropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
            this._paramsTabPropertyGrid.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.DescriptionPanelColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.DisplayCategories = true;
            this._paramsTabPropertyGrid.HelpVisible = false;
            this._paramsTabPropertyGrid.MainPanelBorderColor = System.Drawing.SystemColors.Window;
            this._paramsTabPropertyGrid.MainPanelColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._paramsTabPropertyGrid, "_paramsTabPropertyGrid");
            this._paramsTabPropertyGrid.Name = "_paramsTabPropertyGrid";
            this._paramsTabPropertyGrid.Precision = 2;
            this._paramsTabPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._paramsTabPropertyGrid.SelectedObject = null;
            this._paramsTabPropertyGrid.TimerIntervalOnTextChanged = 400;
            this._paramsTabPropertyGrid.ToolBarColor = System.Drawing.SystemColors.Control;
            this._paramsTabPropertyGrid.ToolbarVisible = false;
            this._paramsTabPropertyGrid.UseOnlyTargetProperties = true;
            this._paramsTabPropertyGrid.PropertiesValueChanged += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertiesValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged_1);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._paramsTabMarkPreviewPanel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.checkedListBox1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _paramsTabMarkPreviewPanel
            // 
            this._paramsTabMarkPreviewPanel.BackColor = System.Drawing.Color.White;
            this._paramsTabMarkPreviewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._paramsTabMarkPreviewPanel.Controls.Add(this._paramsTabMarkPreviewPictureBox);
            resources.ApplyResources(this._paramsTabMarkPreviewPanel, "_paramsTabMarkPreviewPanel");
            this._paramsTabMarkPreviewPanel.Name = "_paramsTabMarkPreviewPanel";
            // 
            // _paramsTabMarkPreviewPictureBox
            // 
            this._paramsTabMarkPreviewPictureBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._paramsTabMarkPreviewPictureBox, "_paramsTabMarkPreviewPictureBox");
            this._paramsTabMarkPreviewPictureBox.Name = "_paramsTabMarkPreviewPictureBox";
            this._paramsTabMarkPreviewPictureBox.TabStop = false;
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBox1, "checkedListBox1");
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            this.checkedListBox1.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this._flooringTabSplitContainer);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tabControl1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // RoomForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RoomForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosingEvent);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClosedEvent);
            this.Load += new System.EventHandler(this.RoomForm_Load);
            this.Shown += new System.EventHandler(this.RoomForm_Shown);
            this._flooringTabSplitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._flooringTabSplitContainer)).EndInit();
            this._flooringTabSplitContainer.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.toolStrip4.ResumeLayout(false);
            this.toolStrip4.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this._paramsTabSplitContainer.Panel1.ResumeLayout(false);
            this._paramsTabSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabSplitContainer)).EndInit();
            this._paramsTabSplitContainer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._paramsTabMarkPreviewPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._paramsTabMarkPreviewPictureBox)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Embedded Resources controls

        #region Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer _flooringTabSplitContainer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox _floorTypeComboBox;
        private System.Windows.Forms.ToolStrip toolStrip4;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton toolStripButton7;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Apply button: enabled by any change, disabled again after OnApplyButtonClickEvent
        /// succeeds.
        /// </summary>
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton Help;
        private System.Windows.Forms.ToolStripButton Options;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton Hatch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton OverrideArea;
        /// <summary>
        /// OK button; ProcessDialogKey handles Enter only while it has focus.
        /// </summary>
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.SplitContainer _paramsTabSplitContainer;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid _paramsTabPropertyGrid;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel _paramsTabMarkPreviewPanel;
        private System.Windows.Forms.PictureBox _paramsTabMarkPreviewPictureBox;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        #endregion

        #endregion

        #region UI. Entity parameters: number, neime, comment

        /// <summary>
        /// Resource manager that tries McContext.GetCulture() first and falls back to the default
        /// lookup whenever that attempt throws.
        /// </summary>
        class McCompResMan : ComponentResourceManager
        {
            System.Globalization.CultureInfo Culture
            {
                get { return McContext.GetCulture(); }
            }

            public McCompResMan(Type t)
                : base(t)
            {
            }

            public override object GetObject(string name)
            {
                try
                {
                    return base.GetObject(name, Culture);
                }
                catch
                {
                }
                return base.GetObject(name);
            }

            /// <summary>
            /// Declared with new, so code holding this object as a ComponentResourceManager calls
            /// the base GetStream instead.
            /// </summary>
            public new UnmanagedMemoryStream GetStream(string name)
            {
                try
                {
                    return base.GetStream(name, Culture);
                }
                catch
                {
                }
                return base.GetStream(name);
            }

            public override string GetString(string name)
            {
                try
                {
                    return base.GetString(name, Culture);
                }
                catch
                {
                }
                return base.GetString(name);
            }

            /// <summary>
            /// The culture argument is ignored: the host culture is tried first, then the invariant
            /// culture, and a second failure leaves the control's current values.
            /// </summary>
            public override void ApplyResources(object value, string objectName, System.Globalization.CultureInfo culture)
            {
                try
                {
                    base.ApplyResources(value, objectName, Culture);
                }
                catch
                {
                    try
                    {
                        base.ApplyResources(value, objectName, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// One row of the marker list, either a standard type or a custom element, with the check
        /// state that UpdateMarkers reads; the CheckedListBox shows it through ToString. Equality
        /// and hash code follow the standard type or the Element, so two items for the same marker
        /// compare equal.
        /// </summary>
        public sealed class MarkerListItem
        {
            public MarkerListItem(McRoomDrawType standardMarkerType)
            {
                MarkerIsStandard = true;
                CheckState = CheckState.Unchecked;
                Name = GetStandardMarkerName(standardMarkerType);
                StandardMarkerType = standardMarkerType;
            }

            public MarkerListItem(Pelvira.DataServices.Element element)
            {
                CheckState = CheckState.Unchecked;
                Element = element;
                Name = element.Name;
                // Custom items get McRoomDrawTypeCount, a value outside
                // CreateStandardMarkerTypeList, and MarkerIsStandard stays false.
                StandardMarkerType = McRoomDrawType.McRoomDrawTypeCount;
            }

            public CheckState CheckState { get; set; }

            public Pelvira.DataServices.Element Element { get; private set; }

            public bool MarkerIsStandard { get; private set; }

            public string Name { get; private set; }

            public McRoomDrawType StandardMarkerType { get; private set; }

            public override bool Equals(object obj)
            {
                var o = obj as MarkerListItem;
                if (o != null)
                {
                    if (this.MarkerIsStandard)
                        return this.StandardMarkerType == o.StandardMarkerType;

                    return this.Element == o.Element;
                }

                return false;
            }

            public override int GetHashCode()
            {
                if (MarkerIsStandard)
                    return this.StandardMarkerType.GetHashCode();

                return this.Element.GetHashCode();
            }

            public override string ToString()
            {
                return this.Name;
            }
        }

        private DialogResult _dialogResultEx;

        /// <summary>
        /// Every assignment also sets Form.DialogResult and, for the modeless form shown by
        /// ShowDialogEx, calls Close; the loop in ShowDialogEx ends once this is no longer None.
        /// </summary>
        public DialogResult DialogResultEx
        {
            get
            {
                return _dialogResultEx;
            }
            set
            {
                _dialogResultEx = value;

                base.DialogResult = _dialogResultEx;
                if (base.Modal == false)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Set by SetChangedInBaseDoc; OnClosingEvent saves the base drawing only when true.
        /// </summary>
        private bool DocumentWasModified { get; set; }

        /// <summary>
        /// Name of the base-drawing block whose picture is shown, or null; used to reread its
        /// geometry.
        /// </summary>
        private string KeyPictures { get; set; }

        /// <summary>
        /// Checked markers from the last dialog, kept in a static field for all instances:
        /// McRoomDrawType values and element IDs side by side.
        /// </summary>
        private static IList<object> LastUsedMarkers { get; set; }

        private System.Windows.Forms.IWin32Window OwnerEx { get; set; }

        private bool FloorTypeComboBoxFilled { get; set; }

        /// <summary>
        /// Tab pages after the parameters tab, in tab order, so tab i maps to Pages[i - 1].
        /// </summary>
        private List<Control> Pages { get; set; }

        private GarnitureCtrl _garnitureControl;

        private FlooringControl _flooringControl;

        /// <summary>
        /// Flooring type name to XML text, shared by all instances and rewritten by the save and
        /// delete buttons.
        /// </summary>
        static Dictionary<string, string> DefaultXMLs = new Dictionary<string, string>();

        /// <summary>
        /// Block name to rendered metafile, shared by all instances; replaced only after
        /// ClearPictures disposes the old entries.
        /// </summary>
        static Dictionary<string, System.Drawing.Imaging.Metafile> PicturesFromBaseDocument = new Dictionary<string, System.Drawing.Imaging.Metafile>();

        /// <summary>
        /// Opened on demand by flooring actions and closed in OnClosingEvent.
        /// </summary>
        private McDocument BaseDocument { get; set; }

        /// <summary>
        /// Set by SetUndoPoint; Apply calls Start and UpdateModifiedObjects, and Cancel after Apply
        /// in room creation calls Undo.
        /// </summary>
        McUndoPoint UndoService { get; set; }

        /// <summary>
        /// True after objects are picked from the drawing until they are copied into the base
        /// drawing or another picture is chosen.
        /// </summary>
        private bool SectionWasModify { get; set; }

        /// <summary>
        /// Если диалог вызывается после визуала помещения, то после нажатия применить и отмены, помещение нужно удалить.
        /// </summary>
        private bool ApplyButtonWasPushed { get; set; }

        /// <summary>
        /// Диалог вызван после визуала помещения
        /// </summary>
        private bool IsRoomCreationCase { get; set; }

        // simple class helper to use instead of session
        private InputJig DummyInputJig { get; set; }
    }
}
