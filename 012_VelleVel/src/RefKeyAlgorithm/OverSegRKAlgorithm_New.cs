/*
 * Assigns reference keys to the keyless edges, vertices and faces of a solid where one or two bend
 * lines cross it, then gives modification keys to the bend faces and the edges and vertices around
 * them. The constructor gathers the solid's keyless edges. StartAlgorithm has initialData split
 * those edges into EdgeFrame groups of four (base, two side edges, opposite), ordered along the
 * first bend line. setKeysByBaseFrames then numbers frames that share an adjacent face,
 * setKeysBaySideFacesWithoutKeys fills missing face keys from edge keys, and the items gathered by
 * getModifyObjects get modification keys. Each EdgeFrame removes the edges it takes from the
 * shared keyless list, so that list must end empty. A failed step ends the run early; otherwise
 * every item still without a key is painted Bisque.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.ObjectInspector;
using Pelvira.ObjectInspector.Smarts;
using VelleVel.Extensions;
using BelneNor;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Класс вычисляющий ключи при переобозначении сегментов линии изгиба.
    /// Базируется на фрейме
    /// </summary>
    class OverSegRKAlgorithm_New : RKAlgorithmBase
    {
        /// <summary>
        /// Holds one or two segments; initialData accepts no other count, and the first one also
        /// orders the edges of both lines.
        /// </summary>
        List<MbLineSegment3D> m_bendLines = new List<MbLineSegment3D>();

        /// <summary>
        /// Shared pool of edges that still have no key; every EdgeFrame built in initialData
        /// removes its four edges from it.
        /// </summary>
        List<MbCurveEdge> m_edgesToProcessing = new List<MbCurveEdge>();
        /// <summary>
        /// Bend faces and their edges and vertices, given modification keys after the frame keys
        /// are set, in the order they were added here.
        /// </summary>
        List<MbTopologyItem> m_modifyitems = new List<MbTopologyItem>();

        /// <summary>
        /// Frames of the first bend line; "opposite" frames are built from edges left on the bend
        /// faces of the base frames.
        /// </summary>
        List<EdgeFrame> m_first_baseFrames = new List<EdgeFrame>();
        List<EdgeFrame> m_first_oppositeFrames = new List<EdgeFrame>();
        List<EdgeFrame> m_second_baseFrames = new List<EdgeFrame>();
        List<EdgeFrame> m_second_oppositeFrames = new List<EdgeFrame>();

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="solid">Обрабатываемый солид</param>
        /// <param name="bendLines">Обрабатываемые линии изгибa</param>
        public OverSegRKAlgorithm_New(MbSolid solid, List<MbLineSegment3D> bendLines) : base(solid)
        {

            // With a null solid the edge list stays empty, and the bend line list stays empty as
            // well, so initialData returns false and nothing is keyed.
            if (solid == null)
                return;
            m_bendLines = bendLines;

            CreatedSolid.GetEdges(m_edgesToProcessing);

            // Keeps only edges whose key is null; these are the only edges this algorithm assigns
            // keys to.
            m_edgesToProcessing.RemoveAll(o => !o.GetRefKeyFEV().IsNull);

        }

        /// <summary>
        /// Дополняет объекты, котоыре необходимо будет назначить ключи принудительно.
        /// </summary>
        bool getModifyObjects()
        {
            // Without keyless edges there are no bend faces to collect, and m_modifyitems stays
            // empty.
            if (m_edgesToProcessing == null || m_edgesToProcessing.Count == 0)
                return false;

            // Собираем изгибы, содержащие ребра, идущие по линии изгиба на солиде.
            // с помощью них определим ребра по торцевым граням,
            //  - они торцевые, если имеют лишь одну общую грань с гранями изгибов
            //    и общую вершину с ребром данного изгиба, идущим по ЛИ типа ребер торца.

            var bendsFaces = m_edgesToProcessing
                                .SelectMany(o => o.GetSheetFaces())
                                .DistinctBy(o => o.MPtr)
                                .Where(o => o.IsBendFace())
                                .ToList();

            // Faces are taken once each (DistinctBy on MPtr) and only if they are bend faces
            // touching a keyless edge.
            m_modifyitems.AddRange(bendsFaces);

            // Edges of those bend faces that are not in the keyless pool, and so already have
            // keys, are modified instead of being keyed anew.
            var sheetCurveEdges = bendsFaces
                                    .SelectMany(o => o.GetAllEdges())
                                    .DistinctBy(o => o.MPtr)
                                    .Where(o => m_edgesToProcessing.Find(oo =>
                                                        oo.EqualsPtr(o)) == null)
                                    .ToList();

            m_modifyitems.AddRange(sheetCurveEdges);

            // Собираем остальные решетки
            var sideFaces = new List<MbFace>();
            CreatedSolid.GetFaces(sideFaces);
            // Keeps only faces that have no key yet.
            sideFaces.RemoveAll(o => !o.GetRefKeyFEV().IsNull);


            // Edges of the keyless faces, leaving out edges that are in the keyless pool or
            // already collected from the bend faces, so no edge is added twice.
            var sideFacesAllEdges = sideFaces
                                        .SelectMany(o => o.GetAllEdges())
                                        .DistinctBy(o => o.MPtr)
                                        .Where(o => m_edgesToProcessing.Find(oo =>
                                                        oo.EqualsPtr(o)) == null)
                                        .Where(o => sheetCurveEdges.Find(oo =>
                                                        oo.EqualsPtr(o)) == null)
                                        .ToList();
            m_modifyitems.AddRange(sideFacesAllEdges);

            // Only vertices of the keyed bend face edges that already have a key are added;
            // keyless ones are left to the EdgeFrame keys.
            var vertices = sheetCurveEdges
                                .SelectMany(o => o.GetVertices())
                                .DistinctBy(o => o.MPtr)
                                .Where(o => !o.GetRefKeyFEV().IsNull)
                                .ToList();
            m_modifyitems.AddRange(vertices);

            // The caller ignores this result, since an empty pool was already rejected by the
            // count check.
            return true;
        }


        /// <summary>
        /// Builds the frames for each bend line and succeeds only when every keyless edge ends up
        /// in some frame.
        /// </summary>
        bool initialData()
        {
            // Accepts exactly one or two bend lines.
            if (m_bendLines.Count == 0 || m_bendLines.Count > 2)
                return false;

            // Each frame takes exactly four edges, so a pool of 8 edges can fill two frames, while
            // 6 can never be used up.
            if (m_edgesToProcessing.Count % 4 != 0)
            {
                McContext.DebugOutputMessage("OverSegRKAlgorithm_New не смог назначить ключи. Количество ребер без ключей не кратно 4ем.", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            // Runs before the frames take edges out of the pool, because its filters compare
            // against the full keyless set.
            getModifyObjects();

            // Parameters along this first segment sort the edges and pick the start and end
            // vertices for both lines, so both lines share one direction.
            var bendSegment = SmUtils.ConvertToCurve3d(m_bendLines[0]) as LineSeg3d;

            for (int index = 0, len = m_bendLines.Count; index < len; index++)
            {
                var results = new List<EdgeFrame>();
                var resultsOpposite = new List<EdgeFrame>();

                var segment = m_bendLines[index];
                // Base edges are keyless edges that lie on the current bend line segment.
                var overlappedEdges = m_edgesToProcessing.Where(x => x.IsOverlapWithSegment(segment)).ToList();

                // Sorting by the parameter of each begin vertex gives the position index j, which
                // goes into the frame's vertex and edge keys: the edge nearest the start of the
                // first segment gets 0.
                if (overlappedEdges.Count > 1)
                    overlappedEdges = overlappedEdges.OrderBy(o => bendSegment.ParamOf(o.begVertex.cartPoint.ConvertToPoint3d())).ToList();

                for (int j = 0, fin = overlappedEdges.Count; j < fin; j++)
                {
                    // The pool is passed by ref and shrinks as each frame is built; index > 0
                    // marks the second bend line, which flips the frame's side.
                    var fr = new EdgeFrame(overlappedEdges[j], bendSegment,
                                            ref m_edgesToProcessing, j, index > 0);

                    if (!fr.m_isOk)
                    {
                        McContext.DebugOutputMessage("OverSegRKAlgorithm_New не смог назначить ключи. Не удалось построить рамку по базовому ребру.", McContext.DebugMessageTypeEnum.Error);
                        return false;
                    }
                    results.Add(fr);
                }

                // The opposite frames are sought on the bend faces of the base frames just built.
                var facesBaseFrame = results.Select(o => o.m_bendFace).ToList();

                var facesEdges = facesBaseFrame.SelectMany(o => o.GetAllEdges()).ToList();

                // Edges of those faces that are still keyless at this point become base edges of
                // the opposite frames.
                var edgesOpposite = m_edgesToProcessing.FindAll(o => facesEdges.Find(oo => oo.EqualsPtr(o)) != null).ToList();

                for (int j = 0, fin = edgesOpposite.Count; j < fin; j++)
                {
                    // Same construction as above, with the opposite flag set, which changes Side
                    // and the vertex and side edge numbers.
                    var fr = new EdgeFrame(edgesOpposite[j], bendSegment,
                                            ref m_edgesToProcessing, j, index > 0, true);

                    if (!fr.m_isOk)
                    {
                        McContext.DebugOutputMessage("OverSegRKAlgorithm_New не смог назначить ключи. Не удалось построить рамку по базовому ребру.", McContext.DebugMessageTypeEnum.Error);
                        return false;
                    }
                    resultsOpposite.Add(fr);
                }

                // The first line fills the first pair of lists, any later line the second pair.
                if (index == 0)
                {
                    m_first_baseFrames = results;
                    m_first_oppositeFrames = resultsOpposite;
                }
                else
                {
                    m_second_baseFrames = results;
                    m_second_oppositeFrames = resultsOpposite;
                }
            }

            // Edges left over mean some keyless edge belongs to no frame, and the run stops before
            // any key is set.
            if (m_edgesToProcessing.Count > 0)
            {
                McContext.DebugOutputMessage("OverSegRKAlgorithm_New не смог назначить ключи. Обработаны не все ребра.", McContext.DebugMessageTypeEnum.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives the base and opposite edge keys to each frame; offsetDataIndex 0 gives data 1 and
        /// 2, offset 2 gives data 3 and 4.
        /// </summary>
        void setKeysByBaseFrames(List<EdgeFrame> frames, uint offsetDataIndex)
        {
            if (frames == null || frames.Count == 0)
                return;

            // Frames are grouped by the soft key of their adjacent face; GroupBy keeps the list
            // order, so inside a group frames stay sorted along the bend line.
            Dictionary<RefKeyFEV, List<EdgeFrame>> groupedList = frames
                                                                    .GroupBy(o => o.m_faceSoftRefKey)
                                                                    .ToDictionary(n => n.Key, n => n.ToList());

            foreach (var pair in groupedList)
            {
                var faceRefkey = pair.Key;
                var faceFramesCount = pair.Value.Count;

                // The Side of the group's first frame is used for every frame in the group.
                var keyTmpBase = Helper_RefKeyFEV.CreateKey(
                    RefKeyFEV.Topology.Face,
                    faceRefkey,
                    new List<uint>() {
                        pair.Value[0].Side,
                        1 + offsetDataIndex
                    });

                var keyTmpOpposite = Helper_RefKeyFEV.CreateKey(
                    RefKeyFEV.Topology.Face,
                    faceRefkey,
                    new List<uint>() {
                        pair.Value[0].Side,
                        2 + offsetDataIndex
                    });

                // Each template yields as many split keys as the group has frames; frame i gets
                // key i from both lists.
                var keysGenBase = Helper_RefKeyFEV.GenerateSplitKeys(keyTmpBase, faceFramesCount);
                var keyGenOpposite = Helper_RefKeyFEV.GenerateSplitKeys(keyTmpOpposite, faceFramesCount);

                for (int frameIndex = 0; frameIndex < faceFramesCount; frameIndex++)
                {
                    pair.Value[frameIndex].setKeys(keysGenBase[frameIndex], keyGenOpposite[frameIndex], SetRefKeyToTopologyElement);
                }
            }
        }

        /// <summary>
        /// Gives keys to bend faces that have none, copying from the keys of their edges.
        /// </summary>
        bool setKeysBaySideFacesWithoutKeys()
        {
            var sideFaces = new List<MbFace>();

            sideFaces.AddRange(
                m_first_baseFrames.Select(o => o.m_bendFace).ToList()
            );
            sideFaces.AddRange(
                m_second_baseFrames.Select(o => o.m_bendFace).ToList()
            );

            // Faces of both bend lines are taken once each, then every edge around them is taken
            // once.
            var allEdgesAround = sideFaces
                                    .DistinctBy(o => o.MPtr).ToList()
                                    .SelectMany(o => o.GetAllEdges())
                                    .DistinctBy(o => o.MPtr).ToList();

            // Every edge here must already be keyed; a keyless edge, a missing neighbouring face
            // or two keyless neighbours ends the whole step with false.
            foreach (var edge in allEdgesAround)
            {
                var rk = edge.GetRefKeyFEV();
                if (rk.IsNull)
                    return false;

                // Находим смежные грани

                var faceMinus = edge.faceMinus; // левая
                var facePlus = edge.facePlus; // правая

                if (faceMinus == null || facePlus == null)
                    return false;

                var refKeyFacePlus = facePlus.GetRefKeyFEV();
                var refKeyFaceMinus = faceMinus.GetRefKeyFEV();

                if (refKeyFacePlus.IsNull && refKeyFaceMinus.IsNull)
                    return false;

                // Only a face with no key gets one, built from the face and the edge key; when
                // both faces are keyed nothing changes.
                if (refKeyFacePlus.IsNull || refKeyFaceMinus.IsNull)
                {
                    if (refKeyFacePlus.IsNull)
                    {
                        var keyPlus = Helper_RefKeyFEV.CreateKey(facePlus, rk);
                        if (!SetRefKeyToTopologyElement(keyPlus, facePlus))
                            return false;

                        continue;
                    }
                    else
                    {
                        var keyMinus = Helper_RefKeyFEV.CreateKey(faceMinus, rk);
                        if (!SetRefKeyToTopologyElement(keyMinus, faceMinus))
                            return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Keys are set in a fixed order: frame edges and vertices first, then the missing face
        /// keys, then modification keys.
        /// </summary>
        protected override void StartAlgorithm()
        {
            if (!initialData())
                return;

            // Base frames use data indices 1 and 2, opposite frames 3 and 4; the second line uses
            // the same offsets as the first.
            setKeysByBaseFrames(m_first_baseFrames, 0);
            setKeysByBaseFrames(m_first_oppositeFrames, 2);
            setKeysByBaseFrames(m_second_baseFrames, 0);
            setKeysByBaseFrames(m_second_oppositeFrames, 2);

            // On failure the modification keys are not set and nothing is painted.
            if (!setKeysBaySideFacesWithoutKeys())
                return;

            // A null or empty modification key skips its item; a failed set ends the run.
            foreach (var item in m_modifyitems)
            {
                var key = Helper_RefKeyFEV.CreateModifyKey(item);
                if(key != null && !key.IsNull)
                {
                    if (!SetRefKeyToTopologyElement(key, item))
                        return;
                }
            }

            // Every item of the solid still without a key is painted Bisque.
            var allItems = new List<MbTopologyItem>();
            CreatedSolid.GetItems(allItems);
            allItems.RemoveAll(o => !o.GetRefKeyFEV().IsNull);
            foreach (var item in allItems) 
            {
                item.SetColorC3D(System.Drawing.Color.Bisque);
            }
        }

        /// <summary>
        /// Представляет из себя части каркаса, идущего вдоль одного ребра.
        /// Каждый EdgeFrame идет вдоль одного из двух ребер (eT), по которому проходит линия изгиба (ЛИ).
        /// Иначе говоря, EdgeFrame это всё, что распололожено по сторонам от ЛИ и краям, 
        /// ограниченное данным расположением ребра и берет начало в его вершинах.
        /// </summary>
        class EdgeFrame
        {
            /// <summary>
            /// Matches the callback that setKeys uses to write each key; a false result stops
            /// setKeys.
            /// </summary>
            public delegate bool SetRefKeyToTopologyElement(RefKeyFEV refKey, MbTopologyItem element, bool bAllowThrowException = true);

            /// <summary>
            /// Stays false when the constructor returns early, and then setKeys refuses to work.
            /// </summary>
            public readonly bool m_isOk;

            public readonly bool m_isOpposite;

            /// <summary>
            /// Order of the base edge along the bend line, written into every vertex and side edge
            /// key.
            /// </summary>
            readonly uint m_segmentPosition;
            /// <summary>
            /// True when the bend face lies on the plus side of the base edge, inverted for the
            /// second bend line.
            /// </summary>
            readonly bool m_isLeftOfBend;

            MbCurveEdge m_baseEdge;
            MbCurveEdge m_oppositeEdge;
            MbCurveEdge m_startSideEdge;
            MbCurveEdge m_endSideEdge;

            MbVertex m_baseStartVertex;
            MbVertex m_baseEndVertex;
            MbVertex m_OppositeStartVertex;
            MbVertex m_OppositeEndVertex;

            /// <summary>
            /// The bend face next to the base edge; initialData finds the opposite frames through
            /// it.
            /// </summary>
            public readonly MbFace m_bendFace;
            /// <summary>
            /// Soft form of the key of the base edge's other face; it groups frames and is the
            /// parent of all their keys.
            /// </summary>
            public readonly RefKeyFEV m_faceSoftRefKey;

            /// <summary>
            /// Left and not opposite gives 1, left and opposite 2, right and not opposite 2, right
            /// and opposite 1.
            /// </summary>
            public uint Side
            {
                get
                {
                    if (m_isLeftOfBend)
                    {
                        return m_isOpposite ? 2u : 1u;
                    }
                    else
                    {
                        return m_isOpposite ? 1u : 2u;
                    }
                }
            }

            /// <summary>
            /// Builds a frame from the base edge, two side edges through its vertices and the edge
            /// joining their far vertices, and removes the four edges from the shared pool.
            /// </summary>
            public EdgeFrame(MbCurveEdge baseEdge, LineEnt3d edgeBend, 
                                ref List<MbCurveEdge> edgesWithoutRefkey, int position, bool isSecondaryLineBend, bool isOpposite = false) 
            {
                if (baseEdge == null || edgeBend == null || edgesWithoutRefkey == null || edgesWithoutRefkey.Count == 0)
                    return;

                m_segmentPosition = (uint)position;
                m_isOpposite = isOpposite;
                m_baseEdge = baseEdge;


                var baseEdgeFaces = m_baseEdge.GetFaces();

                // The base edge must touch a bend face and exactly one other face, and that other
                // face must have a key.
                m_bendFace = baseEdgeFaces.Find(o => o.IsBendFace());
                if (m_bendFace == null)
                    return;

                baseEdgeFaces.RemoveAll(o => o.EqualsPtr(m_bendFace));

                if (baseEdgeFaces.Count != 1)
                    return;

                m_faceSoftRefKey = baseEdgeFaces[0].GetRefKeyFEV();
                if (m_faceSoftRefKey.IsNull)
                    return;
                else
                    m_faceSoftRefKey = m_faceSoftRefKey.SoftKey();

                // Compared by pointer with facePlus, so a bend face on the minus side gives false.
                m_isLeftOfBend = m_baseEdge.facePlus.EqualsPtr(m_bendFace);

                if (isSecondaryLineBend)
                    m_isLeftOfBend = !m_isLeftOfBend;


                // ребро расположено в начале ЛИ или в конце?
                var paramBegin = edgeBend.ParamOf(baseEdge.begVertex.cartPoint.ConvertToPoint3d());
                var paramEnd = edgeBend.ParamOf(baseEdge.endVertex.cartPoint.ConvertToPoint3d());

                // An edge whose two vertices project to one parameter has no direction along the
                // bend, so the frame fails.
                if (paramBegin == paramEnd)
                    return;

                // The vertex with the smaller parameter becomes the start, for example parameters
                // 0.2 and 0.7 make the begin vertex the start.
                if (paramBegin < paramEnd)
                {
                    m_baseStartVertex = baseEdge.begVertex;
                    m_baseEndVertex = baseEdge.endVertex;
                }
                else
                {
                    m_baseStartVertex = baseEdge.endVertex;
                    m_baseEndVertex = baseEdge.begVertex;
                }

                // товарищ баз эдж не имеет отношения к дальнейшему
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_baseEdge));

                // The base edge is removed above, so each vertex must lie on exactly one other
                // keyless edge; zero or several edges stop the frame.
                var startSideEdges = edgesWithoutRefkey.FindAll(o => o.ContaintVertex(m_baseStartVertex));

                if (startSideEdges.Count != 1)
                {
                    return;
                }

                var endSideEdges = edgesWithoutRefkey.FindAll(o => o.ContaintVertex(m_baseEndVertex));

                if (endSideEdges.Count != 1)
                {
                    return;
                }

                m_startSideEdge = startSideEdges[0];
                m_endSideEdge = endSideEdges[0];

                // The far ends of the two side edges must be joined by one more keyless edge,
                // which becomes the opposite edge.
                m_OppositeStartVertex = m_startSideEdge.GetOppositeVertexPtr(m_baseStartVertex);
                m_OppositeEndVertex = m_endSideEdge.GetOppositeVertexPtr(m_baseEndVertex);

                m_oppositeEdge = edgesWithoutRefkey.Find(o => o.ContaintVertex(m_OppositeStartVertex) && o.ContaintVertex(m_OppositeEndVertex));
                if(m_oppositeEdge == null)
                {
                    return;
                }
                


                // Removal happens only on success; on a failure only the base edge has already
                // left the pool.
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_startSideEdge));
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_endSideEdge));
                edgesWithoutRefkey.RemoveAll(o => o.EqualsPtr(m_oppositeEdge));

                // Reached only when all four edges and four vertices are found.
                m_isOk = true;
            }

            /// <summary>
            /// Writes the given keys to the base and opposite edges and builds parent-based keys
            /// for the side edges and all four vertices.
            /// </summary>
            public bool setKeys(RefKeyFEV baseKey, RefKeyFEV oppositeKey, SetRefKeyToTopologyElement doSetKey)
            {
                if (!m_isOk || baseKey == null || oppositeKey == null
                            || baseKey.IsNull || oppositeKey.IsNull || doSetKey == null)
                    return false;

                var side = Side;

                // Vertex keys carry side, position and a number: 5 to 8 for base frames, 1 to 4
                // for opposite ones, so the two kinds of frame differ.
                var keyBSV = Helper_RefKeyFEV.CreateKey(m_baseStartVertex, m_faceSoftRefKey,
                                    new List<uint>()
                                    {
                                                side,
                                                m_segmentPosition,
                                                m_isOpposite ? 1u : 5u
                                    }
                );

                var keyBEV = Helper_RefKeyFEV.CreateKey(m_baseEndVertex, m_faceSoftRefKey,
                                    new List<uint>()
                                    {
                                                side,
                                                m_segmentPosition,
                                                m_isOpposite ? 2u : 6u
                                    }
                );

                var keyOSV = Helper_RefKeyFEV.CreateKey(m_OppositeStartVertex, m_faceSoftRefKey,
                                    new List<uint>()
                                    {
                                                side,
                                                m_segmentPosition,
                                                m_isOpposite ? 3u : 7u
                                    }
                );

                var keyOEV = Helper_RefKeyFEV.CreateKey(m_OppositeEndVertex, m_faceSoftRefKey,
                                    new List<uint>()
                                    {
                                                side,
                                                m_segmentPosition,
                                                m_isOpposite ? 4u : 8u
                                    }
                );

                // Side edges get 3 and 4 in base frames and 1 and 2 in opposite ones.
                var keyES = Helper_RefKeyFEV.CreateKey(m_startSideEdge, m_faceSoftRefKey,
                                    new List<uint>()
                                    {
                                                side,
                                                m_segmentPosition,
                                                m_isOpposite ? 1u : 3u
                                    }
                );

                var keyEE = Helper_RefKeyFEV.CreateKey(m_endSideEdge, m_faceSoftRefKey,
                                    new List<uint>()
                                    {
                                                side,
                                                m_segmentPosition,
                                                m_isOpposite ? 2u : 4u
                                    }
                );

                // Edges are set before vertices, and the first failure stops, leaving the keys set
                // before it in place.
                if (!doSetKey(baseKey, m_baseEdge))
                    return false;
                if (!doSetKey(oppositeKey, m_oppositeEdge))
                    return false;

                if (!doSetKey(keyES, m_startSideEdge))
                    return false;
                if (!doSetKey(keyEE, m_endSideEdge))
                    return false;

                if (!doSetKey(keyBSV, m_baseStartVertex))
                    return false;
                if (!doSetKey(keyBEV, m_baseEndVertex))
                    return false;
                if (!doSetKey(keyOSV, m_OppositeStartVertex))
                    return false;
                if (!doSetKey(keyOEV, m_OppositeEndVertex))
                    return false;
                return true;
            }
        }
    }
}
