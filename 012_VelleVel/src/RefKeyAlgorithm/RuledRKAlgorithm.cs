/*
 * Builds a reference key for each face, edge and vertex of a solid whose sheet faces form two
 * equal chains, and ties those keys to the segment indexes of one or two sketch profiles. The
 * constructor indexes the solid's faces and edges and reads the profiles. StartAlgorithm then
 * finds a start vertex and side edge, and walks from the start cap face through alternating frames
 * (rings of four edges and four vertices) and blocks (the four faces and four edges between two
 * frames) until it reaches a closing face. Keys are created per cap, frame and block; items of one
 * segment then get split keys, and the map is applied through the base class. The intermediate
 * data lives in instance fields that these steps share.
 */
using VelleVel.Extensions;
using BelneNor;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Mc3D.Entities;
using Pelvira.Mc3D.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Алгоритм для создания ключей линейчатой поверхности на основе скетч-контуров.
    /// </summary>
    internal class RuledRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Key chosen for each topology item. SetTopologyAndKeys fills it and StartAlgorithm hands
        /// each pair to the base class. Entries are added with Add, so an item that reaches it
        /// twice (under the dictionary's equality for MbTopologyItem) throws ArgumentException.
        /// </summary>
        private Dictionary<MbTopologyItem, RefKeyFEV> m_topologyKeys = new Dictionary<MbTopologyItem, RefKeyFEV>();
        /// <summary>
        /// Null only when a constructor returned early. Later steps read it without a null check
        /// and rely on ComputeData failing first on the empty face list.
        /// </summary>
        private ProfileData? m_baseProfileData;
        /// <summary>
        /// Null when only one profile was given. The segment-index and split-key steps then reuse
        /// the base side's indexes for the opposite side.
        /// </summary>
        private ProfileData? m_oppositeProfileData;
        /// <summary>
        /// Frames in walk order, from the frame on the start cap face to the frame on the closing
        /// face. Neighbouring frames are linked through their BlockData.
        /// </summary>
        private List<FrameData> m_frames = new List<FrameData>();
        /// <summary>
        /// One entry per solid face. m_index is the face's position in the list GetFaces returned,
        /// and edge data refers to faces by that number.
        /// </summary>
        private List<FaceData> m_faces = new List<FaceData>();
        /// <summary>
        /// One entry per solid edge. m_index is the edge's position in the list GetEdges returned,
        /// and faces refer to edges by that number.
        /// </summary>
        private List<EdgeData> m_edges = new List<EdgeData>();
        /// <summary>
        /// When set, GetOverlapedEdgeIndex lets a line edge match a sketch arc it touches, and
        /// GetMinDistanceToArcSketch refuses multi-face chains on a profile of several segments.
        /// </summary>
        private bool m_isSegmentation = false;
        /// <summary>
        /// Length added as a parameter shift when an arc edge is matched to a sketch arc in
        /// GetOverlapedEdgeIndex.
        /// </summary>
        private double m_offset = 0;

        /// <summary>
        /// Конструктор, где на вход подается скетч-контур.
        /// </summary>
        /// <param name="solid">Тело.</param>
        /// <param name="baseSketchProfile">Скетч-контур.</param>
        public RuledRKAlgorithm(MbSolid solid, ProfileContainer? baseSketchProfile, double offset, bool segmentation) :
            base(solid)
        {
            // A missing input leaves every list empty and both profiles null.
            if (solid == null || baseSketchProfile == null)
                return;

            // Only the base profile is given here, so m_oppositeProfileData stays null and the
            // opposite side takes its segment indexes from the base side.
            InitialData(solid, baseSketchProfile.GetProfile(), null, offset, segmentation);
        }

        /// <summary>
        /// Конструктор, где на вход подается контейнер профилей.
        /// </summary>
        /// <param name="solid">Тело.</param>
        /// <param name="baseSketchProfile">Базовый профиль.</param>
        /// <param name="oppositeSketchProfile">Противоположный профиль.</param>
        public RuledRKAlgorithm(MbSolid solid, ProfileContainer? baseSketchProfile, ProfileContainer? oppositeSketchProfile, double offset, bool segmentation) :
            base(solid)
        {
            // All three inputs are required here; if any is missing, nothing is built.
            if (solid == null || baseSketchProfile == null || oppositeSketchProfile == null)
                return;

            InitialData(solid, baseSketchProfile.GetProfile(), oppositeSketchProfile.GetProfile(), offset, segmentation);
        }

        /// <summary>
        /// Старт алгоритма.
        /// </summary>
        protected override void StartAlgorithm()
        {
            // ComputeData must run first because it fills m_frames, which SetTopologyAndKeys
            // reads. A failure at either stage applies no key at all.
            if (!ComputeData())
                return;

            if (!SetTopologyAndKeys())
                return;

            // Keys reach the solid only after the whole map is built, so the split keys set near
            // the end have already replaced the first keys.
            foreach (var item in m_topologyKeys)
                SetRefKeyToTopologyElement(item.Value, item.Key, true);
        }

        /// <summary>
        /// Начальные данные для вычисления.
        /// </summary>
        /// <param name="solid">Тело.</param>
        /// <param name="baseProfile">Профиль с одной стороны тела.</param>
        /// <param name="oppositeProfile">Профиль с другой стороны тела.</param>
        private void InitialData(MbSolid solid, SketchProfile baseProfile, SketchProfile? oppositeProfile, double offset, bool segmentation)
        {
            if (solid == null || baseProfile == null)
                return;
            m_isSegmentation = segmentation;
            m_offset = offset;
            // Reads the profile's plane and its sketch curves, and gives each curve a segment
            // index.
            m_baseProfileData = new ProfileData(baseProfile);
            if (oppositeProfile != null)
                m_oppositeProfileData = new ProfileData(oppositeProfile);

            // Faces are indexed before edges because GetEdgeFaceIndexes looks up each edge's faces
            // in m_faces and records the edge index on them.
            var faces = new List<MbFace>();
            solid.GetFaces(faces);
            for (int i = 0; i < faces.Count; i++)
                m_faces.Add(new FaceData(faces[i], i));

            var edges = new List<MbCurveEdge>();
            // Index i is the edge's position. The same number goes into EdgeData and into the
            // m_edgeIndexes of each adjacent FaceData.
            solid.GetEdges(edges);
            for (int i = 0; i < edges.Count; i++)
                m_edges.Add(new EdgeData(edges[i], GetEdgeFaceIndexes(edges[i], i), i));
        }

        /// <summary>
        /// Посчитать данные.
        /// </summary>
        private bool ComputeData()
        {
            // Only sheet faces form the chains. The cap faces are reached later by following
            // edges.
            var sheetFaces = m_faces.Where(o => o.m_isSheet).ToList();
            var firstFaceSeries = GetAdjacentFaces(sheetFaces);
            var secondFaceSeries = GetAdjacentFaces(sheetFaces);

            // Each GetAdjacentFaces call removes the faces it chains from sheetFaces, so the
            // second call chains only the faces the first one left. Continuing requires that the
            // two chains use up every sheet face and have equal lengths. A third group, one
            // stray face, or no sheet face at all (as when the profile was missing) stops the
            // algorithm.
            if (sheetFaces.Count != 0 || firstFaceSeries.Count == 0 || firstFaceSeries.Count != secondFaceSeries.Count)
                return false;

            // These are filled by whichever search below succeeds. They give the start vertex and
            // the side edge across which the start cap lies.
            MbVertex? vertex;
            MbCurveEdge? endEdge;

            // The chain is tried first as found, and CheckFirst may reverse it in place so that
            // the start face comes first.
            if (!CheckFirst(firstFaceSeries, out vertex, out endEdge))
            {
                // Swapping keeps firstFaceSeries as the chain the walk starts from. If neither
                // chain passes CheckFirst, GetMinDistanceToArcSketch picks one by sketch parameter
                // and distance, and it may swap and reverse the lists itself.
                if (CheckFirst(secondFaceSeries, out vertex, out endEdge))
                {
                    (firstFaceSeries, secondFaceSeries) = (secondFaceSeries, firstFaceSeries);
                }
                else if (!GetMinDistanceToArcSketch(ref firstFaceSeries, ref secondFaceSeries, out vertex, out endEdge))
                    return false;
            }

            // GetCommonFaceCount counts the faces that touch edges of both faces, the two faces
            // included. If the first face shares more than two of them with the last face of the
            // second chain, the chains run in opposite directions and the second is reversed.
            // Otherwise its first face must share at least three, or the chains do not line up and
            // the run stops.
            if (GetCommonFaceCount(firstFaceSeries.First(), secondFaceSeries.Last()) > 2)
                secondFaceSeries.Reverse();
            else if (GetCommonFaceCount(firstFaceSeries.First(), secondFaceSeries.First()) < 3)
                return false;

            // Only the first face of the first chain seeds the walk. The rest of the solid is
            // reached through edges.
            return ComputedFrameAndBlocks(firstFaceSeries.First(), vertex, endEdge);
        }

        /// <summary>
        /// Высчитать фреймы и блоки.
        /// </summary>
        private bool ComputedFrameAndBlocks(FaceData baseFaceData, MbVertex? vertex, MbCurveEdge? endEdge)
        {
            // Null when the start cap face is not four-sided or its corners cannot be matched.
            var currentFrame = GetStartFrame(baseFaceData, vertex, endEdge);
            if (currentFrame == null)
                return false;
            m_frames.Add(currentFrame);

            // Each pass builds the block ahead of the current frame and the frame beyond that
            // block. CreateNextBlockData returns null at the closing face (after storing that face
            // in currentFrame.m_face) or on a topology mismatch. CreateNextFrameData then returns
            // null for the null block, which ends the loop.
            while (true)
            {
                var nextBlock = CreateNextBlockData(currentFrame);

                currentFrame = CreateNextFrameData(nextBlock);
                if (currentFrame == null)
                    break;
                m_frames.Add(currentFrame);
            }

            // Block segment indexes are set only in CreateNextFrameData, and some may stay -1.
            // This pass fills the gaps and copies the indexes onto frames. A block with no index
            // inherits the previous block's index, a frame takes its next block's index, and the
            // last frame takes its previous block's. Example: blocks with base indexes 7, -1 and 9
            // give frames 7, 7, 9 and 9.
            foreach (var item in m_frames)
            {
                if (item.m_nextData != null)
                {
                    if (item.m_nextData.m_baseSegIndex < 0 && item.m_prevData != null)
                        item.m_nextData.m_baseSegIndex = item.m_prevData.m_baseSegIndex;
                    if (item.m_nextData.m_baseSegIndex >= 0)
                        item.m_baseSegIndex = item.m_nextData.m_baseSegIndex;
                }
                else if (item.m_prevData != null)
                    item.m_baseSegIndex = item.m_prevData.m_baseSegIndex;

                // With one profile, the opposite side mirrors the base indexes just resolved, so
                // both sides of each frame and block share one segment index.
                if (m_oppositeProfileData == null)
                {
                    if (item.m_nextData != null)
                        item.m_nextData.m_oppositeSegIndex = item.m_nextData.m_baseSegIndex;
                    item.m_oppositeSegIndex = item.m_baseSegIndex;
                    continue;
                }

                // The same rules as above, applied to the opposite profile.
                if (item.m_nextData != null)
                {
                    if (item.m_nextData.m_oppositeSegIndex < 0 && item.m_prevData != null)
                        item.m_nextData.m_oppositeSegIndex = item.m_prevData.m_oppositeSegIndex;
                    if (item.m_nextData.m_oppositeSegIndex >= 0)
                        item.m_oppositeSegIndex = item.m_nextData.m_oppositeSegIndex;
                }
                else if (item.m_prevData != null)
                    item.m_oppositeSegIndex = item.m_prevData.m_oppositeSegIndex;
            }

            return true;
        }

        /// <summary>
        /// Получить стартовый фрейм.
        /// </summary>
        /// <param name="baseData">Данные базовой грани.</param>
        /// <param name="vertex">Вершина начального фрейма.</param>
        /// <param name="endEdge">Ребро начального фрейма.</param>
        /// <returns>Данные для нового фрейма.</returns>
        private FrameData? GetStartFrame(FaceData baseData, MbVertex? vertex, MbCurveEdge? endEdge)
        {
            // vertex and endEdge come from CheckFirst or from the distance search. Without them
            // there is no start.
            if (baseData == null || vertex == null || endEdge == null)
                return null;

            var frame = new FrameData();

            frame.m_begBaseVertex = vertex;
            frame.m_begSideEdge = endEdge;
            // The side edge runs from the base vertex to its opposite-side vertex, which gives the
            // first frame's two start corners.
            frame.m_begOppositeVertex = endEdge.GetOppositeVertexPtr(vertex);

            var baseEdgeData = m_edges.Find(o => o.m_edge.EqualsPtr(endEdge));
            if (baseEdgeData == null)
                return null;
            var baseEdgeIndex = baseEdgeData.m_index;

            var edgeData = GetEdgeDataByIndex(baseEdgeIndex);
            if (edgeData == null)
                return null;

            // The side edge borders the chain's first face and one other face, and that other face
            // is the start cap. An edge with more or fewer neighbours fails.
            var edgeIndexes = edgeData.m_faceIndexes.Where(o => o != baseData.m_index).ToList();
            if (edgeIndexes.Count != 1)
                return null;

            var faceData = m_faces.Find(o => o.m_index == edgeIndexes.First());
            if (faceData == null)
                return null;

            frame.m_face = faceData.m_face;
            if (frame.m_face == null)
                return null;

            // The cap must have exactly four edges: the side edge plus three others.
            var edges = frame.m_face.GetAllEdges().Where(o => !o.EqualsPtr(frame.m_begSideEdge)).ToList();
            if (edges.Count != 3)
                return null;

            // Of the remaining three edges, the one at the base vertex is the base edge and the
            // one at the opposite vertex is the opposite edge. The last one closes the ring as the
            // far side edge.
            frame.m_baseEdge = edges.Find(o => o.ContaintVertex(frame.m_begBaseVertex));
            frame.m_oppositeEdge = edges.Find(o => o.ContaintVertex(frame.m_begOppositeVertex));
            frame.m_endSideEdge = edges.Find(o => !o.EqualsPtr(frame.m_baseEdge) && !o.EqualsPtr(frame.m_oppositeEdge));

            if (frame.m_baseEdge == null ||
                frame.m_oppositeEdge == null ||
                frame.m_endSideEdge == null)
                return null;

            // The far ends of the base and opposite edges complete the four corners.
            frame.m_endBaseVertex = frame.m_baseEdge.GetOppositeVertexPtr(frame.m_begBaseVertex);
            frame.m_endOppositeVertex = frame.m_oppositeEdge.GetOppositeVertexPtr(frame.m_begOppositeVertex);
            if (frame.m_endOppositeVertex == null ||
                frame.m_endBaseVertex == null)
                return null;

            return frame;
        }

        /// <summary>
        /// Edge with the given index in m_edges, or null when no entry has that index.
        /// </summary>
        private MbCurveEdge? GetEdgeByIndex(int index)
        {
            var data = GetEdgeDataByIndex(index);
            if (data == null)
                return null;

            return data.m_edge;
        }

        /// <summary>
        /// Linear search by the stored index, which does not depend on list position.
        /// </summary>
        private EdgeData? GetEdgeDataByIndex(int index)
        {
            return m_edges.Find(o => o.m_index == index);
        }

        /// <summary>
        /// Посчитать топлогию и ключи для тела.
        /// </summary>
        public bool SetTopologyAndKeys()
        {
            // Cleared so that a repeated call rebuilds the map instead of hitting duplicate keys.
            m_topologyKeys.Clear();

            // At least two frames are needed: a start frame and a closing frame.
            if (m_frames.Count < 2)
                return false;

            var firstFrame = m_frames.First();
            var lastFrame = m_frames.Last();

            // Both ends must carry a cap face. The first is set by GetStartFrame, and the last is
            // set by CreateNextBlockData when it reaches the closing face. A walk that stopped on
            // a mismatch leaves the last one null and fails here.
            if (firstFrame.m_face == null || lastFrame.m_face == null)
                return false;

            // Cap items get keys with element id 0, numbered apart from the segment keys.
            AddEndSideKeys(firstFrame, true);
            AddEndSideKeys(lastFrame, false);

            // For each segment index, this holds the counter the next block on that segment will
            // use. Each block takes the stored value (0 when the segment is new) and leaves it 2
            // higher, and the frame at the block's start takes the block's counter plus one.
            // Example with three blocks on segment 7: block 0 gets 0; block 1 gets 2 and its start
            // frame 3; block 2 gets 4 and its start frame 5.
            var baseSegIndexes = new Dictionary<long, uint>();
            var oppositeSegIndexes = new Dictionary<long, uint>();
            for (int i = 0; i < m_frames.Count - 1; i++)
            {
                uint baseIndex = 0;
                long baseSegIdx = m_frames[i].m_baseSegIndex;
                // Remove followed by Add replaces the stored counter.
                if (baseSegIndexes.TryGetValue(baseSegIdx, out baseIndex)) baseSegIndexes.Remove(baseSegIdx);

                uint oppositeIndex = 0;
                long oppositeSegIdx = m_frames[i].m_oppositeSegIndex;
                if (oppositeSegIndexes.TryGetValue(oppositeSegIdx, out oppositeIndex)) oppositeSegIndexes.Remove(oppositeSegIdx);

                baseSegIndexes.Add(baseSegIdx, baseIndex + 2);
                oppositeSegIndexes.Add(oppositeSegIdx, oppositeIndex + 2);

                AddBlockKeys(m_frames[i].m_nextData, baseSegIdx, baseIndex, oppositeSegIdx, oppositeIndex);
                // Frame 0 lies on the start cap and the last frame, which the loop never reaches,
                // lies on the closing face. Both already have cap keys, so only inner frames are
                // keyed here.
                if (i != 0)
                    AddFrameKeys(m_frames[i], baseSegIdx, baseIndex + 1, oppositeSegIdx, oppositeIndex + 1);
            }

            // The split passes run after every key exists, because they replace keys already in
            // the map and skip items that have none.
            SetFaceSplitKeys();
            SetLineEdgeSplitKeys();
            SetArcEdgeSplitKeys();
            return true;
        }

        /// <summary>
        /// Replaces the keys of a group with keys that GenerateSplitKeys derives from the first
        /// item's key, handed out in list order. The whole group is left alone when the first item
        /// has no key. A later item without a key is skipped because Remove returns false, but it
        /// still uses up its position in the generated list.
        /// </summary>
        private void SetItemSplitKeys(List<MbTopologyItem> items)
        {
            if (items == null || items.Count == 0)
                return;

            // FirstOrDefault over the pairs yields a default pair with a null value when nothing
            // matches.
            var firstItemKeyPair = m_topologyKeys.FirstOrDefault(o => o.Key.EqualsPtr(items[0]));
            if (firstItemKeyPair.Value == null)
                return;

            var keys = Helper_RefKeyFEV.GenerateSplitKeys(firstItemKeyPair.Value, items.Count);

            for (int i = 0; i < items.Count; i++)
            {
                if (m_topologyKeys.Remove(items[i]))
                    m_topologyKeys.Add(items[i], keys[i]);
            }
        }

        /// <summary>
        /// Gives split keys to arc and spline edges that run along the same sketch arc. For each
        /// side of the solid and each end of the blocks, the code collects the blocks on an arc
        /// segment, keeps their edges there whose geometry is an arc or NURBS, and groups those
        /// edges by segment index. Each group of two or more edges gets one family of split keys.
        /// </summary>
        private void SetArcEdgeSplitKeys()
        {
            // Segment indexes whose sketch curve is a circular arc.
            var baseArcIndexes = m_baseProfileData.m_sketchCurves.FindAll(o => o.m_geom.CircArc != null)
                .Select(o => o.m_index)
                .ToList();

            #region По базовой стороне с дугами
            // Start edges on the base side, kept together with the start side faces for the cap
            // check below. Filtering uses the block's index and grouping uses the frame's index;
            // ComputedFrameAndBlocks made these equal whenever the block's index is 0 or more.
            List<List<Tuple<MbCurveEdge, EntityGeometry, MbFace>>> baseArcSpecSketches1st = m_frames
                .Where(o => o.m_nextData != null && baseArcIndexes.Contains(o.m_nextData.m_baseSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long, MbFace>(o.m_nextData.m_begBaseEdge, o.m_nextData.m_begBaseEdge.GetEntityGeometry(), o.m_baseSegIndex, o.m_nextData.m_begSideFace))
                .Where(o => o.Item2.CircArc != null || o.Item2.Nurb != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry, MbFace>(oo.Item1, oo.Item2, oo.Item4)).ToList())
                .ToList();

            // The same for the edges at the blocks' far ends, kept with the end side faces.
            List<List<Tuple<MbCurveEdge, EntityGeometry, MbFace>>> baseArcSpecSketches2nd = m_frames
                .Where(o => o.m_nextData != null && baseArcIndexes.Contains(o.m_nextData.m_baseSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long, MbFace>(o.m_nextData.m_endBaseEdge, o.m_nextData.m_endBaseEdge.GetEntityGeometry(), o.m_baseSegIndex, o.m_nextData.m_endSideFace))
                .Where(o => o.Item2.CircArc != null || o.Item2.Nurb != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry, MbFace>(oo.Item1, oo.Item2, oo.Item4)).ToList())
                .ToList();

            foreach (var item in baseArcSpecSketches1st)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            foreach (var item in baseArcSpecSketches2nd)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            #endregion

            #region По противоположной стороне с дугами

            // With one profile, the opposite side uses the base arc indexes, matching the mirrored
            // segment indexes.
            var oppositeArcIndexes = baseArcIndexes;
            if (m_oppositeProfileData != null)
                oppositeArcIndexes = m_oppositeProfileData.m_sketchCurves.FindAll(o => o.m_geom.CircArc != null)
                .Select(o => o.m_index)
                .ToList();

            List<List<Tuple<MbCurveEdge, EntityGeometry, MbFace>>> oppositeArcSpecSketches1st = m_frames
                .Where(o => o.m_nextData != null && oppositeArcIndexes.Contains(o.m_nextData.m_oppositeSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long, MbFace>(o.m_nextData.m_begOppositeEdge, o.m_nextData.m_begOppositeEdge.GetEntityGeometry(), o.m_oppositeSegIndex, o.m_nextData.m_begSideFace))
                .Where(o => o.Item2.CircArc != null || o.Item2.Nurb != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry, MbFace>(oo.Item1, oo.Item2, oo.Item4)).ToList())
                .ToList();

            List<List<Tuple<MbCurveEdge, EntityGeometry, MbFace>>> oppositeArcSpecSketches2nd = m_frames
                .Where(o => o.m_nextData != null && oppositeArcIndexes.Contains(o.m_nextData.m_oppositeSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long, MbFace>(o.m_nextData.m_endOppositeEdge, o.m_nextData.m_endOppositeEdge.GetEntityGeometry(), o.m_oppositeSegIndex, o.m_nextData.m_endSideFace))
                .Where(o => o.Item2.CircArc != null || o.Item2.Nurb != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry, MbFace>(oo.Item1, oo.Item2, oo.Item4)).ToList())
                .ToList();

            foreach (var item in oppositeArcSpecSketches1st)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            foreach (var item in oppositeArcSpecSketches2nd)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            #endregion

            #region Крышки арочные

            // Runs when each side has exactly one group of arc edges at the blocks' start, and
            // every start side face of the base group is also in the opposite group (compared by
            // MPtr). Those faces then get split keys too. Example: two blocks on one arc whose two
            // start faces appear in both groups pass; one extra face in the base group fails.
            if (baseArcSpecSketches1st.Count == 1 && oppositeArcSpecSketches1st.Count == 1)
            {
                var firstFaces = baseArcSpecSketches1st.First().Select(o => o.Item3).ToList();
                var secondFaces = oppositeArcSpecSketches1st.First().Select(o => o.Item3).ToList();

                if (firstFaces.ExceptBy(secondFaces.Select(o => ((MbRefItem)o).MPtr), o => ((MbRefItem)o).MPtr).ToList().Count == 0)
                    SetItemSplitKeys(firstFaces.Select(o => (MbTopologyItem)o).ToList());
            }

            // The same check for the end side faces.
            if (baseArcSpecSketches2nd.Count == 1 && oppositeArcSpecSketches2nd.Count == 1)
            {
                var firstFaces = baseArcSpecSketches2nd.First().Select(o => o.Item3).ToList();
                var secondFaces = oppositeArcSpecSketches2nd.First().Select(o => o.Item3).ToList();

                if (firstFaces.ExceptBy(secondFaces.Select(o => ((MbRefItem)o).MPtr), o => ((MbRefItem)o).MPtr).ToList().Count == 0)
                    SetItemSplitKeys(firstFaces.Select(o => (MbTopologyItem)o).ToList());
            }
            #endregion
        }

        /// <summary>
        /// Works like SetArcEdgeSplitKeys, but for sketch lines. Line-segment edges on blocks of a
        /// line segment are grouped by segment index, per side and per block end, and each group of
        /// two or more gets split keys. No face is handled here.
        /// </summary>
        private void SetLineEdgeSplitKeys()
        {
            var baseLineIndexes = m_baseProfileData.m_sketchCurves.FindAll(o => o.m_geom.LineSeg != null)
                .Select(o => o.m_index)
                .ToList();

            #region По базовой стороне с линиями

            // Start edges on the base side. Grouping uses the frame's index, which matches the
            // block's index checked just before.
            List<List<Tuple<MbCurveEdge, EntityGeometry>>> baseLineSpecSketches1st = m_frames
                .Where(o => o.m_nextData != null && baseLineIndexes.Contains(o.m_nextData.m_baseSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long>(o.m_nextData.m_begBaseEdge, o.m_nextData.m_begBaseEdge.GetEntityGeometry(), o.m_baseSegIndex))
                .Where(o => o.Item2.LineSeg != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry>(oo.Item1, oo.Item2)).ToList())
                .ToList();

            // The same for the edges at the blocks' far ends.
            List<List<Tuple<MbCurveEdge, EntityGeometry>>> baseLineSpecSketches2nd = m_frames
                .Where(o => o.m_nextData != null && baseLineIndexes.Contains(o.m_nextData.m_baseSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long>(o.m_nextData.m_endBaseEdge, o.m_nextData.m_endBaseEdge.GetEntityGeometry(), o.m_baseSegIndex))
                .Where(o => o.Item2.LineSeg != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry>(oo.Item1, oo.Item2)).ToList())
                .ToList();

            foreach (var item in baseLineSpecSketches1st)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            foreach (var item in baseLineSpecSketches2nd)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            #endregion

            #region По противоположной стороне с линиями

            // With one profile, the opposite side uses the base line indexes.
            var oppositeLineIndexes = baseLineIndexes;
            if (m_oppositeProfileData != null)
                oppositeLineIndexes = m_oppositeProfileData.m_sketchCurves.FindAll(o => o.m_geom.LineSeg != null)
                .Select(o => o.m_index)
                .ToList();

            List<List<Tuple<MbCurveEdge, EntityGeometry>>> oppositeLineSpecSketches1st = m_frames
                .Where(o => o.m_nextData != null && oppositeLineIndexes.Contains(o.m_nextData.m_oppositeSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long>(o.m_nextData.m_begOppositeEdge, o.m_nextData.m_begOppositeEdge.GetEntityGeometry(), o.m_oppositeSegIndex))
                .Where(o => o.Item2.LineSeg != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry>(oo.Item1, oo.Item2)).ToList())
                .ToList();

            List<List<Tuple<MbCurveEdge, EntityGeometry>>> oppositeLineSpecSketches2nd = m_frames
                .Where(o => o.m_nextData != null && oppositeLineIndexes.Contains(o.m_nextData.m_oppositeSegIndex))
                .Select(o => new Tuple<MbCurveEdge, EntityGeometry, long>(o.m_nextData.m_endOppositeEdge, o.m_nextData.m_endOppositeEdge.GetEntityGeometry(), o.m_oppositeSegIndex))
                .Where(o => o.Item2.LineSeg != null)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => new Tuple<MbCurveEdge, EntityGeometry>(oo.Item1, oo.Item2)).ToList())
                .ToList();

            foreach (var item in oppositeLineSpecSketches1st)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            foreach (var item in oppositeLineSpecSketches2nd)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o.Item1).ToList());

            #endregion
        }

        /// <summary>
        /// Split keys for faces. All planar base faces of the blocks form one group and all planar
        /// opposite faces another. After that, the planar side faces of blocks that lie on a sketch
        /// line in both profiles are grouped by segment index.
        /// </summary>
        private void SetFaceSplitKeys()
        {
            // Every block's base face counts, whatever its segment; faces that are not planar drop
            // out. An empty list changes nothing.
            var baseSides1st = m_frames.Where(o => o.m_nextData != null)
                .Select(o => new Tuple<MbFace, EntityGeometry>(o.m_nextData.m_baseFace, o.m_nextData.m_baseFace.GetEntityGeometry()))
                .Where(o => o.Item2.Plane != null && o.Item2.Plane.Type == GeEntityId.kPlaneType)
                .Select(o => o.Item1)
                .ToList();
            SetItemSplitKeys(baseSides1st.Select(o => (MbTopologyItem)o).ToList());

            var baseSides2nd = m_frames.Where(o => o.m_nextData != null)
                .Select(o => new Tuple<MbFace, EntityGeometry>(o.m_nextData.m_oppositeFace, o.m_nextData.m_oppositeFace.GetEntityGeometry()))
                .Where(o => o.Item2.Plane != null && o.Item2.Plane.Type == GeEntityId.kPlaneType)
                .Select(o => o.Item1)
                .ToList();
            SetItemSplitKeys(baseSides2nd.Select(o => (MbTopologyItem)o).ToList());

            // Line segment indexes of each profile. A block's side faces are grouped only when
            // both its base and opposite segments are lines.
            var firstSketchIndexes = m_baseProfileData.m_sketchCurves.FindAll(o => o.m_geom.LineSeg != null)
                .Select(o => o.m_index)
                .ToList();

            var secondSketchIndexes = firstSketchIndexes;
            if (m_oppositeProfileData != null)
                secondSketchIndexes = m_oppositeProfileData.m_sketchCurves.FindAll(o => o.m_geom.LineSeg != null)
                .Select(o => o.m_index)
                .ToList();

            #region Перегородки на первом сечении 

            // Start side faces, grouped by the frame's base index; only groups of at least two
            // faces change.
            var spec1stSketches = m_frames
                .Where(o => o.m_nextData != null && 
                firstSketchIndexes.Contains(o.m_nextData.m_baseSegIndex) &&
                secondSketchIndexes.Contains(o.m_nextData.m_oppositeSegIndex))
                .Select(o => new Tuple<MbFace, EntityGeometry, long>(o.m_nextData.m_begSideFace, o.m_nextData.m_begSideFace.GetEntityGeometry(), o.m_baseSegIndex))
                .Where(o => o.Item2.Plane != null && o.Item2.Plane.Type == GeEntityId.kPlaneType)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => oo.Item1).ToList())
                .ToList();

            foreach (var item in spec1stSketches)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o).ToList());

            #endregion

            #region Перегородки на втором сечении 

            // The same for the end side faces.
            var spec2ndSketches = m_frames
                .Where(o => o.m_nextData != null &&
                firstSketchIndexes.Contains(o.m_nextData.m_baseSegIndex) &&
                secondSketchIndexes.Contains(o.m_nextData.m_oppositeSegIndex))
                .Select(o => new Tuple<MbFace, EntityGeometry, long>(o.m_nextData.m_endSideFace, o.m_nextData.m_endSideFace.GetEntityGeometry(), o.m_baseSegIndex))
                .Where(o => o.Item2.Plane != null && o.Item2.Plane.Type == GeEntityId.kPlaneType)
                .GroupBy(o => o.Item3)
                .Where(o => o.ToList().Count > 1)
                .Select(o => o.ToList().Select(oo => oo.Item1).ToList())
                .ToList();

            foreach (var item in spec2ndSketches)
                SetItemSplitKeys(item.Select(o => (MbTopologyItem)o).ToList());

            #endregion
        }

        /// <summary>
        /// Keys a block's four long edges and four faces. The items on the start-base side take the
        /// base segment and counter, and the others take the opposite ones. A position number from
        /// 0 to 3 tells the four apart, going round the block: start-base, end-base, end-opposite,
        /// start-opposite; faces use the same positions. Dictionary.Add throws if any of these
        /// items already has a key.
        /// </summary>
        private void AddBlockKeys(BlockData? data, long begSegIndex, uint begSequenceIndex, long oppositeSegIndex, uint oppositeSequenceIndex)
        {
            if (data == null)
                return;

            m_topologyKeys.Add(data.m_begBaseEdge, CreateKey(RefKeyFEV.Topology.kEdge, begSegIndex, begSequenceIndex, 0));
            m_topologyKeys.Add(data.m_endBaseEdge, CreateKey(RefKeyFEV.Topology.kEdge, begSegIndex, begSequenceIndex, 1));
            m_topologyKeys.Add(data.m_endOppositeEdge, CreateKey(RefKeyFEV.Topology.kEdge, oppositeSegIndex, oppositeSequenceIndex, 2));
            m_topologyKeys.Add(data.m_begOppositeEdge, CreateKey(RefKeyFEV.Topology.kEdge, oppositeSegIndex, oppositeSequenceIndex, 3));

            m_topologyKeys.Add(data.m_begSideFace, CreateKey(RefKeyFEV.Topology.kFace, begSegIndex, begSequenceIndex, 0));
            m_topologyKeys.Add(data.m_baseFace, CreateKey(RefKeyFEV.Topology.kFace, begSegIndex, begSequenceIndex, 1));
            m_topologyKeys.Add(data.m_endSideFace, CreateKey(RefKeyFEV.Topology.kFace, oppositeSegIndex, oppositeSequenceIndex, 2));
            m_topologyKeys.Add(data.m_oppositeFace, CreateKey(RefKeyFEV.Topology.kFace, oppositeSegIndex, oppositeSequenceIndex, 3));
        }

        /// <summary>
        /// Keys an inner frame's four edges and four vertices with the positions used in
        /// AddBlockKeys. Position 0 is the start side edge and the start base vertex, 1 the base
        /// edge and its far vertex, 2 the far side edge and the far opposite vertex, and 3 the
        /// opposite edge and the start opposite vertex.
        /// </summary>
        private void AddFrameKeys(FrameData? frame, long begSegIndex, uint begSequenceIndex, long oppositeSegIndex, uint oppositeSequenceIndex)
        {
            if (frame == null)
                return;

            m_topologyKeys.Add(frame.m_begSideEdge, CreateKey(RefKeyFEV.Topology.kEdge, begSegIndex, begSequenceIndex, 0));
            m_topologyKeys.Add(frame.m_baseEdge, CreateKey(RefKeyFEV.Topology.kEdge, begSegIndex, begSequenceIndex, 1));
            m_topologyKeys.Add(frame.m_endSideEdge, CreateKey(RefKeyFEV.Topology.kEdge, oppositeSegIndex, oppositeSequenceIndex, 2));
            m_topologyKeys.Add(frame.m_oppositeEdge, CreateKey(RefKeyFEV.Topology.kEdge, oppositeSegIndex, oppositeSequenceIndex, 3));

            m_topologyKeys.Add(frame.m_begBaseVertex, CreateKey(RefKeyFEV.Topology.kVertex, begSegIndex, begSequenceIndex, 0));
            m_topologyKeys.Add(frame.m_endBaseVertex, CreateKey(RefKeyFEV.Topology.kVertex, begSegIndex, begSequenceIndex, 1));
            m_topologyKeys.Add(frame.m_endOppositeVertex, CreateKey(RefKeyFEV.Topology.kVertex, oppositeSegIndex, oppositeSequenceIndex, 2));
            m_topologyKeys.Add(frame.m_begOppositeVertex, CreateKey(RefKeyFEV.Topology.kVertex, oppositeSegIndex, oppositeSequenceIndex, 3));
        }

        /// <summary>
        /// Keys a cap face with element id 0 and data 1 at the start or 2 at the end. Its edges and
        /// vertices take 1 to 4 at the start and 5 to 8 at the end, in the same ring order as the
        /// frame keys. Example: the end cap's base edge gets 4 + 2 = 6.
        /// </summary>
        private void AddEndSideKeys(FrameData frame, bool isStart)
        {
            uint sequenceIndex = (uint)(isStart ? 1 : 2);
            uint offset = (uint)(isStart ? 0 : 4);

            m_topologyKeys.Add(frame.m_face, CreateKey(RefKeyFEV.Topology.kFace, 0, sequenceIndex));
            m_topologyKeys.Add(frame.m_begSideEdge, CreateKey(RefKeyFEV.Topology.kEdge, 0, offset + 1));
            m_topologyKeys.Add(frame.m_baseEdge, CreateKey(RefKeyFEV.Topology.kEdge, 0, offset + 2));
            m_topologyKeys.Add(frame.m_endSideEdge, CreateKey(RefKeyFEV.Topology.kEdge, 0, offset + 3));
            m_topologyKeys.Add(frame.m_oppositeEdge, CreateKey(RefKeyFEV.Topology.kEdge, 0, offset + 4));

            m_topologyKeys.Add(frame.m_begBaseVertex, CreateKey(RefKeyFEV.Topology.kVertex, 0, offset + 1));
            m_topologyKeys.Add(frame.m_endBaseVertex, CreateKey(RefKeyFEV.Topology.kVertex, 0, offset + 2));
            m_topologyKeys.Add(frame.m_endOppositeVertex, CreateKey(RefKeyFEV.Topology.kVertex, 0, offset + 3));
            m_topologyKeys.Add(frame.m_begOppositeVertex, CreateKey(RefKeyFEV.Topology.kVertex, 0, offset + 4));
        }

        /// <summary>
        /// Segment key: the element id is the segment index cast to int, followed by the ring
        /// position and then the counter. Two items with the same segment and counter differ only
        /// in position, so the order of the appends is part of the key.
        /// </summary>
        private RefKeyFEV CreateKey(RefKeyFEV.Topology topology, long segmentIndex, uint counter, uint frameDirection)
        {
            var key = new RefKeyFEV();
            key.InitByElemID(topology, (int)segmentIndex);
            key.AppendData(frameDirection);
            key.AppendData(counter);

            return key;
        }

        /// <summary>
        /// Cap key: an element id followed by one number.
        /// </summary>
        private RefKeyFEV CreateKey(RefKeyFEV.Topology topology, int elemIndex, uint data)
        {
            var key = new RefKeyFEV();
            key.InitByElemID(topology, elemIndex);
            key.AppendData(data);
            return key;
        }

        /// <summary>
        /// Проверка по правым линиям.
        /// </summary>
        private bool CheckFirst(List<FaceData> adjacentFaces, out MbVertex? vertex, out MbCurveEdge? endEdge)
        {
            // Both outputs stay null on any failure.
            vertex = null;
            endEdge = null;
            if (adjacentFaces.Count == 0)
                return false;

            // A chain of one face: the start is found from the face's edge that lies in the base
            // profile plane.
            if (adjacentFaces.Count == 1)
            {
                var edges = adjacentFaces[0].m_edgeIndexes.Select(o => GetEdgeByIndex(o)).ToList();
                MbCurveEdge? edge = null;
                // Each edge is tested by its midpoint, taken from its curve or else its spline.
                // The distance to the plane is rounded to 7 decimals, so anything under 5e-8
                // counts as lying in the plane. When several edges pass, the last one wins.
                foreach (var item in edges)
                {
                    var itemGeom = item.GetEntityGeometry();
                    if (itemGeom == null)
                        continue;
                    var itemCurve = itemGeom.AsCurve();
                    Point3d midPoint = new Point3d();
                    if (itemCurve != null)
                        midPoint = itemCurve.MidPoint;
                    else if (itemGeom.Nurb != null)
                        midPoint = itemGeom.Nurb.MidPoint;

                    if (Math.Round(m_baseProfileData.m_plane.DistanceTo(midPoint), 7) == 0)
                        edge = item;
                }
                if (edge == null)
                    return false;

                // Segment index and curve parameter at each end of the in-plane edge; the pair
                // decides which end is the start.
                var beginEdgeIndex = GetOverlapedEdgeIndex(edge, edge.begVertex, out double beginParamVertex);
                var endEdgeIndex = GetOverlapedEdgeIndex(edge, edge.endVertex, out double endParamVertex);

                if (beginEdgeIndex == -1 || endEdgeIndex == -1)
                    return false;

                // The start vertex is the end of the in-plane edge that falls on the lower segment
                // index; both ends of the one edge share an index, so then the lower parameter
                // decides. endEdge is the other edge of the face that meets that vertex.
                if (beginEdgeIndex < endEdgeIndex || beginEdgeIndex == endEdgeIndex && beginParamVertex < endParamVertex)
                {
                    endEdge = edges.Find(o => !o.EqualsPtr(edge) && o.ContaintVertex(edge.begVertex));
                    vertex = edge.begVertex;
                }
                else
                {
                    endEdge = edges.Find(o => !o.EqualsPtr(edge) && o.ContaintVertex(edge.endVertex));
                    vertex = edge.endVertex;
                }

                return true;
            }


            // Several faces: the start is sought from the first face and its neighbour, or else
            // from the last face and the one before it. A hit at the far end reverses the list in
            // place. That list is the caller's own, so ComputeData then walks from that end.
            if (!GetEndEdgeAndStartVertex(adjacentFaces[0], adjacentFaces[1], out endEdge, out vertex))
            {
                if (GetEndEdgeAndStartVertex(adjacentFaces.Last(), adjacentFaces[adjacentFaces.Count - 2], out endEdge, out vertex))
                {
                    adjacentFaces.Reverse();
                }
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Посчитать для набора граней минимальное расстояние от начала противоположной грани,
        /// чтобы выбрать ребро и вершину для построения.
        /// </summary>
        private bool GetMinDistanceToArcSketch(ref List<FaceData> firstFaceSeries, ref List<FaceData> secondFaceSeries, out MbVertex? vertex, out MbCurveEdge? endEdge)
        {
            vertex = null;
            endEdge = null;
            // With segmentation on, this fallback serves only a one-segment profile or a one-face
            // first chain.
            if (m_baseProfileData.m_curvesCount != 1 && firstFaceSeries.Count > 1 && m_isSegmentation)
                return false;

            // Each call may reverse its chain in place so that the chosen end comes first.
            bool firstResult = GetEndEdgeAndStartVertex(firstFaceSeries, out MbCurveEdge? edge1, out MbVertex? vertex1, out double param1, out double dist1);
            bool secondResult = GetEndEdgeAndStartVertex(secondFaceSeries, out MbCurveEdge? edge2, out MbVertex? vertex2, out double param2, out double dist2);

            if (!firstResult && !secondResult)
                return false;

            // When both chains found a start, the chain whose start point lies farther from its
            // chosen sketch curve is taken, and a tie goes to the second. Taking the second swaps
            // the two list variables. They are ref parameters, so ComputeData sees the swap.
            if (firstResult == secondResult)
            {
                if (dist1 > dist2)
                {
                    endEdge = edge1;
                    vertex = vertex1;
                }
                else
                {
                    endEdge = edge2;
                    vertex = vertex2;
                    (firstFaceSeries, secondFaceSeries) = (secondFaceSeries, firstFaceSeries);
                }
            }
            else if (firstResult)
            {
                endEdge = edge1;
                vertex = vertex1;
            }
            else
            {
                (firstFaceSeries, secondFaceSeries) = (secondFaceSeries, firstFaceSeries);
                endEdge = edge2;
                vertex = vertex2;
            }

            return true;
        }

        /// <summary>
        /// Tries both ends of a chain with the plane-based search below and keeps the end whose
        /// start point has the smaller sketch parameter; a tie takes the last end. Choosing the
        /// last end reverses the list in place so that end comes first. param and distance stay -1
        /// when nothing is found.
        /// </summary>
        private bool GetEndEdgeAndStartVertex(List<FaceData> faceSeries, out MbCurveEdge? edge, out MbVertex? vertex, out double param, out double distance)
        {
            param = -1;
            distance = -1;
            edge = null;
            vertex = null;
            // A chain of one face has no neighbour to find the start from.
            if (faceSeries.Count < 2)
                return false;
            bool firstResult = GetEndEdgeAndStartVertex(faceSeries[0], faceSeries[1], out MbCurveEdge? edge1, out MbVertex? vertex1, out double param1, out double dist1);
            bool secondResult = GetEndEdgeAndStartVertex(faceSeries.Last(), faceSeries[faceSeries.Count - 2], out MbCurveEdge? edge2, out MbVertex? vertex2, out double param2, out double dist2);

            if (!firstResult && !secondResult)
                return false;

            if (firstResult == secondResult)
            {
                if (param1 < param2)
                {
                    param = param1;
                    distance = dist1;
                    edge = edge1;
                    vertex = vertex1;
                }
                else
                {
                    param = param2;
                    distance = dist2;
                    edge = edge2;
                    vertex = vertex2;
                    faceSeries.Reverse();
                }
            }
            else if (firstResult)
            {
                param = param1;
                distance = dist1;
                edge = edge1;
                vertex = vertex1;
            }
            else
            {
                param = param2;
                distance = dist2;
                edge = edge2;
                vertex = vertex2;
                faceSeries.Reverse();
            }

            return true;
        }

        /// <summary>
        /// Finds a start on firstData, the end face of a chain, with nextData as its neighbour. The
        /// two must share exactly one edge. Among firstData's other edges, the first whose midpoint
        /// lies in the base plane (rounded to 7 decimals) is taken, and its vertex is placed on
        /// every sketch curve. The smallest parameter wins and brings its curve's distance with it,
        /// and endEdge is the other edge at that vertex.
        /// </summary>
        private bool GetEndEdgeAndStartVertex(FaceData firstData, FaceData nextData,
            out MbCurveEdge? endEdge, out MbVertex? vertex,
            out double param, out double distance)
        {
            endEdge = null;
            vertex = null;
            param = -1;
            distance = -1;

            var commonEdgesIndexes = firstData.m_edgeIndexes.Intersect(nextData.m_edgeIndexes).ToList();
            if (commonEdgesIndexes.Count != 1)
                return false;

            var commonEdge = GetEdgeByIndex(commonEdgesIndexes[0]);
            var adjacentEdges = firstData.m_edgeIndexes.Select(o => GetEdgeByIndex(o)).Where(o => !o.EqualsPtr(commonEdge)).ToList();

            // As in CheckFirst, an edge with no curve view takes its midpoint from its spline.
            var edge = adjacentEdges.Find(o => (o.GetEntityGeometry().AsCurve()?.MidPoint ?? o.GetEntityGeometry().Nurb?.MidPoint) is Point3d midPoint && Math.Round(m_baseProfileData.m_plane.DistanceTo(midPoint), 7) == 0);
            if (edge == null)
                return false;

            // With both vertices present, the first call gives the end vertex; the second call
            // runs only when the first yields null.
            var buffVertex = edge.GetOppositeVertexPtr(edge.begVertex) ?? edge.GetOppositeVertexPtr(edge.endVertex);
            if (buffVertex == null)
                return false;

            var p = buffVertex.ConvertToPoint3d();
            // param starts at -1 and counts as unset, so the first curve always sets it. After
            // that, a curve replaces it only with a smaller parameter. Example: parameters 2.5,
            // 0.8 and 1.7 keep 0.8 together with the second curve's distance.
            foreach (var item in m_baseProfileData.m_sketchCurves)
            {
                var d = item.m_curve.DistanceTo(p);
                var paramT = item.m_curve.ParamOf(p, Service.Tol3d);
                if (param == -1 || paramT < param)
                {
                    param = paramT;
                    distance = d;
                }
            }

            // A negative parameter left at the end means there is no usable placement, and the
            // pair fails.
            if (param < 0)
                return false;

            endEdge = adjacentEdges.Find(o => o.ContaintVertex(buffVertex) && !o.EqualsPtr(edge));
            if (endEdge == null)
                return false;

            vertex = buffVertex;
            return true;
        }

        /// <summary>
        /// Finds a start on firstData, the end face of a chain, with nextData as its neighbour.
        /// They must share exactly one edge. The face's edge that touches neither end of that
        /// shared edge becomes the side edge returned. The start vertex is chosen between that
        /// edge's two ends by the segment index of the other edge meeting each end.
        /// </summary>
        private bool GetEndEdgeAndStartVertex(FaceData firstData, FaceData nextData, out MbCurveEdge? adjacentEdge, out MbVertex? startVertex)
        {
            startVertex = null;
            adjacentEdge = null;

            var commonEdgesIndexes = firstData.m_edgeIndexes.Intersect(nextData.m_edgeIndexes).ToList();
            if (commonEdgesIndexes.Count != 1)
                return false;

            var commonEdge = GetEdgeByIndex(commonEdgesIndexes[0]);
            var adjacentEdges = firstData.m_edgeIndexes.Select(o => GetEdgeByIndex(o)).Where(o => !o.EqualsPtr(commonEdge)).ToList();

            // The far edge touches neither end of the shared edge, as the side opposite it does on
            // a four-sided face.
            var resultEdge = adjacentEdges.Find(o => !o.ContaintVertex(commonEdge.begVertex) && !o.ContaintVertex(commonEdge.endVertex));
            if (resultEdge == null)
                return false;

            // Removing the far edge leaves only the edges that can meet its ends.
            adjacentEdges.Remove(resultEdge);
            var beginEdge = adjacentEdges.Find(o => o.ContaintVertex(resultEdge.begVertex));
            var endEdge = adjacentEdges.Find(o => o.ContaintVertex(resultEdge.endVertex));
            if (beginEdge == null || endEdge == null)
                return false;

            // -1 means the meeting edge matches no sketch segment.
            var beginEdgeIndex = GetOverlapedEdgeIndex(beginEdge, resultEdge.begVertex);
            var endEdgeIndex = GetOverlapedEdgeIndex(endEdge, resultEdge.endVertex);

            if (beginEdgeIndex == -1 && endEdgeIndex == -1)
                return false;

            adjacentEdge = resultEdge;

            // When both match, the end whose meeting edge has the higher segment index is the
            // start, and a tie takes the end vertex. Example: indexes 5 at the begin vertex and 3
            // at the end vertex choose the begin vertex. When only one matches, its end is taken.
            if (beginEdgeIndex > -1 && endEdgeIndex > -1)
            {
                if (beginEdgeIndex > endEdgeIndex)
                    startVertex = resultEdge.begVertex;
                else
                    startVertex = resultEdge.endVertex;
            }
            else if (beginEdgeIndex > -1)
                startVertex = resultEdge.begVertex;
            else if (endEdgeIndex > -1)
                startVertex = resultEdge.endVertex;

            return true;
        }

        /// <summary>
        /// Получить индекс сегмента, с которым перекрывается ребро грани.
        /// </summary>
        /// <param name="edge">Ребро.</param>
        /// <param name="vertex">Вершина начала ребра.</param>
        /// <returns>Индекс.</returns>
        private long GetOverlapedEdgeIndex(MbCurveEdge edge, MbVertex vertex)
        {
            // The parameter is dropped; only the segment index is wanted.
            return GetOverlapedEdgeIndex(edge, vertex, out var param);
        }

        /// <summary>
        /// Получить индекс сегмента, с которым перекрывается ребро грани.
        /// </summary>
        /// <param name="edge">Ребро.</param>
        /// <param name="vertex">Вершина начала ребра.</param>
        /// <param name="parameter">Параметр.</param>
        /// <returns>Индекс.</returns>
        private long GetOverlapedEdgeIndex(MbCurveEdge edge, MbVertex vertex, out double parameter)
        {
            // -1 in both outputs means no match.
            parameter = -1;
            if (edge == null || vertex == null)
                return -1;

            var edgeGeom = edge.GetEntityGeometry();
            var curve = edgeGeom.AsCurve();
            var vertexPoint = vertex.GetEntityGeometry().Point;
            // An edge with no curve view returns -1 here before any type test, so each branch
            // below also needs AsCurve to succeed.
            if (curve == null)
                return -1;

            // Line edge: a sketch line wins at once when the overlap status is BaseOverlapped,
            // Equal or CurInCur. Its index is returned with the vertex's parameter on the edge.
            if (edgeGeom.LineSeg != null)
            {
                long buffIndex = -1;

                foreach (var item in m_baseProfileData.m_sketchCurves)
                {
                    if (item.m_geom.LineSeg != null)
                    {
                        // The status is computed up to three times, once for each compared value.
                        if (item.m_geom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d) ==
                                EntityGeometry.GeomOverlappingStatus.BaseOverlapped ||
                            item.m_geom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d) ==
                                EntityGeometry.GeomOverlappingStatus.Equal ||
                            item.m_geom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d) ==
                                EntityGeometry.GeomOverlappingStatus.CurInCur)
                        {
                            parameter = curve.ParamOf(vertexPoint, Service.Tol3d);
                            return item.m_index;
                        }
                    }
                    else if (item.m_geom.CircArc != null && m_isSegmentation)
                    {
                        // With segmentation on, a sketch arc that passes through either end of the
                        // line edge (distance rounded to 7 decimals) is remembered, keeping the
                        // smallest such index. The parameter stays -1 on this path.
                        double beginDistance = Math.Round(item.m_geom.CircArc.DistanceTo(edgeGeom.LineSeg.StartPoint), 7);
                        double endDistance = Math.Round(item.m_geom.CircArc.DistanceTo(edgeGeom.LineSeg.EndPoint), 7);

                        if (beginDistance == 0 || endDistance == 0)
                        {
                            if (buffIndex == -1 || buffIndex > item.m_index)
                                buffIndex = item.m_index;
                        }
                    }
                }

                // A sketch line the edge overlaps wins; otherwise the smallest touching arc.
                if (buffIndex != -1)
                    return buffIndex;
            }
            else if (edgeGeom.CircArc != null)
            {
                // Arc edge: the first sketch arc with the same centre (exact Point3d equality) and
                // a radius within 0.0001 matches.
                foreach (var item in m_baseProfileData.m_sketchCurves)
                {
                    if (item.m_geom.CircArc == null)
                        continue;

                    if (item.m_geom.CircArc.Center == edgeGeom.CircArc.Center && Math.Abs(item.m_geom.CircArc.Radius - edgeGeom.CircArc.Radius) <= 0.0001)
                    {
                        parameter = curve.ParamOf(vertexPoint, Service.Tol3d);
                        if (parameter != -1)
                        {
                            // A positive m_offset shifts the parameter. The offset is reduced by
                            // whole circumferences while it exceeds one, turned into an angle as
                            // its share of the circumference times π, and added; the result is
                            // brought back under π by subtracting π once. Example: radius 10 gives
                            // a circumference of about 62.83, so offset 70 leaves 7.17 and an
                            // angle of about 0.3585. Parameter 3.0 becomes 3.3585 and then about
                            // 0.2169.
                            if (m_offset > 0)
                            {
                                double circleLength = item.m_geom.CircArc.Radius * Math.PI * 2;
                                double offset = m_offset;
                                while (offset > circleLength)
                                    offset -= circleLength;
                                double offsetAngle = (offset / circleLength) * Math.PI;

                                parameter += offsetAngle;
                                if (parameter > Math.PI)
                                    parameter -= Math.PI;
                            }
                            return item.m_index;
                        }
                    }
                }
            }
            else if (edgeGeom.Nurb != null)
            {
                // NURBS edge: the first sketch spline or elliptic arc at zero rounded distance
                // from the edge's spline matches, provided the vertex has a parameter on the edge.
                foreach (var item in m_baseProfileData.m_sketchCurves)
                {
                    if (item.m_geom.Nurb == null && item.m_geom.EllipArc == null)
                        continue;

                    if (Math.Round(item.m_curve.DistanceTo(edgeGeom.Nurb), 7) == 0)
                    {
                        parameter = curve.ParamOf(vertexPoint, Service.Tol3d);
                        if (parameter != -1)
                            return item.m_index;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Общее количество общих граней.
        /// </summary>
        private int GetCommonFaceCount(FaceData data1, FaceData data2)
        {
            // For each face, this collects without repeats all faces on any of its edges, which
            // includes the face itself. The count is how many faces the two sets share. Example:
            // two faces joined by an edge each include themselves and each other, so the count is
            // at least 2, and each further common neighbour adds 1.
            var firstIndexes = data1.m_edgeIndexes.SelectMany(o => m_edges.Find(oo => oo.m_index == o).m_faceIndexes).Distinct().ToList();
            var secondIndexes = data2.m_edgeIndexes.SelectMany(o => m_edges.Find(oo => oo.m_index == o).m_faceIndexes).Distinct().ToList();

            return firstIndexes.Intersect(secondIndexes).ToList().Count;
        }

        /// <summary>
        /// Получить список индексов граней, к которым относится ребро.
        /// </summary>
        private List<int> GetEdgeFaceIndexes(MbCurveEdge edge, int index)
        {
            // Each face of the edge is matched to its FaceData by pointer, which also records the
            // edge's index on that face, so all faces must already be in m_faces. The returned
            // indexes follow the order GetFaces gives.
            var faceIndexes = edge.GetFaces()
                .Select(o => m_faces.Find(oo => oo.m_face.EqualsPtr(o)))
                .ToList();

            var results = new List<int>();
            foreach (var item in faceIndexes)
            {
                results.Add(item.m_index);
                item.AddEdgeIndex(index);
            }

            return results;
        }

        /// <summary>
        /// Записать все данные в моссив граней.
        /// </summary>
        /// <param name="faces">Массив граней.</param>
        /// <returns>Массив граней, определенных как смежные.</returns>
        private List<FaceData> GetAdjacentFaces(List<FaceData> faces)
        {
            // Every face added to the chain is removed from the caller's list.
            var userFaces = new List<FaceData>();

            if (faces.Count == 0)
                return userFaces;

            userFaces.Add(faces[0]);
            faces.RemoveAt(0);

            // Grows the chain at its tail, or else at its head, with the first remaining face that
            // shares an edge index. It stops when neither end has a neighbour. Example: remaining
            // B, A, C, where A–B and B–C are adjacent. B is the seed, A joins the tail (B, A),
            // then C joins the head (C, B, A).
            while (faces.Count > 0)
            {
                var lastData = userFaces.Last();
                var findResult = faces.Find(o => o.IsAdjacent(lastData));
                if (findResult != null)
                {
                    userFaces.Add(findResult);
                    faces.Remove(findResult);
                    continue;
                }

                var firstData = userFaces.First();
                findResult = faces.Find(o => o.IsAdjacent(firstData));
                if (findResult != null)
                {
                    userFaces.Insert(0, findResult);
                    faces.Remove(findResult);
                    continue;
                }

                break;
            }

            return userFaces;
        }

        /// <summary>
        /// Создать следующую фрейм дату.
        /// </summary>
        private FrameData? CreateNextFrameData(BlockData data)
        {
            if (data == null)
                return null;

            // The new frame lies beyond the block, on the far side from prevFrameData.
            var prevFrameData = data.m_prevFrame;
            if (prevFrameData == null)
                return null;

            var frameData = new FrameData();

            // On each block face, the edge that touches neither of the previous frame's corners on
            // that face is its far edge, and these four edges form the new ring. A face with not
            // exactly one such edge stops the walk.
            frameData.m_baseEdge = GetOppositeEdge(data.m_baseFace, prevFrameData.m_begBaseVertex, prevFrameData.m_endBaseVertex);
            frameData.m_oppositeEdge = GetOppositeEdge(data.m_oppositeFace, prevFrameData.m_begOppositeVertex, prevFrameData.m_endOppositeVertex);
            frameData.m_begSideEdge = GetOppositeEdge(data.m_begSideFace, prevFrameData.m_begBaseVertex, prevFrameData.m_begOppositeVertex);
            frameData.m_endSideEdge = GetOppositeEdge(data.m_endSideFace, prevFrameData.m_endBaseVertex, prevFrameData.m_endOppositeVertex);

            if (frameData.m_baseEdge == null ||
                frameData.m_oppositeEdge == null ||
                frameData.m_begSideEdge == null ||
                frameData.m_endSideEdge == null)
                return null;

            // The new corners are the far ends of the block's long edges, seen from the previous
            // corners.
            frameData.m_begBaseVertex = data.m_begBaseEdge.GetOppositeVertexPtr(prevFrameData.m_begBaseVertex);
            frameData.m_endBaseVertex = data.m_endBaseEdge.GetOppositeVertexPtr(prevFrameData.m_endBaseVertex);
            frameData.m_begOppositeVertex = data.m_begOppositeEdge.GetOppositeVertexPtr(prevFrameData.m_begOppositeVertex);
            frameData.m_endOppositeVertex = data.m_endOppositeEdge.GetOppositeVertexPtr(prevFrameData.m_endOppositeVertex);

            if (frameData.m_begBaseVertex == null ||
                frameData.m_endBaseVertex == null ||
                frameData.m_begOppositeVertex == null ||
                frameData.m_endOppositeVertex == null)
                return null;

            // The links are set only once the frame is complete, so a failed frame leaves the
            // block without a next frame.
            data.m_nextFrame = frameData;
            frameData.m_prevData = data;

            // Block segment index: with several distinct segments, GetSegIndex matches the block's
            // start base edge or else takes the curve nearest the previous start base vertex. With
            // one segment, that segment's index is used. The opposite side is handled the same
            // way, but only when an opposite profile exists.
            if (m_baseProfileData.m_curvesCount > 1)
                data.m_baseSegIndex = m_baseProfileData.GetSegIndex(data.m_begBaseEdge, prevFrameData.m_begBaseVertex);
            else
                data.m_baseSegIndex = m_baseProfileData.m_sketchCurves.First().m_index;
            if (m_oppositeProfileData != null)
            {
                if (m_oppositeProfileData.m_curvesCount > 1)
                    data.m_oppositeSegIndex = m_oppositeProfileData.GetSegIndex(data.m_begOppositeEdge, prevFrameData.m_begOppositeVertex);
                else
                    data.m_oppositeSegIndex = m_oppositeProfileData.m_sketchCurves.First().m_index;
            }

            return frameData;
        }

        /// <summary>
        /// Edge of face that touches neither given vertex, or null unless exactly one edge does. On
        /// a four-sided face, given the ends of one edge, this is the edge across from it.
        /// </summary>
        private MbCurveEdge? GetOppositeEdge(MbFace face, MbVertex vertex1, MbVertex vertex2)
        {
            if (face == null || vertex1 == null || vertex2 == null)
                return null;

            var edges = face.GetAllEdges()
                .Where(o => !o.ContaintVertex(vertex1) && !o.ContaintVertex(vertex2))
                .ToList();

            return edges.Count == 1 ? edges[0] : null;
        }

        /// <summary>
        /// Finds the four faces ahead of frame and the four edges between them, and links the block
        /// to the frame.
        /// </summary>
        private BlockData? CreateNextBlockData(FrameData frame)
        {
            if (frame == null)
                return null;

            var data = new BlockData();

            // Faces behind the frame are excluded so that each frame edge yields the face ahead:
            // the cap for the first frame, the previous block's faces otherwise.
            var faces = frame.Faces;
            data.m_baseFace = GetNextFace(frame.m_baseEdge, faces);
            data.m_begSideFace = GetNextFace(frame.m_begSideEdge, faces);
            data.m_endSideFace = GetNextFace(frame.m_endSideEdge, faces);
            data.m_oppositeFace = GetNextFace(frame.m_oppositeEdge, faces);

            if (data.m_baseFace == null ||
                data.m_begSideFace == null ||
                data.m_endSideFace == null ||
                data.m_oppositeFace == null)
                return null;

            // When the face ahead of the base edge is also the face ahead of the start side edge,
            // the walk has reached a single closing face. It is stored as the frame's m_face and
            // no block is made.
            if (data.m_baseFace.EqualsPtr(data.m_begSideFace))
            {
                frame.m_face = data.m_baseFace;
                return null;
            }

            // The long edges are the shared edges of neighbouring block faces.
            data.m_begBaseEdge = GetBetweenEdge(data.m_baseFace, data.m_begSideFace);
            data.m_endBaseEdge = GetBetweenEdge(data.m_baseFace, data.m_endSideFace);
            data.m_begOppositeEdge = GetBetweenEdge(data.m_oppositeFace, data.m_begSideFace);
            data.m_endOppositeEdge = GetBetweenEdge(data.m_oppositeFace, data.m_endSideFace);

            if (data.m_begBaseEdge == null ||
                data.m_endBaseEdge == null ||
                data.m_begOppositeEdge == null ||
                data.m_endOppositeEdge == null)
                return null;

            // The links are set only after all checks pass.
            frame.m_nextData = data;
            data.m_prevFrame = frame;

            return data;
        }

        /// <summary>
        /// The one face of edge that is not in faces, or null when there is none or several.
        /// </summary>
        private MbFace? GetNextFace(MbCurveEdge edge, List<MbFace> faces)
        {
            if (edge == null || faces == null || faces.Count == 0)
                return null;

            var edgeFaces = edge.GetFaces().Where(o => faces.FindIndex(oo => oo.EqualsPtr(o)) < 0).ToList();

            return edgeFaces.Count != 1 ? null : edgeFaces[0];
        }

        /// <summary>
        /// The single edge shared by both faces, matched by MPtr; null when there is none or
        /// several.
        /// </summary>
        private MbCurveEdge? GetBetweenEdge(MbFace face1, MbFace face2)
        {
            if (face1 == null || face2 == null)
                return null;

            var edges1 = face1.GetAllEdges();
            var edges2 = face2.GetAllEdges();

            var commonEdges = edges1.IntersectBy(edges2.Select(o => o.MPtr), o => o.MPtr).ToList();

            return commonEdges.Count != 1 ? null : commonEdges[0];
        }

        /// <summary>
        /// A sketch curve with its segment index and a geometry wrapper used for type tests and
        /// overlap checks.
        /// </summary>
        private class SketchCurveData
        {
            public readonly Curve3d m_curve;
            public readonly long m_index;
            public readonly EntityGeometry m_geom;

            public SketchCurveData(Curve3d curve, long index)
            {
                m_curve = curve;
                m_index = index;
                m_geom = new EntityGeometry(curve);
            }
        }

        /// <summary>
        /// Curves of one sketch profile with their segment indexes, plus the profile's plane used
        /// for the in-plane tests.
        /// </summary>
        private class ProfileData
        {
            public readonly long m_curvesCount;
            public readonly List<SketchCurveData> m_sketchCurves = new List<SketchCurveData>();
            public readonly Plane3d m_plane;

            public ProfileData(SketchProfile profile)
            {
                // A null profile leaves the curve list empty and m_plane at its default.
                if (profile == null)
                    return;

                m_plane = profile.Plane;
                // Maps each vertex point to its persistent data value. A point already mapped
                // keeps its first value, so a point shared by several polylines keeps the value
                // from the first.
                var vertices = new Dictionary<Point3d, long>();
                var segIndex = new List<long>();

                var polylines = profile.GetPolylines();
                foreach (var polyline in polylines)
                {
                    for (int i = 0; i < polyline.Vertices.Count; i++)
                    {
                        Point3d point = polyline.Vertices[i].Point;
                        if (vertices.FirstOrDefault(o => o.Key == point).Value == 0)
                        {
                            long idx = polyline.Vertices.GetVertexPersistentData((uint)i);
                            vertices.Add(point, idx);
                        }
                    }

                    // Each segment takes its start point's value, unless an earlier segment
                    // already took that value; then it takes its end point's value instead.
                    // Example: segments P→Q and then P→R get P's value and then R's.
                    foreach (Curve3d curve in polyline.Segments)
                    {
                        long begSegIndex = vertices.FirstOrDefault(o => o.Key == curve.StartPoint).Value;
                        long endSegIndex = vertices.FirstOrDefault(o => o.Key == curve.EndPoint).Value;

                        if (segIndex.Contains(begSegIndex))
                            begSegIndex = endSegIndex;
                        segIndex.Add(begSegIndex);

                        m_sketchCurves.Add(new SketchCurveData(curve, begSegIndex));
                    }
                }

                // Number of distinct segment indexes, which can be fewer than the curves when
                // several curves share one index.
                m_curvesCount = m_sketchCurves.DistinctBy(o => o.m_index).Count();
            }

            /// <summary>
            /// Segment index for an edge: the first sketch curve the edge overlaps (same three
            /// statuses as in GetOverlapedEdgeIndex), or else the curve nearest vertex. Distances
            /// are rounded to 7 decimals, with ties going to the earlier curve. Returns -1 for an
            /// edge without geometry or for an empty profile.
            /// </summary>
            public long GetSegIndex(MbCurveEdge edge, MbVertex vertex)
            {
                var edgeGeom = edge.GetEntityGeometry();
                if (edgeGeom == null)
                    return -1;

                foreach (var item in m_sketchCurves)
                {
                    if (item.m_geom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d) ==
                        EntityGeometry.GeomOverlappingStatus.BaseOverlapped ||
                        item.m_geom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d) ==
                        EntityGeometry.GeomOverlappingStatus.Equal ||
                        item.m_geom.CurvesOverlappingStatus(edgeGeom, Service.Tol3d) ==
                        EntityGeometry.GeomOverlappingStatus.CurInCur)
                        return item.m_index;
                }

                var vertexPoint = vertex.GetEntityGeometry().Point;

                var dist = -1.0;
                var indexRes = -1L;
                foreach (var item in m_sketchCurves)
                {
                    var d = Math.Round(item.m_curve.DistanceTo(vertexPoint), 7);
                    if (dist < 0)
                    {
                        dist = d;
                        indexRes = item.m_index;
                    }
                    else if (dist > d)
                    {
                        dist = d;
                        indexRes = item.m_index;
                    }
                }

                return indexRes;
            }
        }

        /// <summary>
        /// Cross-section ring of four edges and four corner vertices between two blocks, or between
        /// a cap and a block. The segment indexes start at -1, meaning unknown.
        /// </summary>
        private class FrameData
        {
            public FrameData()
            { }

            public long m_baseSegIndex = -1;
            public MbCurveEdge? m_begSideEdge;
            public MbCurveEdge? m_baseEdge;
            public MbCurveEdge? m_endSideEdge;
            public MbCurveEdge? m_oppositeEdge;

            public MbVertex? m_begBaseVertex;
            public MbVertex? m_endBaseVertex;
            public MbVertex? m_begOppositeVertex;
            public MbVertex? m_endOppositeVertex;

            /// <summary>
            /// Cap face, set only on the first frame by GetStartFrame and on the last frame by
            /// CreateNextBlockData.
            /// </summary>
            public MbFace? m_face;

            public BlockData? m_prevData;
            public BlockData? m_nextData;
            public long m_oppositeSegIndex = -1;

            /// <summary>
            /// Faces behind the frame, excluded when finding the faces ahead of it.
            /// </summary>
            public List<MbFace> Faces
            {
                get
                {
                    if (m_prevData == null)
                        return new List<MbFace>() { m_face };

                    return m_prevData.Faces;
                }
            }
        }

        /// <summary>
        /// The four faces between two frames and the four long edges where those faces meet.
        /// </summary>
        private class BlockData
        {
            public MbCurveEdge? m_begBaseEdge;
            public MbCurveEdge? m_endBaseEdge;
            public MbCurveEdge? m_begOppositeEdge;
            public MbCurveEdge? m_endOppositeEdge;

            public MbFace? m_baseFace;
            public MbFace? m_begSideFace;
            public MbFace? m_endSideFace;
            public MbFace? m_oppositeFace;

            public FrameData? m_prevFrame;
            public FrameData? m_nextFrame;
            public long m_baseSegIndex = -1;
            public long m_oppositeSegIndex = -1;

            /// <summary>
            /// The four faces, in the order base, start side, end side, opposite.
            /// </summary>
            public List<MbFace> Faces
            {
                get
                {
                    return new List<MbFace>() { m_baseFace, m_begSideFace, m_endSideFace, m_oppositeFace };
                }
            }
        }

        /// <summary>
        /// Solid face with its position in m_faces and the indexes of its edges, which
        /// GetEdgeFaceIndexes fills.
        /// </summary>
        private class FaceData
        {
            public FaceData(MbFace face, int index)
            {
                m_face = face;
                m_index = index;
                // Sheet status is read once here; ComputeData chains only sheet faces.
                m_isSheet = face.IsSheetFace();
                m_isSide = face.IsSideFaceOfBend();
            }

            public readonly MbFace m_face;
            public readonly int m_index;
            public readonly List<int> m_edgeIndexes = new List<int>();

            public readonly bool m_isFirst;
            public readonly bool m_isSecond;
            public readonly bool m_isSheet;
            public readonly bool m_isSide;

            /// <summary>
            /// Duplicate edge indexes are ignored.
            /// </summary>
            public void AddEdgeIndex(int edgeIndex)
            {
                if (!m_edgeIndexes.Contains(edgeIndex))
                    m_edgeIndexes.Add(edgeIndex);
            }

            /// <summary>
            /// Two faces count as adjacent when they share any edge index.
            /// </summary>
            public bool IsAdjacent(FaceData data)
            {
                return data.m_edgeIndexes.Intersect(m_edgeIndexes).Count() > 0;
            }
        }

        /// <summary>
        /// Solid edge with its position in m_edges and the positions of its faces.
        /// </summary>
        private class EdgeData
        {
            public MbCurveEdge m_edge;
            public EntityGeometry m_geom;
            public int m_index;
            public List<int> m_faceIndexes = new List<int>();
            public EdgeData(MbCurveEdge edge, List<int> faceIndexes, int index)
            {
                m_edge = edge;
                m_geom = edge.GetEntityGeometry();
                m_faceIndexes = faceIndexes;
                m_index = index;
            }
        }
    }
}
