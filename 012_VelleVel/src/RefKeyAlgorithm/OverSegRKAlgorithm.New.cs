/*
 * Assigns reference keys to the unkeyed edges, vertices and faces of a solid around a bend line,
 * then adds modify keys to the bend items around them. The constructor gathers every edge of the
 * created solid that has no key. StartAlgorithm then runs initialData, which splits those edges
 * into four-edge frames: a base edge on the bend line, two side edges and an opposite edge. Frames
 * are built first along the bend line and then on the bend faces those frames touch.
 * setKeysByBaseFrames derives each frame's keys from the soft key of its neighbouring face,
 * setKeysBaySideFacesWithoutKeys keys faces still missing one, and every collected modify item
 * then gets a side-dependent modify key; a failed step stops the run and reports a debug message.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using BelneNor;
using System.Collections.Generic;
using System.Linq;

#nullable disable

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class OverSegRKAlgorithm_New : RKAlgorithmBase
    {
        /// <summary>
        /// Either the first-side or the second-side bend modify type, cast to uint; it becomes the
        /// extra data of every modify key made at the end of _startAlgorithm.
        /// </summary>
        private uint m_refKeyModifyData;
        private MbLineSegment3D m_bendLine = new();
        /// <summary>
        /// Shared work list of edges without a key. Each EdgeFrame constructor removes the edges it
        /// claims, so the list must be empty after initialData for the run to go on.
        /// </summary>
        private List<MbCurveEdge> m_edgesToProcessing = new();
        /// <summary>
        /// Bend faces, their other edges, side edges and keyed vertices gathered by
        /// getModifyObjects; each of them gets a modify key as the last step.
        /// </summary>
        private List<MbTopologyItem> m_modifyitems = new();
        private List<EdgeFrame> m_baseFrames = new();
        private List<EdgeFrame> m_oppositeFrames = new();
        public OverSegRKAlgorithm_New(MbSolid solid, MbLineSegment3D bendLine, bool isFirstSide) : base(solid)
        {
            // With a null solid the constructor stops here and the edge list stays empty, so no
            // frame can be built later.
            if (solid == null)
                return;
            m_bendLine = bendLine;
            m_refKeyModifyData = isFirstSide ? (uint)Helper_RefKeyFEV.BendItemModifyType.EdgeFirstSide : (uint)Helper_RefKeyFEV.BendItemModifyType.EdgeSecondSide;
            CreatedSolid.GetEdges(m_edgesToProcessing);
            // Edges that already carry a key are dropped; what remains are the edges this
            // algorithm has to key.
            m_edgesToProcessing.RemoveAll(o => o.GetRefKeyFEV().IsNull == false);
        }
        private bool getModifyObjects()
        {
            if (m_edgesToProcessing == null || m_edgesToProcessing.Count == 0)
                return false;
            // Bend faces touching any unkeyed edge, deduplicated by native pointer so that a face
            // shared by several edges is listed once.
            List<MbFace> bendingFaces = m_edgesToProcessing.
                SelectMany(o => o.GetSheetFaces()).
                DistinctBy(o => o.MPtr).
                Where(o => o.IsBendFace()).
                ToList();
            m_modifyitems.AddRange(bendingFaces);
            // Edges of those bend faces that are not in the unkeyed work list.
            List<MbCurveEdge> sheetCurveEdges = bendingFaces.
                SelectMany(o => o.GetAllEdges()).
                DistinctBy(o => o.MPtr).
                Where(o => m_edgesToProcessing.Find(oo => oo.EqualsPtr(o)) == null).
                ToList();
            m_modifyitems.AddRange(sheetCurveEdges);
            // Faces that still lack a key; their edges, minus the work-list edges and the
            // bend-face edges already taken, are added as side edges.
            List<MbFace> edgesSideFaces = new List<MbFace>();
            CreatedSolid.GetFaces(edgesSideFaces);
            edgesSideFaces.RemoveAll(o => o.GetRefKeyFEV().IsNull == false);
            List<MbCurveEdge> sideEdges = edgesSideFaces.
                SelectMany(o => o.GetAllEdges()).
                DistinctBy(o => o.MPtr).
                Where(o => m_edgesToProcessing.Find(oo => oo.EqualsPtr(o)) == null).
                Where(o => sheetCurveEdges.Find(oo => oo.EqualsPtr(o)) == null).
                ToList();
            m_modifyitems.AddRange(sideEdges);
            // Only vertices of the bend-face edges that already have a key are kept.
            List<MbVertex> etalonVertices = sheetCurveEdges.
                SelectMany(o => o.GetVertices()).
                DistinctBy(o => o.MPtr).
                Where(o => o.GetRefKeyFEV().IsNull == false).
                ToList();
            m_modifyitems.AddRange(etalonVertices);
            return true;
        }
        private bool initialData()
        {
            // Each frame claims exactly four unkeyed edges (base, two sides, opposite), so any
            // other count cannot be split into frames. Example: 8 edges can give two frames, while
            // 10 are rejected here.
            if (m_edgesToProcessing.Count % 4 != 0)
            {
                McContext.DebugOutputMessage($"OverSegRKAlgorithm_New не смог назначить ключи. Количество ребер без ключей не кратно 4ем.", McContext.DebugMessageTypeEnum.Error);
                return false;
            }
                
            // Runs before any frame is built, so the modify items come from the full unkeyed edge
            // list; its false result on an empty list does not stop this method.
            getModifyObjects();
            LineSeg3d bendSegment = SmUtils.ConvertToCurve3d(m_bendLine) as LineSeg3d;

            List<EdgeFrame> baseFrames = new List<EdgeFrame>();
            List<EdgeFrame> oppositeFrames = new List<EdgeFrame>();

            // Base edges are the unkeyed edges that overlap the bend line.
            List<MbCurveEdge> baseSegmentEdges = m_edgesToProcessing.Where(x => x.IsOverlapWithSegment(m_bendLine)).ToList();
            if (baseSegmentEdges.Count == 0)
                return false;
            // Sorting by the bend-line parameter of each edge's begin vertex turns the loop index
            // into a position along the bend. Example: begin vertices at parameters 0.7 and 0.2
            // get positions 1 and 0.
            if (baseSegmentEdges.Count > 1)
                baseSegmentEdges = baseSegmentEdges.OrderBy(o => bendSegment.ParamOf(SmUtils.ConvertToPoint3d((o as MbEdge).begVertex.cartPoint), Service.Tol3d)).ToList();

            for (int i = 0, iCount = baseSegmentEdges.Count; i < iCount; ++i)
            {
                // The constructor removes the base edge and the three edges it pairs with from
                // m_edgesToProcessing, so later frames and the leftover check see only unclaimed
                // edges.
                EdgeFrame base_frame = new EdgeFrame(baseSegmentEdges[i], bendSegment, ref m_edgesToProcessing, i, false);
                if (base_frame.m_isOk == false)
                {
                    McContext.DebugOutputMessage($"OverSegRKAlgorithm_New не смог назначить ключи. Не удалось построить рамку по базовому ребру.", McContext.DebugMessageTypeEnum.Error);
                    return false;
                }
                    
                baseFrames.Add(base_frame);
            }
            // Unclaimed edges lying on the bend faces of the base frames become the base edges of
            // the opposite frames; this list is taken once, before those frames remove edges.
            List<MbFace> facesWithFrames = baseFrames.Select(o => o.m_bendFace).ToList();
            List<MbCurveEdge> facesEdges = facesWithFrames.SelectMany(o => o.GetAllEdges()).ToList();
            List<MbCurveEdge> oppositeFramesEdges = m_edgesToProcessing.FindAll(o => facesEdges.Find(oo => oo.EqualsPtr(o)) != null).ToList();

            for (int i = 0, iCount = oppositeFramesEdges.Count; i < iCount; ++i)
            {
                // Marked as opposite, which changes Side and the item types used in setKeys; the
                // index is the position in this list, not an order along the bend.
                EdgeFrame base_frame = new EdgeFrame(oppositeFramesEdges[i], bendSegment, ref m_edgesToProcessing, i, true);
                if (base_frame.m_isOk == false)
                {
                    McContext.DebugOutputMessage($"OverSegRKAlgorithm_New не смог назначить ключи. Не удалось построить рамку по базовому ребру.", McContext.DebugMessageTypeEnum.Error);
                    return false;
                }

                oppositeFrames.Add(base_frame);
            }

            m_baseFrames = baseFrames;
            m_oppositeFrames = oppositeFrames;

            // Every unkeyed edge must have been claimed by some frame; leftovers mean the topology
            // did not match the frame pattern.
            if (m_edgesToProcessing.Count > 0)
            {
                McContext.DebugOutputMessage($"OverSegRKAlgorithm_New не смог назначить ключи. Обработаны не все ребра.", McContext.DebugMessageTypeEnum.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// offsetDataIndex 0 gives data 1 and 2 for the base-frame edge keys, and 2 gives 3 and 4
        /// for the opposite frames, so the four kinds of edge key stay distinct.
        /// </summary>
        private void setKeysByBaseFrames(List<EdgeFrame> frames, uint offsetDataIndex)
        {
            if (frames == null || frames.Count == 0)
                return;

            // Frames are grouped by the soft key of their neighbouring face, with equality decided
            // by RefKeyFEV. GroupBy keeps list order inside a group, so base frames stay sorted
            // along the bend. Each group gets one base and one opposite edge key, each split into
            // as many keys as the group has frames, and frame i takes key i. The Side of the
            // group's first frame is used for the whole group, and a false result from setKeys
            // does not stop the loop.
            foreach (KeyValuePair<RefKeyFEV, List<EdgeFrame>> kvp in frames.GroupBy(o => o.m_faceSoftRefKey).ToDictionary(n => n.Key, n => n.ToList()))
            {
                RefKeyFEV face_sk = kvp.Key;
                int frames_count = kvp.Value.Count;
                RefKeyFEV baseKeysFev_base = Helper_RefKeyFEV.CreateKey(RefKeyFEV.Topology.EDGE, face_sk, new List<uint> { kvp.Value[0].Side, 1 + offsetDataIndex });
                RefKeyFEV baseKeysFev_opposite = Helper_RefKeyFEV.CreateKey(RefKeyFEV.Topology.EDGE, face_sk, new List<uint> { kvp.Value[0].Side, 2 + offsetDataIndex });
                List<RefKeyFEV> base_keys = Helper_RefKeyFEV.GenerateSplitKeys(baseKeysFev_base, frames_count);
                List<RefKeyFEV> opposite_keys = Helper_RefKeyFEV.GenerateSplitKeys(baseKeysFev_opposite, frames_count);

                for (int i = 0; i < frames_count; ++i)
                    kvp.Value[i].setKeys(base_keys[i], opposite_keys[i], SetRefKeyToTopologyElement);
            }
        }
        /// <summary>
        /// Walks the distinct edges of the base frames' bend faces after the frame keys are set.
        /// Each such edge must by now have a key and two faces. Where exactly one of the two faces
        /// lacks a key, that face gets a key made from it and the edge key. Where both have keys
        /// the edge is skipped, and where neither has one the method fails.
        /// </summary>
        private bool setKeysBaySideFacesWithoutKeys()
        {
            //Поиск граней без ключей. Грани между смежными 
            List<MbFace> faces = new List<MbFace>();
            faces.AddRange(m_baseFrames.Select(o => o.m_bendFace));
            List<MbCurveEdge> edgesOfSideFaces = faces.DistinctBy(o => o.MPtr).
                ToList().
                SelectMany(o => o.GetAllEdges()).
                DistinctBy(o => o.MPtr).
                ToList();
            foreach (MbCurveEdge edgeOfFace in edgesOfSideFaces)
            {
                RefKeyFEV faceEdgeKey = edgeOfFace.GetRefKeyFEV();
                if (faceEdgeKey.IsNull)
                    return false;

                MbFace face1 = edgeOfFace.faceMinus;
                MbFace face2 = edgeOfFace.facePlus;
                if (face1 == null || face2 == null)
                    return false;
                // refkey1 belongs to facePlus and refkey2 to faceMinus, so the branch below keys
                // face2 when refkey1 is null and face1 otherwise.
                RefKeyFEV refkey1 = face2.GetRefKeyFEV();
                RefKeyFEV refkey2 = face1.GetRefKeyFEV();
                if (refkey1.IsNull && refkey2.IsNull)
                    return false;
                if (refkey1.IsNull == false && refkey2.IsNull == false)
                    continue;

                RefKeyFEV faceSoftKey;
                RefKeyFEV rk;
                if (refkey1.IsNull == true)
                {
                    faceSoftKey = Helper_RefKeyFEV.CreateKey(face2, faceEdgeKey);
                    if (SetRefKeyToTopologyElement(faceSoftKey, face2, true) == false)
                        return false;
                }
                else
                {
                    rk = Helper_RefKeyFEV.CreateKey(face1, faceEdgeKey);
                    if (SetRefKeyToTopologyElement(rk, face1, true) == false)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The order matters: frames must exist before keys are set, edge keys must exist before
        /// side faces derive keys from them, and modify keys come last.
        /// </summary>
        private bool _startAlgorithm()
        {
            if (initialData() == false)
                return false;

            setKeysByBaseFrames(m_baseFrames, 0);
            setKeysByBaseFrames(m_oppositeFrames, 2);
            if (setKeysBaySideFacesWithoutKeys() == false)
                return false;

            // Items for which CreateModifyKey gives null or a null key are skipped; only a failed
            // set aborts the loop.
            foreach (MbTopologyItem item in m_modifyitems)
            {
                RefKeyFEV itemRK = Helper_RefKeyFEV.CreateModifyKey(item, m_refKeyModifyData);
                if (itemRK != null 
                    && !itemRK.IsNull 
                    && SetRefKeyToTopologyElement(itemRK, item) == false)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Failures are not thrown but reported through a debug message about this instance.
        /// </summary>
        protected override void StartAlgorithm()
        {
            if (_startAlgorithm() == false)
                SmUtils.SendDebugOutputMessage(this);
        }
        /// <summary>
        /// One loop of unkeyed edges next to a bend face: a base edge, the side edges at its two
        /// ends, the opposite edge joining their far vertices, and the four corner vertices.
        /// </summary>
        private class EdgeFrame
        {
            /// <summary>
            /// Set to true only as the last step of a fully successful constructor; setKeys does
            /// nothing while it is false.
            /// </summary>
            public readonly bool m_isOk = false;
            public readonly bool m_isOpposite;
            private readonly uint m_segmentPosition = new();
            private readonly bool m_isLeftOfBend = false;
            private MbCurveEdge m_baseEdge;
            private MbCurveEdge m_oppositeEdge;
            private MbCurveEdge m_startSideEdge;
            private MbCurveEdge m_endSideEdge;
            private MbVertex m_baseStartVertex;
            private MbVertex m_baseEndVertex;
            private MbVertex m_OppositeStartVertex;
            private MbVertex m_OppositeEndVertex;
            public readonly MbFace m_bendFace;
            /// <summary>
            /// Soft form of the key of the single non-bend face next to the base edge; every key of
            /// the frame is derived from it.
            /// </summary>
            public readonly RefKeyFEV m_faceSoftRefKey;
            /// <summary>
            /// Combines the bend side with the opposite flag to pick one bend item type; it is the
            /// first data value of every key this frame makes.
            /// </summary>
            public uint Side {
                get
                {
                    if (m_isLeftOfBend)
                    {
                        if (m_isOpposite)
                            return (uint)Helper_RefKeyFEV.BendItemType.OppositeLeft;
                        return (uint)Helper_RefKeyFEV.BendItemType.BaseLeft;
                    }
                    else
                    {
                        if (m_isOpposite)
                            return (uint)Helper_RefKeyFEV.BendItemType.BaseRight;
                        return (uint)Helper_RefKeyFEV.BendItemType.OppositeRight;
                    }
                }
            }
                
            public EdgeFrame(MbCurveEdge baseEdge, LineEnt3d edgeBend, ref List<MbCurveEdge> edgesWithoutRefkey, int position, bool isOpposite)
            {
                // Any null or empty input leaves m_isOk false.
                if (baseEdge == null || edgeBend == null || edgesWithoutRefkey == null || edgesWithoutRefkey.Count == 0)
                    return;
                m_segmentPosition = (uint)position;
                m_isOpposite = isOpposite;
                m_baseEdge = baseEdge;
                List<MbFace> faces = m_baseEdge.GetFaces();
                m_bendFace = faces.Find(o => o.IsBendFace());
                if (m_bendFace == null)
                    return;
                faces.RemoveAll(o => o.EqualsPtr(m_bendFace));
                // The base edge must border exactly one face besides the bend face.
                if (faces.Count != 1)
                    return;
                m_faceSoftRefKey = faces[0].GetRefKeyFEV();
                if (m_faceSoftRefKey.IsNull)
                    return;
                m_faceSoftRefKey = m_faceSoftRefKey.SoftKey();
                // The frame counts as left of the bend when the bend face lies on the edge's plus
                // side.
                m_isLeftOfBend = m_baseEdge.facePlus.EqualsPtr(m_bendFace);

                // Endpoint parameters on the bend line order the vertices so that start is the one
                // with the smaller parameter. Example: 0.8 at the begin vertex and 0.2 at the end
                // vertex make endVertex the start. Equal parameters give no direction and fail the
                // frame.
                double baseBegParam = edgeBend.ParamOf(SmUtils.ConvertToPoint3d(baseEdge.begVertex.cartPoint), Service.Tol3d);
                double baseEndParam = edgeBend.ParamOf(SmUtils.ConvertToPoint3d(baseEdge.endVertex.cartPoint), Service.Tol3d);
                if (baseBegParam == baseEndParam)
                    return;
                
                if (baseBegParam < baseEndParam)
                {
                    m_baseStartVertex = baseEdge.begVertex;
                    m_baseEndVertex = baseEdge.endVertex;
                }
                else
                {
                    m_baseStartVertex = baseEdge.endVertex;
                    m_baseEndVertex = baseEdge.begVertex;
                }

                // The base edge leaves the work list before the side-edge searches so that it is
                // not found as its own neighbour; this removal stays even if a later check fails.
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_baseEdge));
                //Ищем ребро, которое примыкает к начальной вершине базового ребра
                List<MbCurveEdge> begSideEdges = edgesWithoutRefkey.FindAll(o => o.ContaintVertex(m_baseStartVertex));
                // Exactly one unclaimed edge must meet each end of the base edge.
                if (begSideEdges.Count != 1)
                    return;
                //Ищем ребро, котороее примыкает к конечной вершине базового ребра
                List<MbCurveEdge> endSideEdges = edgesWithoutRefkey.FindAll(o => o.ContaintVertex(m_baseEndVertex));
                if (endSideEdges.Count != 1)
                    return;

                m_startSideEdge = begSideEdges[0];
                m_endSideEdge = endSideEdges[0];
                //Получаем вершины, не совпадающие с базовыми вершинами у боковых ребер
                m_OppositeStartVertex = m_startSideEdge.GetOppositeVertexPtr(m_baseStartVertex);
                m_OppositeEndVertex = m_endSideEdge.GetOppositeVertexPtr(m_baseEndVertex);

                //Находим ребро, которое пересекает рамку с противоположной стороны
                m_oppositeEdge = edgesWithoutRefkey.Find(o => o.ContaintVertex(m_OppositeStartVertex) && o.ContaintVertex(m_OppositeEndVertex));
                // Without an edge joining both far vertices the loop does not close and the frame
                // fails, with the side edges still in the list.
                if (m_oppositeEdge == null)
                    return;

                // Only now, with the whole loop found, are the other three edges claimed.
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_startSideEdge));
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_endSideEdge));
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_oppositeEdge));
                m_isOk = true;
            }
            /// <summary>
            /// Builds four vertex keys and two side-edge keys from the face soft key, with data
            /// side, segment position and an item type chosen by m_isOpposite. It then sets the
            /// given base and opposite edge keys and these six in a fixed order, edges before
            /// vertices. The first failed set returns false and leaves the earlier keys in place.
            /// </summary>
            public bool setKeys(RefKeyFEV baseKey, RefKeyFEV oppositeKey, SetRefKeyToTopologyElement doSetKey)
            {
                if (m_isOk == false || baseKey == null || oppositeKey == null || baseKey.IsNull || oppositeKey.IsNull || doSetKey == null)
                    return false;
                uint side = Side;

                RefKeyFEV refkeyVertexBaseStart = Helper_RefKeyFEV.CreateKey(m_baseStartVertex, m_faceSoftRefKey, new List<uint> { side, m_segmentPosition, m_isOpposite ? (uint)Helper_RefKeyFEV.BendFrameItemType.OppositeRightCurveStart : (uint)Helper_RefKeyFEV.BendFrameItemType.BaseRightCurveStart});
                RefKeyFEV refkeyVertexBaseEnd = Helper_RefKeyFEV.CreateKey(m_baseEndVertex, m_faceSoftRefKey, new List<uint> { side, m_segmentPosition, m_isOpposite ? (uint)Helper_RefKeyFEV.BendFrameItemType.OppositeRightCurveEnd : (uint)Helper_RefKeyFEV.BendFrameItemType.BaseRightCurveEnd });
                RefKeyFEV refkeyVertexUnbaseStart = Helper_RefKeyFEV.CreateKey(m_OppositeStartVertex, m_faceSoftRefKey, new List<uint> { side, m_segmentPosition, m_isOpposite ? (uint)Helper_RefKeyFEV.BendFrameItemType.OppositeLeftCurveStart : (uint)Helper_RefKeyFEV.BendFrameItemType.BaseLeftCurveStart });
                RefKeyFEV refkeyVertexUnbaseEnd = Helper_RefKeyFEV.CreateKey(m_OppositeEndVertex, m_faceSoftRefKey, new List<uint> { side, m_segmentPosition, m_isOpposite ? (uint)Helper_RefKeyFEV.BendFrameItemType.OppositeLeftCurveEnd : (uint)Helper_RefKeyFEV.BendFrameItemType.BaseLeftCurveEnd });

                RefKeyFEV refkeyStartSideEdge = Helper_RefKeyFEV.CreateKey(m_startSideEdge, m_faceSoftRefKey, new List<uint> { side, m_segmentPosition, m_isOpposite ? (uint)Helper_RefKeyFEV.BendFrameItemType.OppositeRight : (uint)Helper_RefKeyFEV.BendFrameItemType.BaseRight});
                RefKeyFEV refkeyEndSideEdge = Helper_RefKeyFEV.CreateKey(m_endSideEdge, m_faceSoftRefKey, new List<uint> { side, m_segmentPosition, m_isOpposite ? (uint)Helper_RefKeyFEV.BendFrameItemType.OppositeLeft : (uint)Helper_RefKeyFEV.BendFrameItemType.BaseLeft });

                //Установка ключей
                if (doSetKey(baseKey, m_baseEdge) == false)
                    return false;
                if (doSetKey(oppositeKey, m_oppositeEdge) == false)
                    return false;

                if (doSetKey(refkeyStartSideEdge, m_startSideEdge) == false)
                    return false;
                if (doSetKey(refkeyEndSideEdge, m_endSideEdge) == false)
                    return false;

                if (doSetKey(refkeyVertexBaseStart, m_baseStartVertex) == false)
                    return false;
                if (doSetKey(refkeyVertexBaseEnd, m_baseEndVertex) == false)
                    return false;
                if (doSetKey(refkeyVertexUnbaseStart, m_OppositeStartVertex) == false)
                    return false;
                if (doSetKey(refkeyVertexUnbaseEnd, m_OppositeEndVertex) == false)
                    return false;
                return true;
            }
            /// <summary>
            /// Signature of the key setter passed in from the outer algorithm; the optional flag
            /// defaults to true, so two-argument calls use that.
            /// </summary>
            public delegate bool SetRefKeyToTopologyElement(RefKeyFEV refKey, MbTopologyItem element, bool bAllowThrowException = true);
        }
    }
}
