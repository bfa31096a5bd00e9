/*
 * Gives reference keys to the vertices, edges and faces of a solid that had none, deriving each
 * key from a key already held by matching topology. The constructor records every keyless item as
 * a TopologyItemData and prepares split keys for groups of coplanar faces that share one key.
 * StartAlgorithm first runs PresetRefKey. For each bend edge, PresetRefKey builds a frame from the
 * edge's single side face and matches the frame's edges by geometry to keyless edges. It then
 * walks face by face through FaceFrameManager pairs and collects candidate keys, after which
 * FrameManager keys the remaining frames of each sheet face. StartAlgorithm finally picks or
 * merges the candidates per item, writes them with SetRefKeyToTopologyElement, and writes the
 * split face keys last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using BelneNor;
using VelleVel;
using Pelvira.Geometry;
using Pelvira.AplCommand;
using System.Windows;
using System.Collections;
using System.Windows.Controls;
using VelleVel.Extensions;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    class BendByEdgesRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Distance passed to GetOffsetLineSeg; it is used only by the last fallback in
        /// InitialEdgesByFrameGeometry.
        /// </summary>
        private double offset;
        private List<MbCurveEdge> m_bendEdges;
        /// <summary>
        /// One instance serves every bend edge in PresetRefKey, so bend edges on the same sheet
        /// face end up in one SheetFrames, which AddKeyOnBendReleaseParam needs to see together.
        /// </summary>
        private FrameManager frameManager = new FrameManager();
        /// <summary>
        /// One record per item that had no key at construction. AddRefKey, GetRefKey and
        /// KeyAssigned only look here, so an item that already carried a key is never given a
        /// second one by this class.
        /// </summary>
        List<TopologyItemData> m_topologyData = new List<TopologyItemData>();
        /// <summary>
        /// Every edge of the solid, keyed or not; used for adjacency tests and as the pool of
        /// connecting edges passed to CreateFrame.
        /// </summary>
        List<MbCurveEdge> m_edges = new List<MbCurveEdge>();
        /// <summary>
        /// Faces that shared a key with coplanar partners, mapped to their replacement keys. These
        /// faces had keys, so none of them is in m_topologyData and the two write loops in
        /// StartAlgorithm never touch the same item.
        /// </summary>
        Dictionary<MbFace, RefKeyFEV> m_refinedFaceKeys = new Dictionary<MbFace, RefKeyFEV>();

        /// <summary>
        /// Everything is read from the solid before StartAlgorithm writes any key, so both the
        /// keyless snapshot and the split groups reflect the incoming state.
        /// </summary>
        public BendByEdgesRKAlgorithm(MbSolid newSolid, List<MbCurveEdge> bendEdges, double offset) : base(newSolid)
        {
            this.offset = offset;
            newSolid.GetEdges(m_edges);

            ICollection<MbTopologyItem> items = new List<MbTopologyItem>();
            newSolid.GetItems(items);

            findBaseFaceSplitKeys(newSolid);

            // Only items whose key is null are tracked; all later key collection happens in these
            // records and not on the solid.
            m_topologyData = items
                .Where(o => SmUtils.GetRefKeyFEV(o).IsNull)
                .Select(o => new TopologyItemData(o))
                .ToList();

            m_bendEdges = bendEdges;
        }

        /// <summary>
        /// Finds faces that carry identical keys and, when every face of such a group is a plane
        /// lying in one common plane, gives each face its own key generated from the shared one.
        /// For example, three coplanar faces with key K receive the three keys returned by
        /// GenerateSplitKeys(K, 3), matched to them by position.
        /// </summary>
        private void findBaseFaceSplitKeys(MbSolid newSolid)
        {
            List<MbFace> faces = new List<MbFace>();
            newSolid.GetFaces(faces);

            // Grouping uses RefKeyFEV's own equality and hash, so "same key" means whatever that
            // type considers equal.
            var keyGroups = faces
                // выбор только тех, на которых содержятся ключи
                .Select(o => new Tuple<MbFace, RefKeyFEV>(o, SmUtils.GetRefKeyFEV(o)))
                .Where(o => !o.Item2.IsNull)
                // группировка
                .GroupBy(o => o.Item2)
                // выбор только тех групп на которых содержится не менее 2х одинаковых ключей
                .Where(o => o.Count() > 1);

            foreach (var group in keyGroups)
            {
                // выбор всех граней у которых группа содержит ключи
                List<MbFace> matchingFaces = group.ToList().Select(o => o.Item1).ToList();
                if (matchingFaces.Count < 2) continue;

                // проверка на то, что все эти грани находятся в плоскости
                Plane3d base_plane = matchingFaces[0].GetEntityGeometry().Plane;
                bool skip_face = false;

                for (int i = 0; i < matchingFaces.Count; i++)
                {
                    Plane3d iplane = matchingFaces[i].GetEntityGeometry().Plane;

                    // если грань не плоскость, то пропускаем
                    if (iplane == null)
                    {
                        Logger.LogWarning($"На {matchingFaces.Count} гранях тела (не плоскость) содержится одинаковый ключ: {group.Key.ToString()}");
                        skip_face = true;
                        break;
                    }

                    if (i == 0)
                    {
                        base_plane = iplane;
                        continue;
                    }

                    // Planes must be parallel and the distance, rounded to 7 decimals, must be
                    // zero: a distance of 4e-8 rounds to 0 and passes, while 6e-8 rounds to 1e-7
                    // and rejects the group.
                    if (!base_plane.IsParallelTo(iplane) || Math.Round(base_plane.DistanceTo(iplane.PointOnPlane), 7) != 0.0)
                    {
                        Logger.LogWarning($"На {matchingFaces.Count} гранях тела содержится одинаковый ключ: {group.Key.ToString()}, грани не находятся в одной плоскости.");
                        skip_face = true;
                        break;
                    }
                }

                // A rejected group is only logged; its faces keep their shared key and receive no
                // entry in m_refinedFaceKeys.
                if (skip_face) continue;

                // генерация новоых ключей и добавление их в общую коллекцию
                List<RefKeyFEV> newKeys = Helper_RefKeyFEV.GenerateSplitKeys(group.Key, matchingFaces.Count);

                for(int i = 0; i < matchingFaces.Count; i++)
                {
                    // Dictionary.Add throws on a repeated face, but each face has one key and so
                    // belongs to only one group.
                    m_refinedFaceKeys.Add(matchingFaces[i], newKeys[i]);
                }
            }
        }

        /// <summary>
        /// Turns the per-item candidate lists built by PresetRefKey into one key per item. Items
        /// flagged non-mergeable take their first candidate. Mergeable items are grouped with their
        /// geometric twins and merged in pairs. All results are then written, followed by the
        /// coplanar split keys.
        /// </summary>
        protected override void StartAlgorithm()
        {
            // 0. Вычисление граней и вершин существующих ключей
            if ((m_bendEdges == null) || (m_bendEdges.Count == 0)) return;

            // 1. Установка ключей у вершин и кромок изгибов
            if (!PresetRefKey()) return;

            Dictionary<MbTopologyItem, RefKeyFEV> setKeys = new Dictionary<MbTopologyItem, RefKeyFEV>();
            // m_canBeMerdged is fixed by the first key added to an item, so an item's group is
            // decided by whichever step reached it first.
            List<TopologyItemData> uneditableItems = m_topologyData.Where(o => !o.m_canBeMerdged && o.m_keys.Count > 0).ToList();
            List<TopologyItemData> editableItems = m_topologyData.Where(o => o.m_canBeMerdged && o.m_keys.Count > 0).ToList();

            foreach (TopologyItemData itemData in uneditableItems)
            {
                // Only the first collected key is used; later candidates on a non-mergeable item
                // are ignored.
                setKeys.Add(itemData.m_item, itemData.m_keys[0]);
            }

            // The loop always ends: data matches itself through EqualsPtr, so merdgedItems
            // contains it and RemoveAll drops it on each pass.
            while (editableItems.Count > 0)
            {
                TopologyItemData data = editableItems.First();
                // Equal means same type and either the same item or, for vertices, the same point
                // and, for edges, the same rounded length and overlapping geometry.
                List<TopologyItemData> merdgedItems = editableItems.Where(o => o.Equals(data)).ToList();

                // Each twin keeps its own key as the base and merges in the other's, so A gets A+B
                // and B gets B+A rather than both sharing one object.
                if (merdgedItems.Count == 2)    // Если два одинаковых объединяемых ключа
                {
                    // добавление ключей к двум объединяемым элементам
                    RefKeyFEV keyResault = new RefKeyFEV(merdgedItems[0].m_keys[0]);
                    keyResault.MergeFrom(merdgedItems[1].m_keys[0], RefKeyFEV.CurrentFeatureID);
                    RefKeyFEV keyResault2 = new RefKeyFEV(merdgedItems[1].m_keys[0]);
                    keyResault2.MergeFrom(merdgedItems[0].m_keys[0], RefKeyFEV.CurrentFeatureID);

                    setKeys.Add(merdgedItems[0].m_item, keyResault);
                    setKeys.Add(merdgedItems[1].m_item, keyResault2);
                }
                else if (merdgedItems.Count == 1)    // Если один объединяемый ключ
                {
                    // если объединяемый ключ один, то добавляем его без объединения
                    if (merdgedItems[0].m_keys.Count == 1)  
                    {
                        setKeys.Add(merdgedItems[0].m_item, merdgedItems[0].m_keys[0]);
                    }
                    else
                        // если ключей два, то проводим операцию объединения ключе в один
                        if (merdgedItems[0].m_keys.Count == 2)
                    {
                        RefKeyFEV keyResault = new RefKeyFEV(merdgedItems[0].m_keys[0]);
                        keyResault.MergeFrom(merdgedItems[0].m_keys[1], RefKeyFEV.CurrentFeatureID);
                        setKeys.Add(merdgedItems[0].m_item, keyResault);
                    }
                }

                // Removal goes by item pointer, so every twin handled in this pass leaves the list
                // together.
                editableItems.RemoveAll(o => merdgedItems.FindIndex(oo => oo.m_item.EqualsPtr(o.m_item)) >= 0);
            }

            // Collected keys are written first and the coplanar split keys second; the two sets
            // share no item (see m_refinedFaceKeys).
            foreach (var keyValuePair in setKeys)
            {
                SetRefKeyToTopologyElement(keyValuePair.Value, keyValuePair.Key, true);
            }

            foreach (var keyValuePair in m_refinedFaceKeys)
            {
                SetRefKeyToTopologyElement(keyValuePair.Value, keyValuePair.Key, true);
            }
        }

        #region function

        /// <summary>
        /// Returns every keyless edge that overlaps the given edge's geometry, which may be none or
        /// several; callers branch on the count.
        /// </summary>
        private List<MbCurveEdge> GetCurveEdgesByEqualGeometry(MbCurveEdge edge)
        {
            EntityGeometry geom = edge.GetEntityGeometry();

            // Searches only keyless edges. Two edges count as overlapping when
            // CurvesOverlappingStatus reports that they coincide or one contains the other.
            return m_topologyData
                .Where(o => o.m_type == TopologyItemData.itemType.edge)     // выбор только Curve
                .Where(o => o.OverlapEdge(geom))    // выбор элементов геометрия которых перекрывает current
                .Select(o => o.m_curve).ToList();
        }

        /// <summary>
        /// Matches by the edge's line segment shifted by offset. Returns the first overlapping
        /// keyless edge in m_topologyData order, or null when the segment cannot be built or
        /// nothing overlaps.
        /// </summary>
        private MbCurveEdge GetCurveEdgeByEqualGeometryWithOffset(MbCurveEdge edge)
        {
            MbLineSegment3D lineSeg = edge.GetOffsetLineSeg(offset);

            if (lineSeg == null)
                return null;

            List<MbCurveEdge> edges = m_topologyData
                .Where(o => o.m_type == TopologyItemData.itemType.edge)
                .Where(o => o.m_curve.IsOverlapWithSegment(lineSeg))
                .Select(o => o.m_curve).ToList();

            if (edges.Count == 0)
                return null;

            return edges[0];
        }

        /// <summary>
        /// Gives the first collected candidate, or null for a null item, an item that had a key
        /// before construction, or one with no candidates yet.
        /// </summary>
        private RefKeyFEV GetRefKey(MbTopologyItem item)
        {
            if (item == null) return null;

            var data = m_topologyData.Find(o => o.m_item.EqualsPtr(item));

            if (data == null || data.m_keys.Count == 0)
                return null;

            return data.m_keys[0];
        }
        /// <summary>
        /// Silently ignores null or null-valued keys and items outside m_topologyData, so callers
        /// can pass keys from CreateReuseKey without checking for null.
        /// </summary>
        private void AddRefKey(MbTopologyItem item, RefKeyFEV key, bool canBeMerdged)
        {
            if ((item == null) || (key == null) || key.IsNull) return;

            var data = m_topologyData.Find(o => o.m_item.EqualsPtr(item));

            if (data == null) return;

            data.AddKey(key, canBeMerdged);
        }   // добавление ключа к элементу        

        /// <summary>
        /// True only when a candidate was collected during this run; a key already stored on the
        /// solid does not count, because such items are not in m_topologyData.
        /// </summary>
        private bool KeyAssigned(MbTopologyItem item)
        {
            var data = m_topologyData.Find(o => o.m_item.EqualsPtr(item));

            return ((data != null) && (data.m_keys.Count() > 0));
        }

        /// <summary>
        /// A data value of 0 adds no data segment, because CreateReuseKey only appends data above
        /// zero.
        /// </summary>
        private void _addRefKeyToTopologyItem(MbTopologyItem item, RefKeyFEV parentKey, bool canBeMerdged, uint data = 0)
        {
            if (item == null) return;
            RefKeyFEV newRefKey = CreateReuseKey(item, parentKey, data);

            if (newRefKey == null) return;

            AddRefKey(item, newRefKey, canBeMerdged);
        }

        /// <summary>
        /// Finds the keyless edges that stand in for the frame's four edges, in three tiers. First,
        /// a single overlapping match for both base and opposite is taken directly. Second, among
        /// several matches, it looks for a base/opposite pair joined by exactly two side edges,
        /// falling back to equal lengths. Third, when base or opposite has no match at all, it uses
        /// the offset segment search. Success needs both base and opposite; left and right may stay
        /// null.
        /// </summary>
        private bool InitialEdgesByFrameGeometry(FaceFrame frame, out MbCurveEdge leftCurve, out MbCurveEdge baseCurve, out MbCurveEdge rightCurve, out MbCurveEdge oppositeCurve)
        {
            leftCurve = null;
            baseCurve = null;
            rightCurve = null;
            oppositeCurve = null;

            List<MbCurveEdge> leftCurves = GetCurveEdgesByEqualGeometry(frame.m_left);
            List<MbCurveEdge> baseCurves = GetCurveEdgesByEqualGeometry(frame.m_base);
            List<MbCurveEdge> rightCurves = GetCurveEdgesByEqualGeometry(frame.m_right);
            List<MbCurveEdge> oppositeCurves = GetCurveEdgesByEqualGeometry(frame.m_opposite);

            // Simple case: left and right are taken only when each has exactly one match, and
            // otherwise stay null.
            if ((baseCurves.Count == 1) && (oppositeCurves.Count == 1))     // если верхняя и нижняя грань - единичные кромки
            {
                baseCurve = baseCurves[0];
                oppositeCurve = oppositeCurves[0];

                if (leftCurves.Count == 1)
                    leftCurve = leftCurves[0];

                if (rightCurves.Count == 1)
                    rightCurve = rightCurves[0];
            }
            else if ((baseCurves.Count > 0) && (oppositeCurves.Count > 0))
            {
                foreach (MbCurveEdge _top in baseCurves)
                {
                    // The list includes _top itself and every edge sharing one of its vertices.
                    List<MbCurveEdge> _connectedCurve = m_edges.Where(o => o.ContaintVertex(_top.begVertex) || o.ContaintVertex(_top.endVertex)).ToList();   // кромки прикрепленые к верхней кромке рамки

                    foreach (MbCurveEdge _bottom in oppositeCurves)
                    {
                        List<MbCurveEdge> _bottomEdges = m_edges.Where(o => o.ContaintVertex(_bottom.begVertex) || o.ContaintVertex(_bottom.endVertex) ).ToList();     // кромки прикрепленые к нижней кромке рамки
                        // Edges touching both the top and the bottom candidate. Two of them means
                        // the pair bounds a four-sided wall with two side edges.
                        List<MbCurveEdge> _sideEdges = _connectedCurve.FindAll(n => _bottomEdges.Find(m => m.EqualsPtr(n)) != null).ToList();              // кромки онтегон верхний и нижнней кромке

                        if ((_sideEdges.Count == 2))
                        {
                            baseCurve = _top;
                            oppositeCurve = _bottom;

                            if (leftCurves.Count > 1)
                            {
                                // With several left matches, keep those that are side edges of the
                                // accepted pair; the choice is taken only when exactly one
                                // remains.
                                List<MbCurveEdge> left = leftCurves.Where(n => _sideEdges.Count(m => m.EqualsPtr(n)) > 0).ToList();

                                if (left.Count == 1)
                                {
                                    leftCurve = left[0];
                                }
                            }
                            else if (leftCurves.Count == 1)
                            {
                                leftCurve = leftCurves[0];
                            }

                            if (rightCurves.Count > 1)
                            {
                                List<MbCurveEdge> right = rightCurves.Where(n => _sideEdges.Count(m => m.EqualsPtr(n)) > 0).ToList();

                                if (right.Count == 1)
                                {
                                    rightCurve = right[0];
                                }
                            }
                            else if (rightCurves.Count == 1)
                            {
                                rightCurve = rightCurves[0];
                            }

                            // The first qualifying pair in list order wins; later pairs are not
                            // examined.
                            return true;
                        }
                    }
                }

                // No pair was joined by two side edges, so each end is picked by having the same
                // metric length as the frame edge within 1e-7. Either may still be null.
                if ((baseCurve == null) || (oppositeCurve == null))
                {
                    baseCurve = baseCurves.Find(n => Math.Abs(n.metricLength - frame.m_base.metricLength) < 1e-7);
                    oppositeCurve = oppositeCurves.Find(n => Math.Abs(n.metricLength - frame.m_opposite.metricLength) < 1e-7);
                }
            }
            else
            {
                // Reached when base or opposite has no overlapping match at all; both are then
                // searched with the offset segment.
                baseCurve = GetCurveEdgeByEqualGeometryWithOffset(frame.m_base);
                oppositeCurve = GetCurveEdgeByEqualGeometryWithOffset(frame.m_opposite);
            }

            return ((baseCurve != null) && (oppositeCurve != null));
        }

        /// <summary>
        /// Keys a bend whose side face has three edges. It walks two face chains, one from the edge
        /// matching the frame's base and one from the edge matching its opposite, stepping across
        /// triangular faces until both chains reach the same face. In the first step (adding 0) the
        /// faces get the key with no data, side edges 1, next edges 2 and vertices 0. The second
        /// step uses 2, 3, 4 and 2. Returns false if either chain cannot step.
        /// </summary>
        private bool SetKeyToCylinder(FaceFrame frame)
        {
            List<MbCurveEdge> baseCurves = GetCurveEdgesByEqualGeometry(frame.m_base);
            List<MbCurveEdge> oppositeCurves = GetCurveEdgesByEqualGeometry(frame.m_opposite);

            // Both ends must have exactly one keyless match; otherwise nothing is keyed and the
            // whole bend fails.
            if ((baseCurves.Count != 1) || (oppositeCurves.Count != 1)) 
            {
                return false;   // на случай если будет PipeSheet
            }

            RefKeyFEV topKey = SmUtils.GetRefKeyFEV(frame.m_base);
            RefKeyFEV bottomKey = SmUtils.GetRefKeyFEV(frame.m_opposite);

            MbCurveEdge topEdge = baseCurves[0];
            MbCurveEdge bottomEdge = oppositeCurves[0];

            AddRefKey(topEdge, topKey, false);
            AddRefKey(bottomEdge, bottomKey, false);

            // The start faces are the sheet faces next to each matched edge that have exactly
            // three edges.
            MbFace topFace = topEdge.GetFaces().Find(n => n.IsSheetFace() && n.GetAllEdges().Count == 3);
            MbFace bottomFace = bottomEdge.GetFaces().Find(n => n.IsSheetFace() && n.GetAllEdges().Count == 3);

            // Grows by 2 per step, so step n uses data 2n, 2n+1 and 2n+2.
            uint adding = 0;
            // The loop assumes the two chains meet. A chain that cannot step on to a single next
            // face ends it with false.
            do
            {
                AddRefKey(topFace, CreateReuseKey(topFace, topKey, adding), false);
                AddRefKey(bottomFace, CreateReuseKey(bottomFace, bottomKey, adding), false);

                if (!SetKeyToCylinderFace(ref topEdge, ref topFace, topKey, adding)) return false;
                if (!SetKeyToCylinderFace(ref bottomEdge, ref bottomFace, bottomKey, adding)) return false;

                // The chains have met; the shared face gets one more key from the top chain at
                // adding+2 before the loop stops.
                if (topFace.EqualsPtr(bottomFace))
                {
                    AddRefKey(topFace, CreateReuseKey(topFace, topKey, adding + 2), false);
                    break;
                }

                adding += 2;
            }
            while (topEdge != null);

            return true;
        }

        /// <summary>
        /// Steps a chain across one triangular face. From the incoming edge it finds the side edge
        /// at the edge's begin vertex and the remaining far edge, keys both and the side edge's far
        /// vertex, then moves edge and face on to the far edge and the next face. It returns false,
        /// with edge possibly already moved, whenever the face is not a clean triangle or the far
        /// edge does not lead to exactly one other face.
        /// </summary>
        private bool SetKeyToCylinderFace(ref MbCurveEdge edge, ref MbFace face, RefKeyFEV key, uint addingData)
        {
            MbFace currentFace = face;
            MbCurveEdge currentEdge = edge;
            List<MbCurveEdge> edges = face.GetAllEdges().Where(n => !n.EqualsPtr(currentEdge)).ToList();

            // The face must have exactly two edges besides the incoming one, that is, a triangle.
            if (edges.Count != 2) return false;

            // The side edge is the one sharing the incoming edge's begin vertex; there must be
            // exactly one.
            List<MbCurveEdge> sideEdges = edges.Where(n => n.ContaintVertex(currentEdge.begVertex)).ToList();

            if (sideEdges.Count != 1) return false;

            List<MbCurveEdge> side_edges = edges.Where(n => !n.EqualsPtr(currentEdge)).Where(n => !n.EqualsPtr(sideEdges[0])).ToList();

            if (side_edges.Count != 1) return false;

            edge = side_edges[0];

            MbVertex opposite_vertex = (MbVertex)sideEdges[0].GetOppositeVertexPtr(currentEdge.begVertex);

            // Side edges and the vertex are mergeable, since the neighbouring step or the other
            // chain can reach them too. The far edge is not mergeable.
            AddRefKey(sideEdges[0], CreateReuseKey(sideEdges[0], key, addingData + 1), true);
            AddRefKey(edge, CreateReuseKey(edge, key, addingData + 2), false);
            AddRefKey(opposite_vertex, CreateReuseKey(opposite_vertex, key, addingData), true);

            // The next face is the far edge's only other face; zero or several stop the chain with
            // false.
            List<MbFace> side_faces = edge.GetFaces().Where(n => !n.EqualsPtr(currentFace)).ToList();

            if (side_faces.Count != 1) return false;

            face = side_faces[0];
            return true;
        }

        /// <summary>
        /// Returns the only keyless face next to the edge, or null when there are none or several.
        /// </summary>
        private MbFace GetAssignFace(MbCurveEdge edge)
        {
            List<MbFace> faces = edge.GetFaces()
                .Where(n => SmUtils.GetRefKeyFEV(n).IsNull)
                .ToList();

            if (faces.Count == 1)
                return faces[0];

            return null;
        }

        #endregion

        #region Расчёт ключей вершин и кромок сгибов

        /// <summary>
        /// Collects candidate keys for every bend edge and then for the frames between bends. For
        /// each bend it builds the side frame, matches its edges, copies the frame edges' keys onto
        /// the matches and walks the faces beyond them in step with FaceFrameManager pairs. When
        /// all bends succeed, the sheet frames collected in frameManager are keyed. Any failing
        /// bend ends the run with false.
        /// </summary>
        private bool PresetRefKey()
        {
            if (m_bendEdges.Count == 0) return true;

            // 1. Получение лестниц сгиба для каждой кромки
                // Выбор кромок перехода
                // рассчет для каждой грани кромки
            foreach (MbCurveEdge bend_edge in m_bendEdges)
            {
                FaceFrame parent_solid_frame;

                // A bend edge without exactly one side face, or whose face is not a valid three-
                // or four-edge frame, fails the whole run.
                if (!GetSideFrameParentSolid(bend_edge, out parent_solid_frame))
                    return false;

                if (parent_solid_frame.m_isCylinder)
                {
                    if (SetKeyToCylinder(parent_solid_frame))
                        continue;
                    else
                        return false;
                }

                MbCurveEdge left_side_edge, base_edge, right_side_edge, opposite_edge;

                if (!InitialEdgesByFrameGeometry(
                        parent_solid_frame,
                        out left_side_edge,
                        out base_edge,
                        out right_side_edge,
                        out opposite_edge))
                    return false;

                if ((base_edge == null) || (opposite_edge == null)) return false;
                // Registers the matched base/opposite pair as a bend on its sheet face; a null
                // result means no frame on that face has this exact pair.
                if (frameManager.InitialFrame(base_edge, opposite_edge, m_edges) == null) return false;

                RefKeyFEV left_side_key = SmUtils.GetRefKeyFEV(parent_solid_frame.m_left);
                RefKeyFEV base_key = SmUtils.GetRefKeyFEV(parent_solid_frame.m_base);
                RefKeyFEV right_side_key = SmUtils.GetRefKeyFEV(parent_solid_frame.m_right);
                RefKeyFEV opposite_key = SmUtils.GetRefKeyFEV(parent_solid_frame.m_opposite);

                // The frame edges' existing keys are copied unchanged onto their matches as
                // non-mergeable candidates; AddRefKey ignores a null match or a null key.
                AddRefKey(left_side_edge, left_side_key, false);
                AddRefKey(base_edge, base_key, false);
                AddRefKey(right_side_edge, right_side_key, false);
                AddRefKey(opposite_edge, opposite_key, false);

                // The walk starts on the single keyless face beyond each matched edge.
                MbFace topFace = GetAssignFace(base_edge);
                MbFace bottomFace = GetAssignFace(opposite_edge);

                if ((topFace == null) || (bottomFace == null)) return false;

                MbCurveEdge topEdge = base_edge;
                MbCurveEdge bottomEdge = opposite_edge;

                MbVertex leftVertex = parent_solid_frame.m_baseLeftVertex;
                MbVertex leftVertexOpposite = parent_solid_frame.m_oppositeLeftVertex;

                // Grows by 10 per face step, so the key data of step n starts at 10n; the common
                // keys add 100, 200 or 300 on top, for example 223 for the first left wall face in
                // step 2.
                uint addingData = 0;
                do
                {
                    FaceFrameManager top_manager = new FaceFrameManager(topEdge, leftVertex, topFace);
                    FaceFrameManager bottom_manager = new FaceFrameManager(bottomEdge, leftVertexOpposite, bottomFace);

                    // Either face failed to resolve into top, side and opposite chains.
                    if (!top_manager.isRedy || !bottom_manager.isRedy)
                        return false;

                    if ((!top_manager.SetKeys(base_key, AddRefKey, addingData)) ||
                        (!bottom_manager.SetKeys(opposite_key, AddRefKey, addingData)))
                        return false;

                    // Keys the walls joining the top and bottom faces and reports the next edge
                    // pair to continue from, or null when every opposite edge was used.
                    if (!top_manager.SetCommonKeys(bottom_manager, base_key, opposite_key, KeyAssigned, AddRefKey, addingData, out topEdge, out bottomEdge))
                        return false;

                    // SetCommonKeys sets both edges or neither, because it takes them from two
                    // lists it first checks are the same length.
                    if ((topEdge != null) && (bottomEdge != null))
                    {
                        // First throws if the edge has no other face.
                        topFace = topEdge.GetFaces().Where(n => !n.EqualsPtr(topFace)).First();
                        // The new edges come from m_oppositeEdges, all of which are in
                        // orientedCurveEdges, so the lookup succeeds. Element 0 is the end the
                        // opposite chain entered from, which becomes the next face's left vertex.
                        leftVertex = top_manager.GetOrientedVertex(topEdge)[0];

                        bottomFace = bottomEdge.GetFaces().Where(n => !n.EqualsPtr(bottomFace)).First();
                        leftVertexOpposite = bottom_manager.GetOrientedVertex(bottomEdge)[0];
                    }

                    addingData += 10;
                }
                while (topEdge != null);
            }

            // Runs once after all bends, so every bend on a sheet face is already registered when
            // the frames between them are shared out.
            if (!frameManager.AddKeyOnBendReleaseParam(AddRefKeyToFrames))
                return false;

            return true;
        }

        /// <summary>
        /// Keys a run of frames from the key collected on the side edge of the first frame, using
        /// the right edge for positive and the left edge otherwise. For neighbours built in
        /// sequence by CreateFrame, a frame's m_right is the next frame's m_left, so this is the
        /// side edge shared with the frame the walk started from. Each frame adds 10 to the data:
        /// in positive direction the second frame gets opposite 11, left 12, base 13, vertices 11
        /// and 12, and face 11.
        /// </summary>
        private bool AddRefKeyToFrames(List<FaceFrame> frames, bool positiveDirection)
        {
            if (frames.Count == 0)
                return true;

            // If that side edge has no candidate, baseKey is null, CreateReuseKey returns null and
            // nothing is added, yet the method still reports true.
            RefKeyFEV baseKey = GetRefKey(positiveDirection ? frames[0].m_right : frames[0].m_left);

            uint data = 0;

            for (int i = 0; i < frames.Count; i++)
            {
                if (positiveDirection)
                {
                    _addRefKeyToTopologyItem(frames[i].m_opposite, baseKey, false, data + 1);
                    _addRefKeyToTopologyItem(frames[i].m_left, baseKey, true, data + 2);
                    _addRefKeyToTopologyItem(frames[i].m_base, baseKey, false, data + 3);
                    _addRefKeyToTopologyItem(frames[i].m_oppositeLeftVertex, baseKey, true, data + 1);
                    _addRefKeyToTopologyItem(frames[i].m_baseLeftVertex, baseKey, true, data + 2);
                    _addRefKeyToTopologyItem(frames[i].m_face, baseKey, false, data + 1);
                }
                else
                {
                    _addRefKeyToTopologyItem(frames[i].m_base, baseKey, false, data + 3);
                    _addRefKeyToTopologyItem(frames[i].m_right, baseKey, true, data + 4);
                    _addRefKeyToTopologyItem(frames[i].m_opposite, baseKey, false, data + 1);
                    _addRefKeyToTopologyItem(frames[i].m_baseRightVertex, baseKey, true, data + 1);
                    _addRefKeyToTopologyItem(frames[i].m_oppositeRightVertex, baseKey, true, data + 2);
                    _addRefKeyToTopologyItem(frames[i].m_face, baseKey, false, data + 1);
                }

                data += 10;
            }

            return true;
        }

        /// <summary>
        /// Builds a frame from the bend edge's one side face. A three-edge face gives a cylinder
        /// frame whose left and right are the same edge. A four-edge face gives base, left, right
        /// and opposite, with left and right found through the oriented end vertices of the bend
        /// edge. Any other shape, or an ambiguous corner, returns false.
        /// </summary>
        private bool GetSideFrameParentSolid(MbCurveEdge BendEdge, out FaceFrame frame)
        {
            // Callers always get a non-null frame, even on failure.
            frame = new FaceFrame(0);

            if (BendEdge == null) return false;

            List<MbFace> parentSolids = BendEdge.GetSideFaces();

            if (parentSolids.Count != 1) return false;

            FaceFrame bendFrame = new FaceFrame(0);
            bendFrame.m_face = parentSolids[0];

            List<MbCurveEdge> edges = bendFrame.m_face.GetAllEdges();

            if (edges.Count != 4)
            {
                if (edges.Count == 3)
                {
                    bendFrame.m_isCylinder = true;
                    bendFrame.m_base = BendEdge;
                    // The side edge at the bend edge's begin vertex serves as both left and right;
                    // the remaining edge is the opposite.
                    bendFrame.m_left = edges.Where(n => !n.EqualsPtr(BendEdge)).ToList().Find(n => n.ContaintVertex(BendEdge.begVertex));
                    bendFrame.m_right = bendFrame.m_left;
                    bendFrame.m_opposite = edges.Where(n => !n.EqualsPtr(BendEdge)).Where(n => !n.EqualsPtr(bendFrame.m_left)).First();

                    frame = bendFrame;
                    return true;
                }

                return false;
            }

            // GetLeftRightVertex decides which end of the bend edge counts as left; everything
            // after depends on that orientation.
            if (!BendEdge.GetLeftRightVertex(out bendFrame.m_baseLeftVertex, out bendFrame.m_baseRightVertex)) 
                return false;

            edges = edges.Where(n => !n.EqualsPtr(BendEdge)).ToList();
            List<MbCurveEdge> correctEdges = edges.Where(n => n.begVertex.EqualsPtr(bendFrame.m_baseLeftVertex) || n.endVertex.EqualsPtr(bendFrame.m_baseLeftVertex)).ToList();

            if (correctEdges.Count != 1) 
                return false;

            bendFrame.m_left = correctEdges[0];
            // The far corners are the other ends of the left and right edges.
            bendFrame.m_oppositeLeftVertex = (MbVertex)bendFrame.m_left.GetOppositeVertexGeometry(bendFrame.m_baseLeftVertex);

            correctEdges = edges.Where(n => n.begVertex.EqualsPtr(bendFrame.m_baseRightVertex) || n.endVertex.EqualsPtr(bendFrame.m_baseRightVertex)).ToList();

            if (correctEdges.Count != 1)
                return false;

            bendFrame.m_right = correctEdges[0];
            bendFrame.m_oppositeRightVertex = (MbVertex)bendFrame.m_right.GetOppositeVertexGeometry(bendFrame.m_baseRightVertex);

            // After removing left and right, exactly one edge must remain as the opposite side.
            correctEdges = edges.Where(n => !n.EqualsPtr(bendFrame.m_left) && !n.EqualsPtr(bendFrame.m_right)).ToList();

            if (correctEdges.Count != 1)
                return false;

            bendFrame.m_base = BendEdge;
            bendFrame.m_opposite = correctEdges[0];

            frame = bendFrame;
            return true;
        }

        /// <summary>
        /// Builds a new key for an item: it starts from the item's topology kind under the current
        /// feature, appends the reuse of reuseKey and, only when data is above zero, appends data.
        /// Data 0 therefore gives the same key as no data. Returns null for a null or null-valued
        /// reuse key, which AddRefKey ignores.
        /// </summary>
        public static RefKeyFEV CreateReuseKey(MbTopologyItem item, RefKeyFEV reuseKey, uint data = 0)
        {
            if ((reuseKey == null) || (reuseKey.IsNull)) return null;

            RefKeyFEV newRefKey = new RefKeyFEV();
            RefKeyFEV.Topology topologyItem = item.MapToRefKeyTopology();

            newRefKey.InitByFeatureID(topologyItem);
            newRefKey.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);

            if (data > 0)
            {
                newRefKey.AppendData(data);
            }

            return newRefKey;
        }

        #endregion

        /// <summary>
        /// Holds one keyless item with its geometry, its kind and the candidate keys collected for
        /// it. Candidates collect here during the run and are read by StartAlgorithm.
        /// </summary>
        private class TopologyItemData
        {
            public MbTopologyItem m_item;
            public EntityGeometry m_geom;
            public itemType m_type;
            /// <summary>
            /// Set only by the first AddKey, so later additions cannot change whether the item is
            /// merged.
            /// </summary>
            public bool m_canBeMerdged;
            public readonly MbVertex m_vertex;
            public readonly MbCurveEdge m_curve;
            public readonly MbFace m_face;
            public List<RefKeyFEV> m_keys = new List<RefKeyFEV>();

            /// <summary>
            /// Cached, rounded curve length; -1 means not yet computed. For non-curve geometry it
            /// stays -1 and is tried again on each read.
            /// </summary>
            double m_edgeLength = -1;
            double EdgeLength
            {
                get
                {
                    if (m_edgeLength < 0)
                    {
                        var curve = m_geom.AsCurve();

                        if (curve != null)
                            m_edgeLength = Math.Round(curve.LengthOfCurve, 7);
                    }

                    return m_edgeLength;
                }
            }

            public enum itemType
            {
                face,
                edge,
                vertex
            }

            /// <summary>
            /// The kind follows the runtime type, vertex first. An item of none of the three types
            /// keeps the default kind, face.
            /// </summary>
            public TopologyItemData(MbTopologyItem item)
            {
                m_item = item;
                m_geom = item.GetEntityGeometry();

                m_vertex = item as MbVertex;
                m_curve = item as MbCurveEdge;
                m_face = item as MbFace;

                if (m_vertex != null)
                {
                    m_type = itemType.vertex;
                }
                else if (m_curve != null)
                {
                    m_type = itemType.edge;
                }
                else if (m_face != null)
                {
                    m_type = itemType.face;
                }
            }

            public void AddKey(RefKeyFEV key, bool canBeMerdged)
            {
                // проверка на наличие ключа в коллекции
                if (m_keys.Find(o => o == key) != null) return;

                // A repeated key (by ==) is skipped. If the first key came in non-mergeable, a
                // later mergeable one is still added, but the item stays non-mergeable.
                if (m_keys.Count == 0)
                    m_canBeMerdged = canBeMerdged;

                m_keys.Add(key);
            }

            /// <summary>
            /// Matches twin items of the same kind. The same item always matches. Two vertices
            /// match when their points compare equal with ==. Two edges match when their cached
            /// lengths differ by at most 1e-7 and their geometries overlap. Faces only match
            /// themselves.
            /// </summary>
            public bool Equals(TopologyItemData data)
            {
                if (m_type != data.m_type)
                    return false;

                // проверка id элементов на их равенство
                if (m_item.EqualsPtr(data.m_item)) return true;

                switch (m_type)
                {
                    case itemType.vertex:

                        // Uses the point type's == for the comparison, with no tolerance applied
                        // here.
                        return m_vertex.cartPoint == data.m_vertex.cartPoint;
                    case itemType.edge:

                        // The length check comes first as a cheap reject before the overlap test.
                        if (Math.Abs(EdgeLength - data.EdgeLength) > 1e-7)
                            return false;

                        return OverlapEdge(data.m_geom);

                    // Distinct faces never count as twins, so each face is merged alone.
                    case itemType.face:

                    default:
                        return false;
                }
            }

            /// <summary>
            /// False for anything but an edge; otherwise true when the overlap test at Tol3d
            /// reports Equal or CONTAINS, both judged from this edge's geometry against the
            /// argument.
            /// </summary>
            public bool OverlapEdge(EntityGeometry geom)
            {
                if (m_type != itemType.edge)
                    return false;

                EntityGeometry.GeomOverlappingStatus status = m_geom.CurvesOverlappingStatus(geom, Pelvira.Mc3D.Service.Tol3d);

                return (status == EntityGeometry.GeomOverlappingStatus.Equal ||
                     status == EntityGeometry.GeomOverlappingStatus.CONTAINS);
            }
        } // вспомогательный класс для данных топологии

        /// <summary>
        /// Four-sided cell of a frame: base and opposite edges, the left and right edges joining
        /// them, their four corners, the side face, and its position in the frame chain.
        /// </summary>
        private class FaceFrame
        {
            public MbVertex m_baseLeftVertex;
            public MbVertex m_baseRightVertex;
            public MbVertex m_oppositeLeftVertex;
            public MbVertex m_oppositeRightVertex;
            public MbCurveEdge m_left;
            public MbCurveEdge m_base;
            public MbCurveEdge m_right;
            public MbCurveEdge m_opposite;
            /// <summary>
            /// Doubles as the frame's list position in SheetFrames; CreateFrame assigns 0, 1, 2 in
            /// insertion order, and GetNotAssignFrames indexes m_frames with it.
            /// </summary>
            public int m_index;
            public MbFace m_face;
            /// <summary>
            /// True for the three-edge frames from GetSideFrameParentSolid, where left and right
            /// are the same edge and the corner vertices stay null.
            /// </summary>
            public bool m_isCylinder = false;

            public FaceFrame(int index)
            {
                m_index = index;
            }

            public bool ContainsCurveEdge(MbCurveEdge edge)
            {
                return m_base.EqualsPtr(edge) || m_opposite.EqualsPtr(edge);
            }

            public override string ToString()
            {
                return m_index.ToString();
            }
        }

        /// <summary>
        /// Keeps the frame chains of each sheet face crossed by bend edges. It shares out the
        /// frames between bends once all bends are known.
        /// </summary>
        private class FrameManager
        {
            public delegate bool AddRefKeyToFrames(List<FaceFrame> frames, bool positiveDirection);

            #region -- SheetFrame --

            /// <summary>
            /// The frame chain around one sheet face, plus the base and opposite edges of each bend
            /// found on it.
            /// </summary>
            private class SheetFrames
            {
                public delegate bool AddRefKeyToFrames(List<FaceFrame> frames, bool positiveDirection);

                private List<FaceFrame> m_frames = new List<FaceFrame>();
                /// <summary>
                /// Edges of the registered bend frames; a frame counts as a bend frame when its
                /// base is in this list.
                /// </summary>
                private List<MbCurveEdge> m_edges = new List<MbCurveEdge>();

                public SheetFrames(List<FaceFrame> frames, List<MbCurveEdge> edges)
                {
                    m_frames = frames;
                    m_edges = edges;
                }

                /// <summary>
                /// Finds the frame whose base and opposite are exactly these edges and, if found,
                /// records both as bend edges without duplicates. Returns null, and records
                /// nothing, when no frame matches.
                /// </summary>
                public FaceFrame GetFrame(MbCurveEdge topCurve, MbCurveEdge bottomCurve)
                {
                    FaceFrame frame = m_frames.Find(o => o.m_base.EqualsPtr(topCurve) && o.m_opposite.EqualsPtr(bottomCurve));

                    if (frame != null)
                    {
                        if (m_edges.Find(o => o.EqualsPtr(topCurve)) == null)
                        {
                            m_edges.Add(topCurve);
                        }

                        if (m_edges.Find(o => o.EqualsPtr(bottomCurve)) == null)
                        {
                            m_edges.Add(bottomCurve);
                        }
                    }

                    return frame;
                }
                /// <summary>
                /// Walks the circular chain from the given frame, one way or the other, and
                /// collects frames until it reaches an assigned one or has visited every other
                /// frame. With 6 frames, start 4 and nothing assigned, positive gives 5, 0, 1, 2, 3
                /// and negative gives 3, 2, 1, 0, 5.
                /// </summary>
                private List<FaceFrame> GetNotAssignFrames(bool[] frameAssignStatuses, int currentFrameIndex, bool positiveDirection)
                {
                    int countFrame = m_frames.Count;
                    List<FaceFrame> output = new List<FaceFrame>();

                    for (int i = 1; i < countFrame; i++)
                    {
                        // C# % keeps the sign, so (4 - 5) % 6 is -1; the next line turns it into
                        // 5.
                        int index = (currentFrameIndex + i * (positiveDirection ? 1 : -1)) % countFrame;

                        if (index < 0) index += countFrame;
                        // The walk stops at the first assigned frame, so the result is only the
                        // gap up to the next bend or already keyed frame.
                        if (frameAssignStatuses[index]) break;

                        output.Add(m_frames[index]);
                    }

                    return output;
                }
                /// <summary>
                /// Relies on m_index equalling list position, since these values are later used
                /// both as list indices and as start points.
                /// </summary>
                private List<int> GetBendFrameIndexes()
                {
                    return m_frames
                        .Where(o => m_edges.FindIndex(oo => oo.EqualsPtr(o.m_base)) >= 0)
                        .Select(o => o.m_index)
                        .ToList();
                }
                /// <summary>
                /// Shares out the unassigned frames between bends and keys them through the
                /// callback. A frame counts as assigned when it is a bend frame or its base already
                /// had a key on the solid; candidates collected in this run do not count. One bend
                /// keys the gaps on both sides. Several bends handle each consecutive pair,
                /// wrapping from the last to the first.
                /// </summary>
                public bool AddKeyOnBendReleaseParam(AddRefKeyToFrames OnAddRefKeyToFrames)
                {
                    int frameCount = m_frames.Count;

                    List<int> bendFrameIndexes = GetBendFrameIndexes();
                    int bendCount = bendFrameIndexes.Count;

                    bool[] frameAssignStatuses = new bool[frameCount];

                    for (int i = 0; i < frameCount; i++)
                    {
                        frameAssignStatuses[i] = bendFrameIndexes.Contains(m_frames[i].m_index)
                            || !SmUtils.GetRefKeyFEV(m_frames[i].m_base).IsNull;
                    }

                    // No registered bend frame means nothing to share out.
                    if (bendCount == 0) return true;

                    // Frames before the bend, walked backwards, take the key from their first
                    // frame's right edge (positive flag); frames after it take the key from the
                    // left edge. The callback's results are not checked in this branch.
                    if (bendCount == 1)
                    {
                        int bendFrameIndex = m_frames[bendFrameIndexes[0]].m_index;

                        var leftFrames = GetNotAssignFrames(frameAssignStatuses, bendFrameIndex, false);
                        OnAddRefKeyToFrames(leftFrames, true);

                        var rightFrames = GetNotAssignFrames(frameAssignStatuses, bendFrameIndex, true);
                        OnAddRefKeyToFrames(rightFrames, false);

                        return true;
                    }

                    // Each bend keys the gap after it, and the next bend keys the gap before it.
                    for (int i = 0; i < bendCount; i++)
                    {
                        int nextIndex = (i + 1) % bendCount;
                        int currentFrameIndex = m_frames[bendFrameIndexes[i]].m_index;
                        int nextFrameIndex = m_frames[bendFrameIndexes[nextIndex]].m_index;

                        List<FaceFrame> currentNotAssignedFrames = GetNotAssignFrames(frameAssignStatuses, currentFrameIndex, true);
                        List<FaceFrame> nextNotAssignesFrames = GetNotAssignFrames(frameAssignStatuses, nextFrameIndex, false);

                        // When both walks cover the same gap, each gives up its half nearest the
                        // other bend. With gap frames 1 to 4 between bends 0 and 5, middle is 2:
                        // forward keeps 1, 2 and backward keeps 4, 3. With an odd gap of 1 to 3,
                        // middle is 1: forward keeps 1, 2 and backward keeps 3, 2, so frame 2 gets
                        // candidates from both sides.
                        if (currentNotAssignedFrames.Except(nextNotAssignesFrames).Count() == 0)
                        {
                            if (currentNotAssignedFrames.Count != 0)
                            {
                                int middle = currentNotAssignedFrames.Count / 2;

                                for (int ii = 0; ii < middle; ii++)
                                {
                                    nextNotAssignesFrames.RemoveAt(nextNotAssignesFrames.Count - 1);
                                    currentNotAssignedFrames.RemoveAt(currentNotAssignedFrames.Count - 1);
                                }
                            }
                        }

                        // Frames reached walking back from the next bend use the positive flag, so
                        // they take the key from their first frame's right edge, the one shared
                        // with that bend's frame.
                        if (!OnAddRefKeyToFrames(nextNotAssignesFrames, true))
                        {
                            return false;
                        }

                        if (!OnAddRefKeyToFrames(currentNotAssignedFrames, false))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            #endregion

            #region -- FaceFrame --

            /// <summary>
            /// One entry per sheet face on which a bend was registered.
            /// </summary>
            private List<SheetFrames> m_sheetFrames = new List<SheetFrames>();
            /// <summary>
            /// Returns the frame for this base/opposite pair from an existing chain, or builds the
            /// chain for the pair's sheet face and looks the frame up there. The newly built chain
            /// is kept even when the lookup returns null.
            /// </summary>
            public FaceFrame InitialFrame(MbCurveEdge topCurve, MbCurveEdge bottomCurve, List<MbCurveEdge> edges)
            {
                foreach (SheetFrames frame in m_sheetFrames)
                {
                    FaceFrame bendFrame = frame.GetFrame(topCurve, bottomCurve);

                    if (bendFrame != null)
                        return bendFrame;
                }

                // The pair itself is the first recorded bend of the new chain.
                SheetFrames newFrames = new SheetFrames(CreateFrame(topCurve, bottomCurve, edges), new List<MbCurveEdge>() { topCurve, bottomCurve });

                m_sheetFrames.Add(newFrames);
                return newFrames.GetFrame(topCurve, bottomCurve);
            }

            /// <summary>
            /// Builds the frame chain of the sheet face that has the top edge, paired with the
            /// sheet face that has the bottom edge. It walks the top face's edges from the top
            /// edge, each step moving to the edge at the current right vertex. For each it finds
            /// the connecting edges at both corners and the bottom edge between their far ends. Any
            /// ambiguous step stops the walk and returns the frames built so far; invalid input
            /// returns an empty list.
            /// </summary>
            private List<FaceFrame> CreateFrame(MbCurveEdge TopCurveEdge, MbCurveEdge BottomCurveEdge, List<MbCurveEdge> edges)
            {
                List<FaceFrame> newFrames = new List<FaceFrame> { };

                if ((TopCurveEdge == null) || (BottomCurveEdge == null) || (TopCurveEdge.EqualsPtr(BottomCurveEdge))) return newFrames;

                // Each edge must have exactly one sheet face that already carries a key; these are
                // the faces whose outlines are matched.
                List<MbFace> top_faces = TopCurveEdge.GetSheetFaces().Where(n => !SmUtils.GetRefKeyFEV(n).IsNull).ToList();
                List<MbFace> bottom_faces = BottomCurveEdge.GetSheetFaces().Where(n => !SmUtils.GetRefKeyFEV(n).IsNull).ToList();

                if (top_faces.Count != 1 || bottom_faces.Count != 1)
                    return newFrames;

                List<MbCurveEdge> top_edges = top_faces[0].GetAllEdges();       // получение всех кромок текущей грани
                List<MbCurveEdge> bottom_edges = bottom_faces[0].GetAllEdges();

                List<MbVertex> topVertices = top_faces[0].GetAllVertices();      // получение всех вершин текущей грани
                List<MbVertex> bottomVertices = bottom_faces[0].GetAllVertices();

                //  проверка: кол-во вершин между гранями одинаково
                if (topVertices.Count != bottomVertices.Count)
                    return newFrames;

                // базовая линия, которая не связана с сгибом
                List<MbCurveEdge> unknownEdges = edges
                    .Where(n => topVertices.Find(m => m.IsEqualToGeometry(n.begVertex)) != null || topVertices.Find(m => m.IsEqualToGeometry(n.endVertex)) != null)
                    .Where(n => bottomVertices.Find(m => m.IsEqualToGeometry(n.begVertex)) != null || bottomVertices.Find(m => m.IsEqualToGeometry(n.endVertex)) != null)
                    .ToList();

                // The connecting edges found above have one end at a top face vertex and the other
                // at a bottom face vertex, compared by geometry.
                MbVertex leftVertex = null, rightVertex = null;
                MbCurveEdge nextEdge = TopCurveEdge;

                if (!nextEdge.GetLeftRightVertex(out leftVertex, out rightVertex)) return newFrames;

                // With no connecting edges, a single frame is built from the two edges alone; its
                // side edges and face stay null.
                if (unknownEdges.Count == 0)    // базовая случай. когда вертислярная грань плоская, без карманов или еще чего-либо
                {
                    FaceFrame frame = new FaceFrame(0);
                    newFrames.Add(frame);

                    frame.m_base = TopCurveEdge;
                    frame.m_baseLeftVertex = leftVertex;
                    frame.m_baseRightVertex = rightVertex;
                    frame.m_opposite = BottomCurveEdge;

                    // определение какая ближе из двух вершин нижней коромки 
                    // left bottom vertex
                    if (frame.m_baseLeftVertex.DistanceToPoint(BottomCurveEdge.begVertex.cartPoint) <
                        frame.m_baseLeftVertex.DistanceToPoint(BottomCurveEdge.endVertex.cartPoint))
                    {
                        // The bottom end nearer to the base's left vertex becomes the
                        // opposite-left corner.
                        frame.m_oppositeLeftVertex = BottomCurveEdge.begVertex;
                        frame.m_oppositeRightVertex = BottomCurveEdge.endVertex;
                    }
                    else
                    {
                        frame.m_oppositeLeftVertex = BottomCurveEdge.endVertex;
                        frame.m_oppositeRightVertex = BottomCurveEdge.begVertex;
                    }

                    return newFrames;
                }

                int frameIndex = 0;
                // Each pass builds one frame; frameIndex matches the list position, which
                // SheetFrames relies on.
                while (nextEdge != null)
                {
                    FaceFrame currentFrame = new FaceFrame(frameIndex);
                    newFrames.Add(currentFrame);

                    currentFrame.m_base = nextEdge;
                    currentFrame.m_baseLeftVertex = leftVertex;
                    currentFrame.m_baseRightVertex = rightVertex;

                    // The left side must be the only connecting edge at the left vertex; its far
                    // end becomes the opposite-left corner.
                    List<MbCurveEdge> correctEdges = unknownEdges.Where(n => n.begVertex.IsEqualToGeometry(leftVertex) || n.endVertex.IsEqualToGeometry(leftVertex)).ToList();

                    if (correctEdges.Count != 1)
                    {
                        return newFrames;
                    }

                    currentFrame.m_left = correctEdges[0];
                    currentFrame.m_oppositeLeftVertex = currentFrame.m_left.begVertex.IsEqualToGeometry(leftVertex)
                        ? currentFrame.m_left.endVertex
                        : currentFrame.m_left.begVertex;

                    correctEdges = unknownEdges.Where(n => n.begVertex.IsEqualToGeometry(rightVertex) || n.endVertex.IsEqualToGeometry(rightVertex)).ToList();

                    if (correctEdges.Count != 1)
                    {
                        return newFrames;
                    }

                    currentFrame.m_right = correctEdges[0];
                    currentFrame.m_oppositeRightVertex = currentFrame.m_right.begVertex.IsEqualToGeometry(rightVertex)
                        ? currentFrame.m_right.endVertex
                        : currentFrame.m_right.begVertex;

                    // The opposite edge is the bottom face edge touching both far corners; exactly
                    // one must exist.
                    correctEdges = bottom_edges
                        .Where(n => n.begVertex.IsEqualToGeometry(currentFrame.m_oppositeLeftVertex) || n.endVertex.IsEqualToGeometry(currentFrame.m_oppositeLeftVertex))
                        .Where(n => n.begVertex.IsEqualToGeometry(currentFrame.m_oppositeRightVertex) || n.endVertex.IsEqualToGeometry(currentFrame.m_oppositeRightVertex))
                        .ToList();

                    if (correctEdges.Count != 1)
                    {
                        return newFrames;
                    }

                    currentFrame.m_opposite = correctEdges[0];

                    // The frame's face is set only when the opposite edge has exactly one side
                    // face; otherwise it stays null.
                    List<MbFace> facesList = currentFrame.m_opposite.GetSideFaces();

                    if (facesList.Count == 1)
                    {
                        currentFrame.m_face = facesList[0];
                    }

                    //---- переход на следующую итерацию ------
                    top_edges.RemoveAll(n => n.EqualsPtr(nextEdge));

                    // Visited edges are removed, so the walk cannot turn back, and it ends once
                    // the loop of edges is used up.
                    if (top_edges.Count == 0) break;

                    // The next base is the remaining top edge at the right vertex. Several matches
                    // end the walk early; none ends it normally.
                    correctEdges = top_edges.Where(n => n.begVertex.IsEqualToGeometry(rightVertex) || n.endVertex.IsEqualToGeometry(rightVertex)).ToList();

                    if (correctEdges.Count > 1)
                    {
                        return newFrames;
                    }

                    if (correctEdges.Count == 0) break;

                    nextEdge = correctEdges[0];
                    leftVertex = rightVertex;
                    // The old right vertex becomes the next left vertex, so neighbouring frames
                    // share that corner and its connecting edge.
                    rightVertex = nextEdge.begVertex.IsEqualToGeometry(leftVertex) ? nextEdge.endVertex : nextEdge.begVertex;
                    frameIndex++;
                }

                return newFrames;
            }

            #endregion

            /// <summary>
            /// Stops at the first sheet chain whose callback reports failure.
            /// </summary>
            public bool AddKeyOnBendReleaseParam(AddRefKeyToFrames OnAddRefKeyToFrames)
            {
                foreach(var manager in m_sheetFrames)
                {
                    // The lambda adapts the outer delegate to the nested SheetFrames delegate
                    // type, which has the same signature but is a different type.
                    if (!manager.AddKeyOnBendReleaseParam((frames, positiveDirection) => OnAddRefKeyToFrames(frames, positiveDirection)))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Breaks one face into oriented edge chains around a base edge. These are the top edges
        /// overlapping the base, a left and a right side chain, and an opposite chain running from
        /// left to right. Each edge's start and end vertex in walk order is recorded. A top-face
        /// manager and a bottom-face manager are then paired to key the face itself and the walls
        /// between them.
        /// </summary>
        private class FaceFrameManager
        {
            public delegate bool KeyAssigned(MbTopologyItem item);
            public delegate void SetKey(MbTopologyItem item, RefKeyFEV key, bool canBeMerdged);

            private MbCurveEdge m_baseEdge;
            private MbVertex m_baseLeftVertex;
            private MbVertex m_baseRightVertex;
            private MbFace m_face;
            /// <summary>
            /// Set only when the constructor reaches its end. Any early return leaves it false, and
            /// the chains may then be partly filled.
            /// </summary>
            public bool isRedy = false;

            private List<MbCurveEdge> m_leftEdges = new List<MbCurveEdge>();
            private List<MbCurveEdge> m_topEdges = new List<MbCurveEdge>();
            private List<MbCurveEdge> m_rightEdges = new List<MbCurveEdge>();
            private List<MbCurveEdge> m_oppositeEdges = new List<MbCurveEdge>();

            /// <summary>
            /// Overlap results that count as lying on the same line as a reference edge.
            /// </summary>
            List<EntityGeometry.GeomOverlappingStatus> entityStatuses = new List<EntityGeometry.GeomOverlappingStatus>()
            {
                EntityGeometry.GeomOverlappingStatus.Equal,
                EntityGeometry.GeomOverlappingStatus.CONTAINS
            };

            /// <summary>
            /// Edge to [start, end] vertices in walk direction. Dictionary.Add throws on a repeated
            /// edge, so every chain must add each edge once.
            /// </summary>
            private Dictionary<MbCurveEdge, List<MbVertex>> orientedCurveEdges = new Dictionary<MbCurveEdge, List<MbVertex>>();

            /// <summary>
            /// Resolves the chains in a fixed order: orient the base edge, extend it through
            /// overlapping top edges at each end, pick the opposite edge as the one lying farthest
            /// from both extended ends, trace the side chains from those ends, and trace the
            /// opposite chain from the far end of the left side chain.
            /// </summary>
            public FaceFrameManager(MbCurveEdge baseEdge, MbVertex baseLeftEdgeVertex, MbFace baseFace)
            {
                m_baseEdge = baseEdge;

                // выбор только тех граней, которе равны базовой грани
                List<MbFace> baseEdgeFaces = baseEdge.GetFaces().Where(n => n.EqualsPtr(baseFace)).ToList();

                // The given face must be one of the base edge's faces; otherwise the manager stays
                // not ready.
                if (baseEdgeFaces.Count != 1) return;
                m_face = baseEdgeFaces[0];

                List<MbCurveEdge> extensionEdges = m_face.GetAllEdges().Where(n => !n.EqualsPtr(baseEdge)).ToList();

                // кромки расположенные параллельно верхней грани
                EntityGeometry baseGeometry = baseEdge.GetEntityGeometry();
                // Other edges of the face that overlap the base edge's geometry; they continue the
                // top line past the base edge's ends.
                m_topEdges = extensionEdges
                    .Where(n => entityStatuses.Contains(n.GetEntityGeometry().CurvesOverlappingStatus(baseGeometry, Pelvira.Mc3D.Service.Tol3d)))
                    .Select(n => n)
                    .ToList();

                // Fixes which end of the base edge is left, using the given vertex by geometry or
                // by nearest distance.
                UpdateVertices(baseLeftEdgeVertex);
                orientedCurveEdges.Add(baseEdge, new List<MbVertex> { m_baseLeftVertex, m_baseRightVertex });
                MbVertex leftVertex = m_baseLeftVertex;
                MbVertex rightVertex = m_baseRightVertex;

                if (m_topEdges.Count > 0)
                {
                    List<MbCurveEdge> startEdges = m_topEdges.Where(n => n.ContaintVertex(leftVertex)).ToList();

                    // More than one top edge at an end is ambiguous, and the manager stays not
                    // ready.
                    if (startEdges.Count > 1) { return; }

                    if (startEdges.Count == 1)
                    {
                        // The extension runs outward, so its start is the far end and its end is
                        // the shared vertex; the left end of the top line moves out to that far
                        // vertex.
                        MbVertex op = (MbVertex)startEdges[0].GetOppositeVertexPtr(leftVertex);
                        orientedCurveEdges.Add(startEdges[0], new List<MbVertex> { op, leftVertex });
                        leftVertex = op;
                    }

                    List<MbCurveEdge> endEdges = m_topEdges.Where(n => n.ContaintVertex(rightVertex)).ToList();

                    if (endEdges.Count > 1) { return; }

                    if (endEdges.Count == 1)
                    {
                        MbVertex op = (MbVertex)endEdges[0].GetOppositeVertexPtr(rightVertex);
                        orientedCurveEdges.Add(endEdges[0], new List<MbVertex> { op, rightVertex });
                        rightVertex = op;
                    }
                }

                // Ranks edges by their smaller distance to the two top ends and takes the largest.
                // For example, an edge 2 away from one end and 5 from the other scores 2 and loses
                // to an edge scoring 3. First throws if the face has no other edges.
                MbCurveEdge oppositeEdge = extensionEdges
                    .Select(n => new Tuple<double, MbCurveEdge>(Math.Min(n.DistanceToPoint(leftVertex.cartPoint), n.DistanceToPoint(rightVertex.cartPoint)), n))
                    .OrderByDescending(n => n.Item1)
                    .Select(n => n.Item2)
                    .First();

                // Other edges on the same line as the opposite edge join the opposite chain.
                List<MbCurveEdge> oppositeEdges = extensionEdges
                    .Where(n => !n.EqualsPtr(oppositeEdge))
                    .Where(n => entityStatuses.Contains(n.GetEntityGeometry().CurvesOverlappingStatus(oppositeEdge.GetEntityGeometry(), Pelvira.Mc3D.Service.Tol3d)))
                    .ToList();

                // The reference edge is left out of the overlap filter above and inserted here, so
                // it appears once. The chain walk below adds each edge it finds to
                // orientedCurveEdges, so each edge must appear only once.
                oppositeEdges.Insert(0, oppositeEdge);

                // кромки в внутря метода
                List<MbCurveEdge> sideStartEdges = extensionEdges
                    .Where(n => oppositeEdges.Count(m => m.EqualsPtr(n)) == 0)
                    .Where(n => m_topEdges.Count(m => m.EqualsPtr(n)) == 0)
                    .Select(n => n)
                    .ToList();

                // GetSideEdges removes the edges it uses from sideStartEdges, so the right chain
                // cannot reuse any left edge.
                m_leftEdges = GetSideEdges(sideStartEdges, leftVertex);
                
                m_rightEdges = GetSideEdges(sideStartEdges, rightVertex);

                // A face lacking either side chain cannot form a frame.
                if (m_leftEdges.Count == 0 || m_rightEdges.Count == 0)
                    return;

                // The far ends of the side chains; the opposite chain is traced starting from the
                // left one.
                MbVertex oppositeLeftVertex = orientedCurveEdges[m_leftEdges.Last()][1];
                MbVertex oppositeRightVertex = orientedCurveEdges[m_rightEdges.Last()][1];

                // Each step needs exactly one unused opposite edge at the current vertex, so
                // m_oppositeEdges ends up ordered from left to right.
                while (oppositeEdges.Count > 0)
                {
                    List<MbCurveEdge> side = oppositeEdges.Where(n => n.ContaintVertex(oppositeLeftVertex)).ToList();

                    if (side.Count != 1) { return; }

                    MbVertex opposite = (MbVertex)side[0].GetOppositeVertexPtr(oppositeLeftVertex);
                    m_oppositeEdges.Add(side[0]);
                    orientedCurveEdges.Add(side[0], new List<MbVertex> { oppositeLeftVertex, opposite });

                    oppositeLeftVertex = opposite;
                    oppositeEdges.Remove(side[0]);
                }

                isRedy = true;
            }

            /// <summary>
            /// Returns null for an edge that is not in any chain.
            /// </summary>
            public List<MbVertex> GetOrientedVertex(MbCurveEdge curve)
            {
                List<MbVertex> vertices = null;
                orientedCurveEdges.TryGetValue(curve, out vertices);
                return vertices;
            }
            /// <summary>
            /// Picks the base edge end matching the given vertex by geometry. If neither end
            /// matches, it takes the nearer one, with a tie going to the end vertex. A null vertex
            /// leaves both corners unset.
            /// </summary>
            private void UpdateVertices(MbVertex leftVertexGeometry)
            {
                if (leftVertexGeometry == null) return;

                if (m_baseEdge.begVertex.IsEqualToGeometry(leftVertexGeometry))
                {
                    m_baseLeftVertex = m_baseEdge.begVertex;
                    m_baseRightVertex = m_baseEdge.endVertex;
                }
                else if (m_baseEdge.endVertex.IsEqualToGeometry(leftVertexGeometry))
                {
                    m_baseLeftVertex = m_baseEdge.endVertex;
                    m_baseRightVertex = m_baseEdge.begVertex;
                }
                else
                {
                    double distanceToBeg = leftVertexGeometry.cartPoint.DistanceToPoint(m_baseEdge.begVertex.cartPoint);
                    double distanceToEnd = leftVertexGeometry.cartPoint.DistanceToPoint(m_baseEdge.endVertex.cartPoint);

                    if (distanceToBeg < distanceToEnd)
                    {
                        m_baseLeftVertex = m_baseEdge.begVertex;
                        m_baseRightVertex = m_baseEdge.endVertex;
                    }
                    else
                    {
                        m_baseLeftVertex = m_baseEdge.endVertex;
                        m_baseRightVertex = m_baseEdge.begVertex;
                    }
                }
            }
            /// <summary>
            /// Keys the walls between this face and the paired face. The order is: walls at the top
            /// extensions (data 100 plus adding), walls along the side chains (200 plus adding),
            /// then walls along the opposite chains (300 plus adding). processedCurves is shared,
            /// so later steps skip edges earlier ones used. The opposite edges with no shared wall
            /// form the next edge pair.
            /// </summary>
            public bool SetCommonKeys(FaceFrameManager frame, RefKeyFEV baseCurveKey, RefKeyFEV oppositeCurveKey, KeyAssigned onKeyAssigned, SetKey onSetKey, uint adding, out MbCurveEdge topCurve, out MbCurveEdge bottomCurve)
            {
                List<MbCurveEdge> processedCurves = new List<MbCurveEdge>();

                topCurve = null;
                bottomCurve = null;

                // Wall keys for top extensions are set only when this face has any.
                if ((m_topEdges.Count > 0))
                {
                    if (!SetAddingBaseSideKeys(frame, processedCurves, baseCurveKey, onSetKey, adding, true, onKeyAssigned))
                        return false;

                    if (!SetAddingBaseSideKeys(frame, processedCurves, baseCurveKey, onSetKey, adding, false, onKeyAssigned))
                        return false;
                }

                if (!SetSideKeys(frame, processedCurves, baseCurveKey, onSetKey, adding, true, onKeyAssigned))
                    return false;

                if (!SetSideKeys(frame, processedCurves, baseCurveKey, onSetKey, adding, false, onKeyAssigned))
                    return false;

                if (!SetOppositeKeys(frame, processedCurves, baseCurveKey, onSetKey, adding))
                    return false;

                // Opposite edges not consumed by a wall lead on to the next pair of faces.
                List<MbCurveEdge> unprocessedEdges = m_oppositeEdges.Where(n => processedCurves.Find(m => m.EqualsPtr(n)) == null).ToList();
                List<MbCurveEdge> unprocessedFrameEdges = frame.m_oppositeEdges.Where(n => processedCurves.Find(m => m.EqualsPtr(n)) == null).ToList();

                // Both faces must leave the same number of opposite edges unused; otherwise the
                // walk fails.
                if (unprocessedEdges.Count != unprocessedFrameEdges.Count)
                    return false;

                // The first unused pair continues the walk; with none left, both outputs stay null
                // and PresetRefKey stops.
                if (unprocessedEdges.Count > 0)
                {
                    topCurve = unprocessedEdges[0];
                    bottomCurve = unprocessedFrameEdges[0];
                }

                return true;
            }
            /// <summary>
            /// Keys the wall between the two top extensions on one side, but only when each face
            /// has exactly one at that corner. If these conditions fail it does nothing and still
            /// returns true.
            /// </summary>
            private bool SetAddingBaseSideKeys(FaceFrameManager frame, List<MbCurveEdge> processedCurves, RefKeyFEV key, SetKey onSetKey, uint adding, bool isLeft, KeyAssigned onKeyAssigned)
            {
                uint localAdding = 100;
                localAdding += adding;

                MbVertex thisVertex = isLeft ? m_baseLeftVertex : m_baseRightVertex;
                MbVertex frameVertex = isLeft ? frame.m_baseLeftVertex : frame.m_baseRightVertex;

                List<MbCurveEdge> thisEdges = m_topEdges.Where(n => n.ContaintVertex(thisVertex)).ToList();
                List<MbCurveEdge> frameEdges = frame.m_topEdges.Where(n => n.ContaintVertex(frameVertex)).ToList();

                if ((thisEdges.Count == frameEdges.Count) && (frameEdges.Count == 1))
                {
                    processedCurves.Add(thisEdges[0]);
                    processedCurves.Add(frameEdges[0]);

                    MbFace commonFace = GetCommonFace(thisEdges[0], frameEdges[0]);

                    if (commonFace != null)
                    {
                        // Left walls use +1 and right walls +9; with adding 10, the left wall face
                        // gets 111. Convert.ToUInt16 throws OverflowException above 65535.
                        onSetKey(commonFace, CreateReuseKey(commonFace, key, Convert.ToUInt16(localAdding + (isLeft ? 1 : 9))), false);

                        List<MbCurveEdge> commonEdges = commonFace.GetAllEdges()
                            .Where(n => processedCurves.Count(m => m.EqualsPtr(n)) == 0)
                            .ToList();

                        if (commonEdges.Count > 1)
                        {
                            // определение копнчной кромки
                            MbCurveEdge lastEdge = commonEdges.Find(n => n.ContaintVertex(thisVertex) && n.ContaintVertex(frameVertex));

                            // With more than one unused wall edge, the one joining the two base
                            // corners must exist, or the step fails.
                            if (lastEdge == null) return false;

                            // That edge is keyed only if nothing reached it yet, at 150 plus
                            // adding plus 9 for left or 1 for right; for example, 169 for left
                            // with adding 10.
                            if (!onKeyAssigned(lastEdge))
                                onSetKey(lastEdge, CreateReuseKey(lastEdge, key, Convert.ToUInt16(localAdding + 50 + (isLeft ? 9 : 1))), true);

                            processedCurves.Add(lastEdge);
                            commonEdges.Remove(lastEdge);
                        }

                        // Exactly one wall edge must remain; it gets the opposite offset to the
                        // wall face, for example 119 for the left wall with adding 10.
                        if (commonEdges.Count != 1) return false;

                        onSetKey(commonEdges[0], CreateReuseKey(commonEdges[0], key, Convert.ToUInt16(localAdding + (isLeft ? 9 : 1))), false);
                        processedCurves.Add(commonEdges[0]);
                    }
                }

                return true;
            }
            /// <summary>
            /// Keys the walls between matching side edges of the two faces, pairing them by
            /// position, so both chains must be the same length. The wall at position i gets
            /// 200+adding+i+3 on the left and +5 on the right. Its far edge gets the swapped
            /// offset, so with adding 0 and i 1 the left wall face gets 204 and its far edge 206.
            /// </summary>
            private bool SetSideKeys(FaceFrameManager frame, List<MbCurveEdge> processedCurves, RefKeyFEV key,  SetKey onSetKey, uint adding, bool isLeft, KeyAssigned onKeyAssigned)
            {
                uint localAdding = 200;
                localAdding += adding;

                List<MbCurveEdge> thisEdges = isLeft ? m_leftEdges : m_rightEdges;
                List<MbCurveEdge> frameEdges = isLeft ? frame.m_leftEdges : frame.m_rightEdges;

                MbVertex thisVertex = isLeft ? m_baseLeftVertex : m_baseRightVertex;
                MbVertex frameVertex = isLeft ? frame.m_baseLeftVertex : frame.m_baseRightVertex;

                // Unequal side chain lengths mean the faces do not correspond, and the walk fails.
                if (thisEdges.Count != frameEdges.Count) { return false; }

                for (int i = 0; i < frameEdges.Count; i++)
                {
                    processedCurves.Add(thisEdges[i]);
                    processedCurves.Add(frameEdges[i]);
                    
                    MbFace commonFace = GetCommonFace(thisEdges[i], frameEdges[i]);

                    if (commonFace != null)
                    {
                        RefKeyFEV commonkey = CreateReuseKey(commonFace, key, Convert.ToUInt16(localAdding + i + (isLeft ? 3 : 5)));                        
                        onSetKey(commonFace, commonkey, false);

                        List<MbCurveEdge> sharedEdges = commonFace.GetAllEdges()
                            .Where(n => processedCurves.Count(m => m.EqualsPtr(n)) == 0)
                            .ToList();

                        if (sharedEdges.Count > 1)
                        {
                            // The joining edge is searched at the base corners for every i, not at
                            // the corners of the i-th side edge.
                            MbCurveEdge lastEdge = sharedEdges.Find(n => n.ContaintVertex(thisVertex) && n.ContaintVertex(frameVertex));

                            if (lastEdge == null) return false;

                            if (!onKeyAssigned(lastEdge))
                                onSetKey(lastEdge, CreateReuseKey(lastEdge, key, Convert.ToUInt16(localAdding + 50 + (isLeft ? 9 : 1))), true);

                            processedCurves.Add(lastEdge);
                            sharedEdges.Remove(lastEdge);
                        }

                        // Exactly one wall edge must be left over after the joining edge is taken.
                        if (sharedEdges.Count != 1) return false;

                        RefKeyFEV k = CreateReuseKey(sharedEdges[0], key, Convert.ToUInt16(localAdding + i + (isLeft ? 5 : 3)));
                        onSetKey(sharedEdges[0], k, true);
                        processedCurves.Add(sharedEdges[0]);
                    }
                }

                return true;
            }
            /// <summary>
            /// Keys the walls between matching opposite edges, pairing them by chain position. Only
            /// pairs that share a face are marked processed; the rest are left for SetCommonKeys to
            /// continue from. Both chains must be non-empty and the same length.
            /// </summary>
            private bool SetOppositeKeys(FaceFrameManager frame, List<MbCurveEdge> processedCurves, RefKeyFEV key, SetKey onSetKey, uint adding)
            {
                uint localAdding = 300;
                localAdding += adding;

                List<MbCurveEdge> thisEdges = m_oppositeEdges;
                List<MbCurveEdge> frameEdges = frame.m_oppositeEdges;

                if (((thisEdges.Count != frameEdges.Count)) || (thisEdges.Count == 0))
                    return  false;

                for (int i = 0; i < m_oppositeEdges.Count; i++)
                {
                    MbFace sideFace = GetCommonFace(thisEdges[i], frameEdges[i]);

                    if (sideFace != null)
                    {
                        processedCurves.Add(thisEdges[i]);
                        processedCurves.Add(frameEdges[i]);

                        RefKeyFEV okey = CreateReuseKey(sideFace, key, Convert.ToUInt16(localAdding + i));
                        onSetKey(sideFace, okey, false);

                        List<MbCurveEdge> remainingEdges = sideFace.GetAllEdges().Where(n => processedCurves.Count(m => m.EqualsPtr(n)) == 0).ToList();

                        // установка ключа ребру в грани, который соединяет между собой две грани, которые совпадают по геометрии с базовой
                        if (remainingEdges.Count > 1)
                        {
                            // The walls' joining edge is found at the start vertices of the two
                            // opposite edges, as recorded when the chains were traced.
                            List<MbVertex> thisVertices = orientedCurveEdges[thisEdges[i]];
                            List<MbVertex> frameVertices = frame.orientedCurveEdges[frameEdges[i]];

                            MbCurveEdge sEdge = remainingEdges.Find(n => n.ContaintVertex(thisVertices[0]) && n.ContaintVertex(frameVertices[0]));

                            if (sEdge == null) return false;

                            // localAdding is at least 300, so i - 1 never goes below zero; with i
                            // 0 and adding 0 this edge gets 299.
                            RefKeyFEV _k = CreateReuseKey(sEdge, key, Convert.ToUInt16(localAdding + i - 1));
                            onSetKey(sEdge, _k, true);
                            processedCurves.Add(sEdge);
                            remainingEdges.Remove(sEdge);
                        }

                        // A remaining edge gets the same data as the wall face, for example 300
                        // for the first wall with adding 0.
                        if (remainingEdges.Count == 1)
                        {
                            RefKeyFEV _k = CreateReuseKey(remainingEdges[0], key, Convert.ToUInt16(localAdding + i));
                            onSetKey(remainingEdges[0], _k, false);
                            processedCurves.Add(remainingEdges[0]);
                        }
                    }
                }

                return true;
            }
            /// <summary>
            /// Returns the only face shared by both edges; none or several give null.
            /// </summary>
            private MbFace GetCommonFace(MbCurveEdge firstCurve, MbCurveEdge secondCurve)
            {
                if(firstCurve == null || secondCurve == null)
                    return null;

                List<MbFace> firstFaces = firstCurve.GetFaces();
                List<MbFace> secondFaces = secondCurve.GetFaces();

                List<MbFace> commonFaces = firstFaces.Where(n => secondFaces.FindAll(m => m.EqualsPtr(n)).Count > 0).ToList();

                if (commonFaces.Count == 1) return commonFaces[0];

                return null;
            }

            /// <summary>
            /// Keys this face and its own chains from key. Data offsets are added to adding: the
            /// face gets adding itself, left side edges adding+2+i, their far vertices adding+4+i,
            /// right side edges adding+7+i, their far vertices adding+6+i, and opposite edges
            /// adding+4+i. Edge and vertex keys are separate items, so equal numbers on different
            /// kinds do not collide. Expects the manager to be ready, because it indexes the first
            /// edge of each side chain.
            /// </summary>
            public bool SetKeys(RefKeyFEV key, SetKey onSetKey, uint adding)
            {
                if(onSetKey == null) return false;

                //---- кепка ------
                MbFace face = m_face;

                // With adding 0 no data is appended, so the first face's key differs from its
                // reuse source only by item kind and feature.
                RefKeyFEV frameKey = CreateReuseKey(m_face, key, adding);
                onSetKey(face, frameKey, false);

                // Base corners are keyed only on the first face, with 1 for left and 2 for right;
                // on later faces these vertices were already reached by the previous step.
                if (adding == 0)
                {
                    // вершины боковых рёбер
                    MbVertex lVertex = m_baseLeftVertex;
                    MbVertex rVertex = m_baseRightVertex;

                    RefKeyFEV lKey = CreateReuseKey(lVertex, key, adding + 1);
                    RefKeyFEV rKey = CreateReuseKey(rVertex, key, adding + 2);

                    onSetKey(lVertex, lKey, true);
                    onSetKey(rVertex, rKey, true);
                }

                // The side chain starts somewhere other than the base corner when a top extension
                // moved the left end outward; that start vertex is then keyed too.
                if (!orientedCurveEdges[m_leftEdges[0]][0].EqualsPtr(m_baseLeftVertex))
                {
                    MbVertex oppositeLeftVertex = orientedCurveEdges[m_leftEdges[0]][0];
                    onSetKey(oppositeLeftVertex, CreateReuseKey(oppositeLeftVertex, key, adding), true);
                }
                if (!orientedCurveEdges[m_rightEdges[0]][0].EqualsPtr(m_baseRightVertex))
                {
                    MbVertex oppositeRightVertex = orientedCurveEdges[m_rightEdges[0]][0];
                    onSetKey(oppositeRightVertex, CreateReuseKey(oppositeRightVertex, key, adding + 3), true);
                }

                //---- боковины -------

                // верхние рёбра
                for (int i = 0; i < m_topEdges.Count; i++)
                {
                    MbCurveEdge edge = m_topEdges[i];

                    if (adding == 0)    // если первая (базовая) рамка (как правило слой является stot-ом), то добавляем (Modify) ключам слои
                    {
                        // Instead of a reuse key, the top edges of the first face get a copy of
                        // the source key with i+1 modify steps, so the first top edge gets one
                        // step and the second two.
                        RefKeyFEV k = new RefKeyFEV(key);

                        for (int z = 0; z <= i; z++)
                            k.AppendModify();

                        onSetKey(edge, k, false);
                        continue;
                    }
                    else if (edge.ContaintVertex(m_baseLeftVertex))
                    {
                        RefKeyFEV k = CreateReuseKey(edge, key, Convert.ToUInt16(adding + 1));
                        onSetKey(edge, k, false);
                    }
                    else
                    {
                        RefKeyFEV k = CreateReuseKey(edge, key, Convert.ToUInt16(adding + 9));
                        onSetKey(edge, k, false);
                    }
                }

                // противоположные рёбра
                for (int i = 0; i < m_oppositeEdges.Count; i++)
                {
                    // With adding 10, the first opposite edge gets 14 and the second 15.
                    RefKeyFEV oKey = CreateReuseKey(m_oppositeEdges[i], key, Convert.ToUInt16(adding + i + 4));
                    onSetKey(m_oppositeEdges[i], oKey, false);

                    if (i > 0)
                    {
                        // Each opposite edge after the first also keys its start vertex, which
                        // joins it to the previous one: 8+i, so 19 for i 1 with adding 10.
                        RefKeyFEV k = CreateReuseKey(orientedCurveEdges[m_oppositeEdges[i]][0], key, Convert.ToUInt16(adding + 8 + i));
                        onSetKey(orientedCurveEdges[m_oppositeEdges[i]][0], k, false);
                    }
                }

                // боковые рёбра левыые рёбра
                for (int i = 0; i < m_leftEdges.Count; i++)
                {
                    // Side edges and their far vertices are mergeable, because the wall walk and
                    // frame keying can reach them again.
                    onSetKey(m_leftEdges[i], CreateReuseKey(m_leftEdges[i], key, Convert.ToUInt32(i + adding + 2)), true);
                    onSetKey(orientedCurveEdges[m_leftEdges[i]][1], CreateReuseKey(orientedCurveEdges[m_leftEdges[i]][1], key, Convert.ToUInt16(adding + 4 + i)), true);
                }

                // боковые рёбра правца
                for (int i = 0; i < m_rightEdges.Count; i++)
                {
                    MbCurveEdge edge = m_rightEdges[i];
                    // Right edges start at 7, so with adding 10 the first right edge gets 17 and
                    // its far vertex 16.
                    RefKeyFEV bKey = CreateReuseKey(edge, key, Convert.ToUInt32(i + adding + 7));
                    onSetKey(edge, bKey, true);

                    MbVertex opVertex = orientedCurveEdges[edge][1];
                    RefKeyFEV oKey = CreateReuseKey(opVertex, key, Convert.ToUInt16(adding + 6 + i));
                    onSetKey(opVertex, oKey, true);
                }

                return true;
            }

            /// <summary>
            /// Follows a chain from the vertex through the given edges, taking at each vertex the
            /// single edge touching it and recording its orientation. It stops when there are none
            /// or several. Edges taken are removed from the caller's list.
            /// </summary>
            private List<MbCurveEdge> GetSideEdges(List<MbCurveEdge> sideEdges, MbVertex vertex)
            {
                List<MbCurveEdge> orientedEdges = new List<MbCurveEdge>();

                MbVertex currentVertex = vertex;

                while (currentVertex != null)
                {
                    List<MbCurveEdge> edge = sideEdges.Where(n => n.ContaintVertex(currentVertex)).ToList();

                    // должна быть существовать только 1 кромка
                    if (edge.Count != 1) { break; }

                    // The edge is oriented from the vertex the walk reached to its far end, so
                    // element 1 is always the far end.
                    MbVertex opVertex = (MbVertex)edge[0].GetOppositeVertexPtr(currentVertex);
                    orientedCurveEdges.Add(edge[0], new List<MbVertex> { currentVertex, opVertex });
                    orientedEdges.Add(edge[0]);

                    // удаление найденной кромки из общего списка
                    sideEdges.Remove(edge[0]);

                    // The far end becomes the next search vertex; the removal above keeps the walk
                    // from stepping back along the same edge.
                    currentVertex = opVertex;
                }

                return orientedEdges;
            }
        }
    }
}
