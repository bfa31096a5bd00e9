/*
 * Assigns reference keys (RefKeyFEV) to faces, edges and vertices of a solid around a set of bend
 * edges, and never overwrites an element that already has a key. For each given edge, the
 * constructor builds a JointBendEdgeData that walks two chains of unkeyed faces outward, cuts each
 * face into a Frame, pairs the chains' transverse strips into SideData, and stops at a face both
 * chains reach. StartAlgorithm gathers the TopologyData records from all ready chains. It writes
 * records that cannot be merged at once. It then matches mergeable records that fall on the same
 * or coincident element and combines their keys. Every new key is built by reuse from keys already
 * on the solid, so a bend edge whose single side face has no key is skipped.
 */
using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using NetC3D.CssgCommand;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Расстановка RefKey для состоюния гиба детала - "Гиб соединения"
    /// </summary>
    class JointBendRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Расстановка RefKey для состоюния гиба детала - "Гиб соединения"
        /// </summary>
        /// <param name="solid">Деталь для расстановки</param>
        /// <param name="edges">Список ребер гибов</param>
        /// <param name="iBends">Количество сегментов для гибов</param>
        public JointBendRKAlgorithm( MbSolid solid, List< MbCurveEdge > edges, int iBends )
            : base( solid )
        {
            // Every edge of the solid is gathered first, so that each chain can look for its
            // starting edges among them.
            List< MbCurveEdge > notDefinedEdges = new System.Collections.Generic.List< MbCurveEdge >();
            solid.GetEdges( notDefinedEdges );
            // Only edges that have no key yet become CurveData candidates. GetNearestCurveData
            // picks each chain's starting base and opposite curve from this shared list.
            var notDefinedCurveDatas = notDefinedEdges.Where( o => SmUtils.GetRefKeyFEV( o ).IsNull ).Select( o => new CurveData( o ) ).ToList( );

            foreach ( var edge in edges )
            {
                // Chain construction rejects an edge whose side face, faces or chains do not have
                // the expected shape. Such an edge leaves m_isReady false and is not kept, so
                // m_parentFrames holds only fully built chains.
                var frame = new JointBendEdgeData( edge, notDefinedCurveDatas, iBends * 2 );
                if ( frame.m_isReady )
                {
                    m_parentFrames.Add( frame );
                }
            }
        }

        protected override void StartAlgorithm( )
        {
            List< TopologyData > topologyDatas = new List< TopologyData >( );
            // When exactly one chain exists, it also extends keys across the quad faces beyond its
            // first side strips (GetAddingTopologyDatas). With several chains that extension is
            // skipped.
            bool isAlone = m_parentFrames.Count == 1;

            foreach ( var parentFrame in m_parentFrames.Where( o => o.m_isReady ) )
            {
                var datas = parentFrame.GetTopologyDatas( isAlone );
                topologyDatas.AddRange( datas );
            }

            // No ready chain produced any record, so there is nothing to assign.
            if ( topologyDatas.Count == 0 )
            {
                return;
            }

            // First pass: records that cannot be merged (every face, split parallel edges, indexed
            // side edges and bridging edges) are written directly. The IsNull check keeps a key
            // already present on the element.
            foreach ( var data in topologyDatas.Where( o => !o.m_canBeMerged ).ToList( ) )
            {
                if ( data.m_item != null && SmUtils.GetRefKeyFEV( data.m_item ).IsNull )
                {
                    SetRefKeyToTopologyElement( data.m_key, data.m_item, true );
                }
            }

            // Only mergeable records remain after this: vertices, single side edges, strip
            // bounding edges and the edges added by GetAddingTopologyDatas. They are handled
            // separately per level, which is the frame's 1-based position in its chain, or 0 for
            // elements at the parent or added beyond it.
            topologyDatas.RemoveAll( o => !o.m_canBeMerged );

            foreach ( var levelGroup in topologyDatas.GroupBy( o => o.m_level ) )
            {
                var levelDatas = levelGroup.ToList( );

                // On level 0, records are grouped by the element's native pointer, so only records
                // for the very same element are combined.
                if ( levelGroup.Key == 0 )
                {
                    // The dictionary is keyed by the first record's item of each pointer group.
                    // Its value lists the keys of every record for that element, in the order the
                    // records were produced.
                    var itemKeys = levelDatas.GroupBy( o => o.m_item.MPtr )
                                             .ToDictionary( o => o.First( ).m_item, o => o.Select( oo => oo.m_key ).ToList( ) );

                    foreach ( var itemKey in itemKeys )
                    {
                        // Two keys on one element give a composite key. It is initialised from the
                        // element's own topology kind and holds both keys under data 5. A single
                        // key is set as it is. Three or more keys on one element leave it without
                        // a key in this pass.
                        if ( itemKey.Value.Count == 2 )
                        {
                            var compositeKey = new RefKeyFEV( );
                            compositeKey.InitByFeatureID( itemKey.Key.MapToRefKeyTopology( ), RefKeyFEV.CurrentFeatureID );
                            compositeKey.AppendComposite( 5, itemKey.Value, RefKeyFEV.CurrentFeatureID );
                            if ( SmUtils.GetRefKeyFEV( itemKey.Key ).IsNull )
                            {
                                SetRefKeyToTopologyElement( compositeKey, itemKey.Key, true );
                            }
                        }
                        else if ( itemKey.Value.Count == 1 && SmUtils.GetRefKeyFEV( itemKey.Key ).IsNull )
                        {
                            SetRefKeyToTopologyElement( itemKey.Value[0], itemKey.Key, true );
                        }
                    }
                    continue;
                }

                // Other levels pair records by geometric equality rather than by pointer. Each
                // pass takes the first remaining record, collects every record Equal to it, and
                // removes all records whose element is among those collected. The list therefore
                // shrinks on every pass, because a record always equals itself.
                while ( levelDatas.Count > 0 )
                {
                    var currentData = levelDatas[0];
                    // Equal also matches different vertices with the same point, and different
                    // edges of the same length that overlap. Records from neighbouring frames or
                    // strips that describe coincident geometry therefore land in one group.
                    var currentDatas = levelDatas.Where( o => o.Equals( currentData ) ).ToList( );
                    levelDatas.RemoveAll( o => currentDatas.FindIndex( oo => oo.m_item.EqualsPtr( o.m_item ) ) >= 0 );

                    // An unmatched record gets its own key, but only if the element is still
                    // unkeyed.
                    if ( currentDatas.Count == 1 )
                    {
                        if ( SmUtils.GetRefKeyFEV( currentData.m_item ).IsNull )
                        {
                            SetRefKeyToTopologyElement( currentData.m_key, currentData.m_item, true );
                        }
                    }
                    else if ( currentDatas.Count == 2 )
                    {
                        // A matched pair gets two keys, each built from both records, one for each
                        // element. A group of three or more is left unassigned here.
                        RefKeyFEV mergeKey1 = null;
                        RefKeyFEV mergeKey2 = null;
                        CreateMergeKeys( currentDatas[0].m_key, currentDatas[1].m_key, out mergeKey1, out mergeKey2 );
                        if ( SmUtils.GetRefKeyFEV( currentDatas[0].m_item ).IsNull )
                        {
                            SetRefKeyToTopologyElement( mergeKey1, currentDatas[0].m_item, true );
                        }
                        if ( SmUtils.GetRefKeyFEV( currentDatas[1].m_item ).IsNull )
                        {
                            SetRefKeyToTopologyElement( mergeKey2, currentDatas[1].m_item, true );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// mergeKey1 starts from key1 and merges in key2, and mergeKey2 does the reverse. The two
        /// elements of a matched pair therefore carry keys built from the same two sources in
        /// opposite order.
        /// </summary>
        private void CreateMergeKeys( RefKeyFEV key1, RefKeyFEV key2, out RefKeyFEV mergeKey1, out RefKeyFEV mergeKey2 )
        {
            mergeKey1 = new RefKeyFEV( key1 );
            mergeKey1.MergeFrom( key2, RefKeyFEV.CurrentFeatureID );
            mergeKey2 = new RefKeyFEV( key2 );
            mergeKey2.MergeFrom( key1, RefKeyFEV.CurrentFeatureID );
        }

        /// <summary>
        /// Вспомогательный класс для перераспределения RefKey, при расстановки RefKey для состоюния гиба детала - "Гиб соединения" по алгоритму
        /// </summary>
        private class CurveData
        {
            /// <summary>
            /// Holds an unkeyed edge together with its geometry. The geometry is read once here, so
            /// the candidate filters in GetNearestCurveData do not fetch it again for every chain.
            /// </summary>
            public readonly MbCurveEdge m_curve;
            public readonly EntityGeometry m_curveGeom;

            public bool m_isUse;

            public CurveData( MbCurveEdge curve )
            {
                m_curve = curve;
                m_curveGeom = m_curve.GetEntityGeometry( );
            }
        }

        /// <summary>
        /// Describes one planned key assignment: the element, its key, its level and whether
        /// StartAlgorithm may merge it with other records. The constructor chosen sets the kind.
        /// Faces are never mergeable, vertices always are, and edges use the flag passed in. Only
        /// the field of that kind is set, and Equals relies on the other two staying null.
        /// </summary>
        private class TopologyData
        {
            private readonly MbFace m_face;
            private readonly MbVertex m_vertex;
            private readonly MbCurveEdge m_edge;

            /// <summary>
            /// Common handle to the element, whatever its kind. StartAlgorithm and GetKeyFromArray
            /// compare it by pointer.
            /// </summary>
            public readonly MbTopologyItem m_item;

            public readonly RefKeyFEV m_key;

            public readonly bool m_canBeMerged;

            /// <summary>
            /// Frames and strips use 1 and up; 0 marks elements keyed against the parent edge or
            /// found beyond the chains.
            /// </summary>
            public readonly uint m_level;

            public TopologyData( MbFace face, RefKeyFEV key, uint level )
            {
                m_face = face;

                m_key = key;

                m_level = level;

                m_canBeMerged = false;

                m_item = face;
            }

            public TopologyData( MbVertex vertex, RefKeyFEV key, uint level )
            {
                m_vertex = vertex;

                m_key = key;

                m_level = level;

                m_canBeMerged = true;

                m_item = vertex;
            }

            public TopologyData( MbCurveEdge edge, RefKeyFEV key, uint level, bool canMerged )
            {
                m_edge = edge;

                m_key = key;

                m_level = level;

                m_canBeMerged = canMerged;

                m_item = edge;
            }

            /// <summary>
            /// Same element pointer gives true. Two vertices are equal only if their points are
            /// exactly equal. Two edges are equal when their lengths differ by at most 1e-7 and
            /// their curves overlap. Faces with different pointers, and mixed kinds, are never
            /// equal.
            /// </summary>
            public bool Equals(TopologyData data)
            {
                if (m_item.EqualsPtr(data.m_item))
                {
                    return true;
                }
                if ( m_vertex != null && data.m_vertex != null )
                {
                    return m_vertex.cartPoint == data.m_vertex.cartPoint;
                }
                if ( m_edge != null && data.m_edge != null )
                {
                    // The cheap length test runs first, so the geometric overlap test runs only
                    // for edges of matching length.
                    if (Math.Abs(m_edge.metricLength - data.m_edge.metricLength) > 1e-07)
                    {
                        return false;
                    }
                    return OverlapEdge(m_edge, data.m_edge);
                }

                return false;
            }

            bool OverlapEdge(MbCurveEdge edge1, MbCurveEdge edge2)
            {
                if ( edge1 == null || edge2 == null )
                {
                    return false;
                }
                var geom1 = edge1.GetEntityGeometry( );
                var geom2 = edge2.GetEntityGeometry( );

                // The Equal, Overlapped and SdExist overlap statuses, computed with the Tol3d
                // tolerance, count as coincident. Any other status does not.
                var overlap = geom1.CurvesOverlappingStatus( geom2, Service.Tol3d );

                switch ( overlap )
                {
                    case EntityGeometry.GeomOverlappingStatus.Equal:
                    case EntityGeometry.GeomOverlappingStatus.Overlapped:
                    case EntityGeometry.GeomOverlappingStatus.SdExist:
                        return true;

                    default:
                        return false;
                }

            }
        }

        /// <summary>
        /// Вспомогательный класс для расстановки RefKey, при расстановки RefKey для состоюния гиба детала - "Гиб соединения" по алгоритму
        /// </summary>
        private class JointBendEdgeData
        {
            /// <summary>
            /// One face of a chain split into four parts. The base side runs along the edge the
            /// frame was built from. The opposite side is the other line parallel to it. The two
            /// transverse chains (m_begEdges, m_endEdges) join the base side's ends to the opposite
            /// side's ends. Each parallel side may be cut into at most three pieces, labelled beg,
            /// center and end.
            /// </summary>
            private class Frame
            {
                /// <summary>
                /// Левое пееднее ребро боковой грани в базовом ребре
                /// </summary>
                public MbCurveEdge m_baseBegEdge;
                /// <summary>
                /// Правое пееднее ребро боковой грани в базовом ребре
                /// </summary>
                public MbCurveEdge m_baseEndEdge;

                /// <summary>
                /// Базовый центральное ребро боковой грани
                /// </summary>
                public MbCurveEdge m_baseCenterEdge { get; private set; }
                /// <summary>
                /// Соединенные базовыми ребрами перепендикулярные ребра с левой стороны от центрального
                /// </summary>
                public List<MbCurveEdge> m_begEdges = new List< MbCurveEdge >();
                /// <summary>
                /// Соединенные базовыми ребрами перепендикулярные ребра с правой стороны от центрального
                /// </summary>
                public List<MbCurveEdge> m_endEdges = new List< MbCurveEdge >();

                /// <summary>
                /// Противоплоложное центральное ребро боковой грани
                /// </summary>
                public MbCurveEdge m_oppositeCenterEdge;

                /// <summary>
                /// Левое пееднее ребро боковой грани в противоположном ребре 
                /// </summary>
                public MbCurveEdge m_oppositeBegEdge;
                /// <summary>
                /// Правое пееднее ребро боковой грани в противоположном ребре 
                /// </summary>
                public MbCurveEdge m_oppositeEndEdge;

                /// <summary>
                /// Ends of the base side and of the opposite side. The beg ends belong to the
                /// m_begEdges chain and the end ends to the m_endEdges chain.
                /// </summary>
                public MbVertex m_baseBegVertex;

                public MbVertex m_baseEndVertex;

                public MbVertex m_oppositeBegVertex;

                public MbVertex m_oppositeEndVertex;

                public MbFace m_face;

                public bool m_isReady;

                /// <summary>
                /// 1-based position of the frame in its chain. It is appended to keys as data, so
                /// frames at different depths get different keys.
                /// </summary>
                public readonly uint m_level;

                /// <param name="face">Гранть для расстановки</param>
                /// <param name="baseEdge">Базовое ребро</param>
                /// <param name="vector">Вектор перемещения</param>
                /// <param name="level">Текущий уровень</param>
                public Frame( MbFace face, MbCurveEdge baseEdge, Vector3d vector, int level )
                {
                    // The level passed in is the number of frames already in the chain. For
                    // example, 0 becomes 1 and 2 becomes 3. A negative value is treated as 0.
                    m_level = Convert.ToUInt16( ( level < 0 ? 0 : level ) + 1 );

                    m_face = face;

                    m_baseCenterEdge = baseEdge;
                    var edges = face.GetAllEdges( );

                    // The axis passes through the start of the base edge and points in the chain
                    // direction. When the base edge is not straight, the axis is null, every
                    // distance below is -1, no group survives, and the frame stays not ready.
                    var axis = GetAxis( baseEdge, vector );

                    // Straight face edges parallel to the axis are grouped by their rounded
                    // distance to it, and the -1 groups are dropped. For a rectangle built on its
                    // base edge, the groups are {base edge} at 0 and {opposite edge} at its width,
                    // and the two transverse edges are excluded. Ascending order makes the nearest
                    // group the base side.
                    var commonEdgesGroups = edges.GroupBy( o => DistanceToParallelAxis( axis, o ) ).Where( o => !( o.Key == -1 ) ).OrderBy( o => o.Key );

                    // The face must have exactly two parallel lines. Any other number leaves the
                    // frame not ready.
                    if ( commonEdgesGroups.Count( ) != 2 )
                    {
                        return;
                    }

                    var baseEdges = commonEdgesGroups.First( ).ToList( );
                    var oppositeEdges = commonEdgesGroups.Last( ).ToList( );

                    // This removes from the local copy of the face's edges only. What is left are
                    // the transverse edges, which the chain walks below consume.
                    edges.RemoveAll( o => baseEdges.FindIndex( oo => oo.EqualsPtr( o ) ) >= 0 );
                    edges.RemoveAll( o => oppositeEdges.FindIndex( oo => oo.EqualsPtr( o ) ) >= 0 );

                    // There must be at least one transverse edge per side, and no parallel side
                    // may have more than three pieces.
                    if ( edges.Count < 2 || baseEdges.Count > 3 || oppositeEdges.Count > 3 )
                    {
                        return;
                    }

                    // Base-side vertices, each counted once, are sorted by their parameter along
                    // the axis. The first and last are the base side's two ends.
                    var sortVertices = baseEdges.SelectMany( o => o.GetVertices( ) ).DistinctBy( o => o.MPtr ).OrderBy( o => axis.ParamOf( o.GetEntityGeometry( ).Point, Service.Tol3d ) ).ToList( );

                    m_baseBegVertex = sortVertices.First( );
                    m_baseEndVertex = sortVertices.Last( );
                    // Ordering by distance from the beg vertex puts the base pieces in beg,
                    // center, end order.
                    baseEdges = OrderCurves( baseEdges, m_baseBegVertex );

                    // GetUtitedCurves removes the edges it chains from edges. The edges.Count > 0
                    // test below therefore rejects a face that has a transverse edge on neither
                    // chain.
                    m_begEdges = GetUtitedCurves( edges, m_baseBegVertex );
                    m_endEdges = GetUtitedCurves( edges, m_baseEndVertex );

                    if ( m_begEdges.Count == 0 || m_endEdges.Count == 0 || edges.Count > 0 )
                    {
                        return;
                    }
                    // The far end of each transverse chain is an end of the opposite side. The
                    // opposite pieces are ordered from the opposite beg end.
                    m_oppositeBegVertex = GetLastVertex( m_begEdges, m_baseBegVertex );
                    m_oppositeEndVertex = GetLastVertex( m_endEdges, m_baseEndVertex );
                    oppositeEdges = OrderCurves( oppositeEdges, m_oppositeBegVertex );

                    // Three base pieces are assigned in order. With two pieces, the given base
                    // edge stays center: if it comes first, the other piece is the end piece,
                    // otherwise the first piece is taken as beg. With one piece, only center is
                    // set.
                    if ( baseEdges.Count == 3 )
                    {
                        m_baseBegEdge = baseEdges[0];
                        m_baseCenterEdge = baseEdges[1];
                        m_baseEndEdge = baseEdges[2];
                    }
                    else if ( baseEdges.Count == 2 )
                    {
                        if ( baseEdges[0].EqualsPtr( m_baseCenterEdge ) )
                        {
                            m_baseEndEdge = baseEdges[1];
                        }
                        else
                        {
                            m_baseBegEdge = baseEdges[0];
                        }
                    }

                    // With one or three opposite pieces, the pieces are taken in order. The else
                    // branch handles the two-piece case.
                    if ( oppositeEdges.Count == 1 )
                    {
                        m_oppositeCenterEdge = oppositeEdges[0];
                    }
                    else if ( oppositeEdges.Count == 3 )
                    {
                        m_oppositeBegEdge = oppositeEdges[0];
                        m_oppositeCenterEdge = oppositeEdges[1];
                        m_oppositeEndEdge = oppositeEdges[2];
                    }
                    else
                    {
                        // The split between center and side piece is found from rounded distances
                        // of both pieces to both base ends. For example, d1=2 and d2=6 with
                        // d3=d4=5 give by1=4 > by2=0. The piece farther from the beg vertex, here
                        // piece 1, becomes the end piece, and piece 0 becomes center.
                        var distance1 = Math.Round( oppositeEdges[0].DistanceToPoint( m_baseBegVertex.cartPoint ), 7 );
                        var distance2 = Math.Round( oppositeEdges[1].DistanceToPoint( m_baseBegVertex.cartPoint ), 7 );
                        var distance3 = Math.Round( oppositeEdges[0].DistanceToPoint( m_baseEndVertex.cartPoint ), 7 );
                        var distance4 = Math.Round( oppositeEdges[1].DistanceToPoint( m_baseEndVertex.cartPoint ), 7 );
                        var by1 = Math.Abs( distance1 - distance2 );
                        var by2 = Math.Abs( distance3 - distance4 );
                        // When the two distance differences are equal, the end vertex decides
                        // instead, and the piece farther from it becomes the beg piece. If both
                        // its distances are also equal, no opposite piece is assigned. The null
                        // center edge then makes InitialFrames reject the chain.
                        if ( by1 > by2 )
                        {
                            if ( distance1 != distance2 )
                            {
                                if ( distance1 > distance2 )
                                {
                                    m_oppositeEndEdge = oppositeEdges[0];
                                    m_oppositeCenterEdge = oppositeEdges[1];
                                }
                                else
                                {
                                    m_oppositeCenterEdge = oppositeEdges[0];
                                    m_oppositeEndEdge = oppositeEdges[1];
                                }
                            }
                        }
                        else
                        {
                            if ( distance3 != distance4 )
                            {
                                if ( distance3 > distance4 )
                                {
                                    m_oppositeBegEdge = oppositeEdges[0];
                                    m_oppositeCenterEdge = oppositeEdges[1];
                                }
                                else
                                {
                                    m_oppositeCenterEdge = oppositeEdges[0];
                                    m_oppositeBegEdge = oppositeEdges[1];
                                }
                            }
                        }
                    }

                    // This is reached only after every shape check has passed, so m_isReady marks
                    // a fully split face.
                    m_isReady = true;
                }

                /// <summary>
                /// Returns null for a missing edge or for an edge that is not a line segment.
                /// </summary>
                private Line3d GetAxis( MbCurveEdge edge, Vector3d vector )
                {
                    if ( edge == null )
                    {
                        return null;
                    }
                    var geom = edge.GetEntityGeometry( );
                    if ( geom.LineSeg == null )
                    {
                        return null;
                    }
                    return new Line3d( geom.LineSeg.StartPoint, vector );
                }

                /// <summary>
                /// Всписок базовых ребер
                /// </summary>
                public List< MbCurveEdge > BaseEdges
                {
                    get
                    {
                        // A fresh list is built on each call, in beg, center, end order, with
                        // missing pieces dropped. Its Count is therefore the number of pieces,
                        // from 1 to 3, and callers compare these counts between frames.
                        return new List<MbCurveEdge>()
                        {
                            m_baseBegEdge, m_baseCenterEdge, m_baseEndEdge
                        }.Where( o => o != null ).ToList( );
                    }
                }

                public List<MbCurveEdge> OppositeEdges
                {
                    get
                    {
                        return new List<MbCurveEdge>()
                        {
                            m_oppositeBegEdge, m_oppositeCenterEdge, m_oppositeEndEdge
                        }.Where( o => o != null ).ToList( );
                    }
                }

                /// <summary>
                /// Takes every endpoint of the chain once and returns the one farthest from
                /// firstVertex. The caller makes sure the chain is not empty, since Last would
                /// throw on an empty sequence.
                /// </summary>
                private MbVertex GetLastVertex(List<MbCurveEdge> curves, MbVertex firstVertex )
                {
                    return curves.SelectMany( o => new List< MbVertex >( )
                    {
                        o.begVertex, o.endVertex
                    } ).DistinctBy( o => o.MPtr ).OrderBy( o => firstVertex.DistanceToPoint( o.cartPoint ) ).Last( );
                }

                /// <summary>
                /// Walks a path of connected edges from firstVertex. At each step it takes any
                /// remaining edge that contains the current vertex and moves to that edge's other
                /// end. Each edge taken is removed from the caller's list. For example, with e1
                /// from v0 to v1 and e2 from v1 to v2, a walk from v0 yields e1 then e2 and stops
                /// at v2.
                /// </summary>
                private List< MbCurveEdge > GetUtitedCurves( List< MbCurveEdge > curves, MbVertex firstVertex )
                {
                    List< MbCurveEdge > result = new List< MbCurveEdge >( );
                    if ( curves == null || curves.Count == 0 || firstVertex == null )
                    {
                        return result;
                    }

                    MbVertex currVertex = firstVertex;

                    while ( true )
                    {
                        if ( curves.Count == 0 )
                        {
                            break;
                        }

                        // The walk ends when no remaining edge touches the current vertex, or when
                        // the list runs out.
                        var curve = curves.Find( o => o.ContaintVertex( currVertex ) );
                        if ( curve == null )
                        {
                            break;
                        }
                        result.Add( curve );
                        curves.Remove( curve );
                        currVertex = curve.GetOppositeVertexPtr( currVertex );
                    }

                    // The result is re-sorted by distance from firstVertex, so the edge that
                    // touches the base side comes first.
                    return OrderCurves( result, firstVertex );
                }

                /// <summary>
                /// Sorts by each edge's distance to the vertex point.
                /// </summary>
                private List< MbCurveEdge > OrderCurves( List< MbCurveEdge > curves, MbVertex firstVertex )
                {
                    return curves.OrderBy( o => o.DistanceToPoint( firstVertex.cartPoint ) ).ToList( );
                }

                /// <summary>
                /// Returns -1 for a missing edge, a missing axis, a curved edge or an edge not
                /// parallel to the axis. The grouping above drops that value.
                /// </summary>
                private double DistanceToParallelAxis( Line3d axis, MbCurveEdge edge )
                {
                    if ( edge == null )
                    {
                        return -1;
                    }
                    var edgeGeom = edge.GetEntityGeometry( );

                    if ( axis == null || edgeGeom.LineSeg == null || !axis.IsParallelTo( edgeGeom.LineSeg ) )
                    {
                        return -1;
                    }
                    // Rounding to 7 decimal places lets edges on the same line, with tiny numeric
                    // differences, fall into one group.
                    return Math.Round( axis.DistanceTo( edgeGeom.LineSeg ), 7 );
                }

                /// <summary>
                /// Формирует структуру RefKey для текущего сдвига
                /// </summary>
                /// <param name="key">RefKey текущей rib-грани</param>
                /// <param name="prevFrame">Предыдущий сдвиг</param>
                public List< TopologyData > GetTopologyDatas( RefKeyFEV key, Frame prevFrame )
                {
                    // key is the parent curve's key (base or opposite chain). prevFrame is the
                    // next frame outward, or null for the last frame.
                    List< TopologyData > result = new List< TopologyData >( );

                    // The face key reuses the chain key with the frame level added. The record is
                    // stored at level 0, but faces are never mergeable, so StartAlgorithm writes
                    // it in its first pass whatever the level.
                    var faceKey = GetKeyReuse( RefKeyFEV.Topology.Face, key, m_level );
                    result.Add( new TopologyData( m_face, faceKey, 0) );

                    result.AddRange( GetTopologyDataParallelEdges( key, prevFrame ) );
                    result.AddRange( GetTopologyDataSideEdges( key, prevFrame ) );
                    result.AddRange( GetTopologyDataVerticies( key, prevFrame ) );

                    return result;
                }

                /// <summary>
                /// Формирует структуру RefKey для граней и ребер, не входящих в боковые грани
                /// </summary>
                /// <param name="key">RefKey текущей грани соединения ребр гибов</param>
                /// <param name="prevFrame">Предыдущий сдвиг</param>
                private List< TopologyData > GetTopologyDataParallelEdges( RefKeyFEV key, Frame prevFrame )
                {
                    List< TopologyData > result = new List< TopologyData >();


                    // The boundary with the next frame is keyed from whichever side is cut into
                    // more pieces: this frame's opposite side or the next frame's base side. One
                    // split key is made per piece, seeded from the chain key plus the level.
                    var prevCurves = OppositeEdges;
                    if ( prevFrame != null && prevFrame.BaseEdges.Count > prevCurves.Count )
                    {
                        prevCurves = prevFrame.BaseEdges;
                    }
                    var edgeKeys = Helper_RefKeyFEV.GenerateSplitKeys( GetKeyWithData( key, m_level ), prevCurves.Count );

                    for ( int i = 0; i < edgeKeys.Count; i++ )
                    {
                        result.Add(new TopologyData( prevCurves[i], edgeKeys[i], m_level, false ));
                    }

                    // Only the first frame keys its own base side, at level 0. The base side of
                    // each later frame is covered when its predecessor keys the shared boundary.
                    if ( m_level == 1 )
                    {
                        var baseCurves = BaseEdges;
                        var edge0Keys = Helper_RefKeyFEV.GenerateSplitKeys( GetKeyWithData( key, 0 ), baseCurves.Count );

                        for ( int i = 0; i < edge0Keys.Count; i++ )
                        {
                            result.Add( new TopologyData( baseCurves[i], edge0Keys[i], 0, false ) );
                        }
                    }

                    return result;
                }

                /// <summary>
                /// Формирует структуру RefKey для боковых граней
                /// </summary>
                /// <param name="key">RefKey текущей грани соединения ребр гибов</param>
                /// <param name="prevFrame">Предыдущий сдвиг</param>
                private List< TopologyData > GetTopologyDataSideEdges( RefKeyFEV key, Frame prevFrame )
                {
                    List< TopologyData > result = new List< TopologyData >( );

                    // The beg chain is keyed with data 0 and the end chain with data 1. A chain of
                    // one edge gets that key directly as a mergeable record. Longer chains get
                    // indexed keys: for two edges, GetKeyWithData(edge0Key, 0) and
                    // GetKeyWithData(edge0Key, 1), both not mergeable.
                    var edge0Key = GetKeyReuse( RefKeyFEV.Topology.Edge, key, m_level );

                    edge0Key.AppendData( 0 );

                    if ( m_begEdges.Count == 1 )
                    {
                        result.Add( new TopologyData( m_begEdges[0], edge0Key, m_level, true ) );
                    }
                    else
                    {
                        for ( int i = 0; i < m_begEdges.Count; i++ )
                        {
                            var edgeKey = GetKeyWithData( edge0Key, Convert.ToUInt16( i ) );
                            result.Add( new TopologyData( m_begEdges[i], edgeKey, m_level, false ) );
                        }
                    }

                    var edge1Key = GetKeyReuse( RefKeyFEV.Topology.Edge, key, m_level );

                    edge1Key.AppendData( 1 );

                    if ( m_endEdges.Count == 1 )
                    {
                        result.Add( new TopologyData( m_endEdges[0], edge1Key, m_level, true ) );
                    }
                    else
                    {
                        for ( int i = 0; i < m_endEdges.Count; i++ )
                        {
                            var edgeKey = GetKeyWithData( edge1Key, Convert.ToUInt16( i ) );
                            result.Add( new TopologyData( m_endEdges[i], edgeKey, m_level, false ) );
                        }
                    }

                    return result;
                }

                /// <summary>
                /// Формирует структуру RefKey для вершин боковых и не боковых граней
                /// </summary>
                /// <param name="key">RefKey текущей грани соединения ребр гибов</param>
                /// <param name="prevFrame">Предыдущий сдвиг</param>
                private List< TopologyData > GetTopologyDataVerticies( RefKeyFEV key, Frame prevFrame )
                {
                    List< TopologyData > result = new List< TopologyData >( );

                    // The ends of the far boundary get the chain key plus the level plus 0 (beg)
                    // or 1 (end).
                    var v0Key = GetKeyReuse( RefKeyFEV.Topology.Vertex, key, m_level );

                    v0Key.AppendData( 0 );

                    var v1Key = GetKeyReuse( RefKeyFEV.Topology.Vertex, key, m_level );

                    v1Key.AppendData( 1 );

                    // Data 0 makes GetKeyReuse append nothing, so vb0Key and vb1Key are plain
                    // reuses of v0Key and v1Key. They are used for the outer ends of a beg or end
                    // piece on the far boundary.
                    var vb0Key = GetKeyReuse( RefKeyFEV.Topology.Vertex, v0Key, 0 );
                    var vb1Key = GetKeyReuse( RefKeyFEV.Topology.Vertex, v1Key, 0 );

                    MbVertex vertex0 = null, vb0 = null, vertex1 = null, vb1 = null;

                    // The boundary vertices come from the same side that
                    // GetTopologyDataParallelEdges keyed. If there is no next frame, this frame's
                    // opposite ends are used. If the next frame has more base pieces, its base
                    // ends and the far ends of its beg and end pieces are used. Otherwise this
                    // frame's opposite ends and the far ends of its own beg and end pieces are
                    // used.
                    if ( prevFrame == null )
                    {
                        vertex0 = m_oppositeBegVertex;
                        vertex1 = m_oppositeEndVertex;
                    }
                    else if ( prevFrame.BaseEdges.Count > OppositeEdges.Count )
                    {
                        // GetOppositeVertexPtr gives the other end of the beg or end piece, the
                        // inner point where that piece meets the center piece.
                        vertex0 = prevFrame.m_baseBegVertex;
                        vertex1 = prevFrame.m_baseEndVertex;
                        if ( prevFrame.m_baseBegEdge != null )
                        {
                            vb0 = prevFrame.m_baseBegEdge.GetOppositeVertexPtr( vertex0 );
                        }
                        if ( prevFrame.m_baseEndEdge != null )
                        {
                            vb1 = prevFrame.m_baseEndEdge.GetOppositeVertexPtr( vertex1 );
                        }
                    }
                    else
                    {
                        vertex0 = m_oppositeBegVertex;
                        vertex1 = m_oppositeEndVertex;
                        if ( m_oppositeBegEdge != null )
                        {
                            vb0 = m_oppositeBegEdge.GetOppositeVertexPtr( vertex0 );
                        }
                        if ( m_oppositeEndEdge != null )
                        {
                            vb1 = m_oppositeEndEdge.GetOppositeVertexPtr( vertex1 );
                        }
                    }

                    // Both boundary ends are always recorded. An inner point is recorded only when
                    // the matching beg or end piece exists.
                    result.Add( new TopologyData( vertex0, v0Key, m_level ) );

                    if ( vb0 != null )
                    {
                        result.Add( new TopologyData( vb0, vb0Key, m_level ) );
                    }

                    result.Add( new TopologyData( vertex1, v1Key, m_level ) );

                    if ( vb1 != null )
                    {
                        result.Add( new TopologyData( vb1, vb1Key, m_level ) );
                    }

                    // The first frame also keys the base side's vertices at level 0, together with
                    // the inner points of its base beg and end pieces, again by reuse of the new
                    // vertex keys.
                    if ( m_level == 1 )
                    {
                        var v00Key = GetKeyReuse( RefKeyFEV.Topology.Vertex, key, 0 );

                        v00Key.AppendData( 0 );

                        var v01Key = GetKeyReuse( RefKeyFEV.Topology.Vertex, key, 0 );

                        v01Key.AppendData( 1 );

                        result.Add( new TopologyData( m_baseBegVertex, v00Key, 0 ) );
                        result.Add( new TopologyData( m_baseEndVertex, v01Key, 0 ) );

                        if ( m_baseBegEdge != null )
                        {
                            var otherTopology = m_baseBegEdge.GetOppositeVertexPtr( m_baseBegVertex );
                            if ( otherTopology != null )
                            {
                                var otherKey = GetKeyReuse( RefKeyFEV.Topology.Vertex, v00Key, 0 );
                                result.Add( new TopologyData( otherTopology, otherKey, 0 ) );
                            }
                        }

                        if ( m_baseEndEdge != null )
                        {
                            var otherTopology = m_baseEndEdge.GetOppositeVertexPtr( m_baseEndVertex );
                            if ( otherTopology != null )
                            {
                                var otherKey = GetKeyReuse( RefKeyFEV.Topology.Vertex, v01Key, 0 );
                                result.Add( new TopologyData( otherTopology, otherKey, 0 ) );
                            }
                        }
                    }

                    return result;
                }

                /// <summary>
                /// Always builds an Edge-typed key, even when the resulting key is for a side edge.
                /// Unlike GetKeyReuse, it appends data even when the data is 0, so index 0 still
                /// gives a separate key.
                /// </summary>
                private RefKeyFEV GetKeyWithData( RefKeyFEV key, uint data )
                {
                    RefKeyFEV result = new RefKeyFEV();

                    result.InitByElemID( RefKeyFEV.Topology.Edge, RefKeyFEV.CurrentFeatureID );

                    result.AppendReuse( key, RefKeyFEV.CurrentFeatureID );

                    result.AppendData( data );

                    return result;
                }


                /// <summary>
                /// A data value of 0 appends nothing. GetKeyReuse(t, k) and GetKeyReuse(t, k, 0)
                /// therefore give the same key.
                /// </summary>
                private RefKeyFEV GetKeyReuse( RefKeyFEV.Topology type, RefKeyFEV key, uint data = 0)
                {
                    RefKeyFEV result = new RefKeyFEV();
                    result.InitByElemID( type, RefKeyFEV.CurrentFeatureID );
                    result.AppendReuse( key, RefKeyFEV.CurrentFeatureID );

                    if ( data > 0 )
                    {
                        result.AppendData( data );
                    }

                    return result;
                }
            }

            /// <summary>
            /// A strip of faces between one transverse chain of a base-chain frame and the matching
            /// chain of the opposite-chain frame on the same level. It records the two edges that
            /// bound the strip at its ends.
            /// </summary>
            private class SideData
            {
                public MbCurveEdge m_begEdge;
                public MbCurveEdge m_endEdge;

                private uint m_level;

                public List< MbFace > m_faces = new List< MbFace >();
                public List< MbCurveEdge > m_edges = new List< MbCurveEdge >();

                /// <summary>
                /// begVertex and endVertex are the frame's base and opposite ends of that chain.
                /// Any mismatch returns early, which can leave the lists partly filled.
                /// GetTopologyDatas then returns nothing if either bounding edge is still null.
                /// </summary>
                public SideData( uint level, List<MbCurveEdge> begEdges, List<MbCurveEdge> endEdges, MbVertex begVertex, MbVertex endVertex )
                {
                    m_level = level;

                    if (begEdges == null || endEdges == null|| begEdges.Count == 0 || endEdges.Count == 0 || begVertex == null || endVertex == null)
                    {
                        return;
                    }

                    if ( begEdges.Count != endEdges.Count )
                    {
                        return;
                    }

                    for ( int i = 0; i < begEdges.Count; i++ )
                    {
                        MbCurveEdge baseCommonEdge = null, oppositeCommonEdge = null;
                        // For each index, there must be exactly one face shared by the i-th edges
                        // of the two chains. Apart from those two edges, that face must have
                        // exactly two more edges: the strip's crossings.
                        var face = GetCommonFace( begEdges[i], endEdges[i] );
                        if ( face == null )
                        {
                            return;
                        }
                        var edges = face.GetAllEdges( ).Where( o => !o.EqualsPtr( begEdges[i] ) && !o.EqualsPtr( endEdges[i] ) ).ToList( );
                        if ( edges.Count != 2 )
                        {
                            return;
                        }
                        m_faces.Add( face );

                        // The crossing that touches begVertex becomes m_begEdge and the one that
                        // touches endVertex becomes m_endEdge. A later face overwrites them
                        // whenever it finds one.
                        baseCommonEdge = edges.Find( o => o.ContaintVertex( begVertex ) );
                        oppositeCommonEdge = edges.Find( o => o.ContaintVertex( endVertex ) );

                        if (baseCommonEdge != null)
                        {
                            m_begEdge = baseCommonEdge;
                        }
                        if (oppositeCommonEdge != null)
                        {
                            m_endEdge = oppositeCommonEdge;
                        }

                        // Crossings that touch neither end vertex are kept in m_edges.
                        edges.RemoveAll( o => o.EqualsPtr( baseCommonEdge ) || o.EqualsPtr( oppositeCommonEdge ) );

                        m_edges.AddRange( edges );
                    }

                    // A crossing shared by adjacent strip faces appears twice, so the list is
                    // deduplicated by pointer.
                    m_edges = m_edges.DistinctBy( o => o.MPtr ).ToList( );
                }

                private static MbFace GetCommonFace( MbCurveEdge edge1, MbCurveEdge edge2 )
                {
                    var faces1 = edge1.GetFaces( );
                    var faces2 = edge2.GetFaces( );
                    // Faces are compared by native pointer. Exactly one shared face is required,
                    // and none or several give null.
                    List< MbFace > commonfaces = faces1.IntersectBy( faces2.Select( o => o.MPtr ), o => o.MPtr ).ToList( );
                    if ( commonfaces.Count != 1 )
                    {
                        return null;
                    }
                    return commonfaces[0];
                }

                /// <summary>
                /// Формируется структура RefKey для выбранной боковой грани
                /// </summary>
                /// <param name="key">RefKey текущего центрального ребра боковой грани</param>
                /// <param name="data">Дополнительная информация о позиции</param>
                public List< TopologyData > GetTopologyDatas( RefKeyFEV key, uint data, SideData nextSideData )
                {
                    List< TopologyData > result = new List< TopologyData >();

                    // Nothing is produced without a usable key, without any face or inner edge, or
                    // when either bounding edge is missing.
                    if ( key == null || key.IsNull || ( m_faces.Count == 0 && m_edges.Count == 0 ) || m_begEdge == null | m_endEdge == null )
                    {
                        return result;
                    }

                    // The face key is the chain key plus level plus side (0 for beg, 1 for end).
                    // With several faces, each one also gets its index.
                    var faceKey = GetReuseKey( RefKeyFEV.Topology.Face, key, m_level, data );

                    if ( m_faces.Count == 1 )
                    {
                        TopologyData faceData = new TopologyData( m_faces[0], faceKey, m_level );
                        result.Add( faceData );
                    }
                    else if ( m_faces.Count > 1 )
                    {
                        for ( int i = 0; i < m_faces.Count; i++ )
                        {
                            var faceKeyWithData = new RefKeyFEV(faceKey);
                            faceKeyWithData.AppendData( Convert.ToUInt16( i ) );
                            TopologyData faceData = new TopologyData( m_faces[i], faceKeyWithData, m_level );
                            result.Add( faceData );
                        }
                    }

                    // On even levels both bounding edges are recorded as mergeable: m_begEdge at
                    // level-1 and m_endEdge at its own level. On odd levels only the first strip
                    // records m_begEdge, at level 0. Levels start at 1, so level-1 never goes
                    // below 0.
                    if ( m_level % 2 == 0 )
                    {
                        var baseEdgeKey = GetReuseKey( RefKeyFEV.Topology.Edge, key, m_level - 1, data );
                        TopologyData edgeData = new TopologyData( m_begEdge, baseEdgeKey, m_level - 1, true );
                        result.Add( edgeData );
                        var oppositeEdgeKey = GetReuseKey( RefKeyFEV.Topology.Edge, key, m_level, data );
                        TopologyData oppositeEdgeData = new TopologyData( m_endEdge, oppositeEdgeKey, m_level, true );
                        result.Add( oppositeEdgeData );

                        // When the next strip does not start at this strip's end edge, a gap lies
                        // between them. The face joining them gets the face key plus 5, and the
                        // next strip's beg edge gets the end-edge key plus 5, not mergeable.
                        if ( nextSideData != null && !m_endEdge.EqualsPtr( nextSideData.m_begEdge ) )
                        {
                            var commonFace = GetCommonFace( m_endEdge, nextSideData.m_begEdge );
                            if ( commonFace != null )
                            {
                                var comFaceKey = new RefKeyFEV( faceKey );
                                comFaceKey.AppendData( 5 );
                                TopologyData faceData = new TopologyData( commonFace, comFaceKey, m_level );
                                result.Add( faceData );
                            }
                            var comEdgeKey = new RefKeyFEV( oppositeEdgeKey );
                            comEdgeKey.AppendData( 5 );
                            TopologyData edgeData2 = new TopologyData( nextSideData.m_begEdge, comEdgeKey, m_level, false );
                            result.Add( edgeData2 );
                        }
                    }
                    else
                    {
                        // On odd levels this key is built for every strip but recorded only on
                        // level 1.
                        var baseEdgeKey = GetReuseKey( RefKeyFEV.Topology.Edge, key, m_level - 1, data );

                        if ( m_level == 1 )
                        {
                            TopologyData edgeData = new TopologyData( m_begEdge, baseEdgeKey, m_level - 1, true );
                            result.Add( edgeData );
                        }

                        // On odd levels the bridging key plus 5 goes to this strip's own end edge
                        // rather than to the next strip's beg edge. The joining face is recorded
                        // at level-1.
                        if ( nextSideData != null && !m_endEdge.EqualsPtr( nextSideData.m_begEdge ) )
                        {
                            var oppositeEdgeKey = GetReuseKey( RefKeyFEV.Topology.Edge, key, m_level, data );


                            var commonFace = GetCommonFace( m_endEdge, nextSideData.m_begEdge );
                            if ( commonFace != null )
                            {
                                var comFaceKey = new RefKeyFEV( faceKey );
                                comFaceKey.AppendData( 5 );
                                TopologyData faceData = new TopologyData( commonFace, comFaceKey, m_level - 1);
                                result.Add( faceData );
                            }
                            var comEdgeKey = new RefKeyFEV( oppositeEdgeKey );
                            comEdgeKey.AppendData( 5 );
                            TopologyData edgeData2 = new TopologyData( m_endEdge, comEdgeKey, m_level, false );
                            result.Add( edgeData2 );
                        }
                    }

                    return result;
                }

                /// <summary>
                /// The key is the reused key followed by two data values. For example, the level 2
                /// strip on the end side gives reuse(key), 2, 1.
                /// </summary>
                private RefKeyFEV GetReuseKey( RefKeyFEV.Topology topology, RefKeyFEV key, uint data1, uint data2 )
                {
                    RefKeyFEV result = new RefKeyFEV( );
                    result.InitByFeatureID( topology, RefKeyFEV.CurrentFeatureID );
                    result.AppendReuse( key, RefKeyFEV.CurrentFeatureID );
                    result.AppendData( data1 );
                    result.AppendData( data2 );
                    return result;
                }
            }

            /// <summary>
            /// Set only when both the parent-face step and the chain walk succeed. The caller drops
            /// the chain otherwise.
            /// </summary>
            public readonly bool m_isReady;
            /// <summary>
            /// The two chains are filled in pairs, so index i in both lists holds level i+1.
            /// InitialSideElements pairs them by that index.
            /// </summary>
            private List<Frame> m_baseFrames = new List<Frame>();
            private List<Frame> m_oppositeFrames = new List<Frame>();

            /// <summary>
            /// One SideData per level for each transverse side, in level order, each paired with
            /// the next one when keys are generated.
            /// </summary>
            private List<SideData> m_begSideElements = new List<SideData>();
            private List<SideData> m_endSideElements = new List<SideData>();

            /// <summary>
            /// The unkeyed edges where the base and opposite chains start, chosen from the
            /// candidate list.
            /// </summary>
            private CurveData m_baseCurve;
            private CurveData m_oppositeCurve;

            /// <summary>
            /// Keys of the bend edge and of the three other edges of its side face. They are not
            /// checked here. SideData returns nothing for a side whose key IsNull.
            /// </summary>
            private RefKeyFEV m_baseCurveKey;
            private RefKeyFEV m_oppositeCurveKey;

            private RefKeyFEV m_begCurveKey;
            private RefKeyFEV m_endCurveKey;

            /// <summary>
            /// m_faceKey is the side face's key and must not be null. m_finishFace is the face
            /// where both chains end.
            /// </summary>
            private RefKeyFEV m_faceKey;
            private MbFace m_finishFace;

            /// <summary>
            /// Both setup steps must succeed, in this order. InitialFrames needs the curves that
            /// InitialParentFrame finds.
            /// </summary>
            public JointBendEdgeData(MbCurveEdge edge, List<CurveData> curves, int segmentCount )
            {
                if ( !InitialParentFrame( edge , curves ) )
                {
                    return;
                }

                if ( !InitialFrames( ) )
                {
                    return;
                }

                m_isReady = true;
            }

            private bool InitialParentFrame(MbCurveEdge edge , List<CurveData> curves )
            {
                var baseCurve = edge;

                // The bend edge must have exactly one side face, with exactly four edges.
                var sideFaces = edge.GetSideFaces( );

                if ( sideFaces.Count != 1 )
                {
                    return false;
                }

                var edges = sideFaces[0].GetAllEdges( );

                if ( edges.Count != 4 )
                {
                    return false;
                }

                m_faceKey = SmUtils.GetRefKeyFEV( sideFaces[0] );

                if ( m_faceKey.IsNull )
                {
                    return false;
                }

                // After removing the bend edge, the transverse edges are the ones that touch its
                // two end vertices. The one edge left is the opposite edge.
                edges.RemoveAll( o => o.EqualsPtr( edge ) );

                var begCurve = edges.Find( o => o.ContaintVertex( baseCurve.begVertex ) );
                var endCurve = edges.Find( o => o.ContaintVertex( baseCurve.endVertex ) );

                if ( begCurve == null || endCurve == null )
                {
                    return false;
                }
                edges.RemoveAll( o => o.EqualsPtr( begCurve ) || o.EqualsPtr( endCurve ) );

                if ( edges.Count != 1 )
                {
                    return false;
                }

                var oppositeCurve = edges[0];

                // These keys become the roots for the base chain, the opposite chain and the beg
                // and end strips.
                m_baseCurveKey = SmUtils.GetRefKeyFEV( baseCurve );
                m_oppositeCurveKey = SmUtils.GetRefKeyFEV( oppositeCurve );

                m_begCurveKey = SmUtils.GetRefKeyFEV( begCurve );
                m_endCurveKey = SmUtils.GetRefKeyFEV( endCurve );

                // Each parent edge is matched to the nearest parallel unkeyed edge, which becomes
                // the first base edge of its chain.
                m_baseCurve = GetNearestCurveData( baseCurve, curves );
                m_oppositeCurve = GetNearestCurveData( oppositeCurve, curves );

                if ( m_baseCurve == null || m_oppositeCurve == null )
                {
                    return false;
                }

                var beginBorderVertex = m_baseCurve.m_curve.GetVertices( ).OrderBy( o => begCurve.DistanceToPoint( o.cartPoint ) ).First( );
                var endBorderVertex = m_oppositeCurve.m_curve.GetVertices( ).OrderBy( o => begCurve.DistanceToPoint( o.cartPoint ) ).First( );

                var baseNotChildPtr = m_baseCurve.m_curve.GetOppositeVertexPtr( beginBorderVertex );
                var oppositeNotChildPtr = m_oppositeCurve.m_curve.GetOppositeVertexPtr( endBorderVertex );

                return true;
            }

            

            private CurveData GetNearestCurveData(MbCurveEdge baseEdge, List<CurveData> curves )
            {
                // The first sheet face of the edge supplies the plane to search. A missing face, a
                // non-planar face or a curved edge gives null.
                var face = baseEdge.GetSheetFaces( ).FirstOrDefault( );

                if ( face == null )
                {
                    return null;
                }

                var baseEdgeGeom = baseEdge.GetEntityGeometry( );

                var lineSeg = baseEdgeGeom.LineSeg;

                var baseFaceGeom = face.GetEntityGeometry( );
                var plane = baseFaceGeom.Plane;

                if ( lineSeg == null || plane == null )
                {
                    return null;
                }

                // Candidates must be straight edges parallel both to the plane and to the edge,
                // with a midpoint within dTol3d of the plane.
                var commonEdges = curves.Where( o => o.m_curveGeom.LineSeg != null )
                                        .Where( o => plane.IsParallelTo( o.m_curveGeom.LineSeg ) && lineSeg.IsParallelTo( o.m_curveGeom.LineSeg ) )
                                        .Where( o => Util.FEQ( plane.DistanceTo( o.m_curveGeom.LineSeg.MidPoint ), 0, Service.dTol3d ) ).ToList();

                if (commonEdges.Count == 0)
                {
                    return null;
                }

                if ( commonEdges.Count == 1 )
                {
                    return commonEdges[0];
                }

                // With several candidates, the one whose line is closest to the edge's line wins.
                // The same CurveData instance can therefore be returned for different edges.
                return commonEdges.OrderBy( o => o.m_curveGeom.LineSeg.DistanceTo( lineSeg ) ).First( );
            }

            private bool InitialFrames()
            {
                // Faces already used by either chain are tracked here, so that each chain only
                // moves forward and the walk ends on a finite solid.
                List<MbFace> processedFaces = new List<MbFace>();

                var baseFaces = GetNotProcessedFaces( processedFaces, m_baseCurve.m_curve );
                var oppositeFaces = GetNotProcessedFaces( processedFaces, m_oppositeCurve.m_curve );

                // Each starting curve must have exactly one unused, unkeyed face, which becomes
                // the chain's first frame.
                if ( baseFaces.Count != 1 || oppositeFaces.Count != 1 )
                {
                    return false;
                }

                // Both chains use the base curve's direction as the axis direction for every
                // frame.
                Vector3d vector = m_baseCurve.m_curveGeom.GetDirection( );


                var prevBaseCurve = m_baseCurve.m_curve;
                var prevOpposuteCurve = m_oppositeCurve.m_curve;

                var baseFace = baseFaces[0];
                var oppositeFace = oppositeFaces[0];

                processedFaces.Add( baseFace);
                processedFaces.Add( oppositeFace);

                // Each pass adds one frame to each chain, at the same level. The loop ends only by
                // returning true at a shared finish face or false on any mismatch.
                while ( true )
                {
                    // The current frame count becomes the frame's level, so the first frames have
                    // level 1.
                    var baseFrame = new Frame( baseFace, prevBaseCurve, vector, m_baseFrames.Count );
                    var oppositeFrame = new Frame( oppositeFace, prevOpposuteCurve, vector, m_oppositeFrames.Count );

                    if ( !baseFrame.m_isReady || !oppositeFrame.m_isReady )
                    {
                        return false;
                    }

                    m_baseFrames.Add( baseFrame );
                    m_oppositeFrames.Add( oppositeFrame );
                    if ( !InitialSideElements(baseFrame, oppositeFrame) )
                    {
                        return false;
                    }

                    // The next frame is built on the opposite center edge, so without one the
                    // chain cannot continue.
                    if ( baseFrame.m_oppositeCenterEdge == null || oppositeFrame.m_oppositeCenterEdge == null )
                    {
                        return false;
                    }

                    baseFaces = GetNotProcessedFaces( processedFaces, baseFrame.m_oppositeCenterEdge );
                    oppositeFaces = GetNotProcessedFaces( processedFaces, oppositeFrame.m_oppositeCenterEdge );

                    // A face that both chains reach next is removed from both sides and becomes a
                    // candidate finish face.
                    List<MbFace> commonFaces = baseFaces.IntersectBy( oppositeFaces.Select( x => x.MPtr ), x => x.MPtr ).ToList();

                    if(commonFaces.Count > 0)
                    {
                        baseFaces.RemoveAll( o => commonFaces.FindIndex( oo => oo.EqualsPtr( o ) ) >= 0 );
                        oppositeFaces.RemoveAll( o => commonFaces.FindIndex( oo => oo.EqualsPtr( o ) ) >= 0 );
                    }

                    // The walk succeeds only when the chains stop continuing and meet in exactly
                    // one shared face. Any other end fails the whole chain.
                    if ( baseFaces.Count != 1 || oppositeFaces.Count != 1 )
                    {
                        if(commonFaces.Count == 1)
                        {
                            m_finishFace = commonFaces[0];
                            return true;
                        }
                        return false;
                    }

                    baseFace = baseFaces[0];
                    oppositeFace = oppositeFaces[0];

                    prevBaseCurve = baseFrame.m_oppositeCenterEdge;
                    prevOpposuteCurve = oppositeFrame.m_oppositeCenterEdge;

                    processedFaces.Add( baseFace );
                    processedFaces.Add( oppositeFace );
                }
            }

            private bool InitialSideElements(Frame frame1, Frame frame2 )
            {
                // The two frames must have the same transverse chain lengths and the same level.
                // SideData pairs their chain edges by index.
                if ( frame1.m_begEdges.Count != frame2.m_begEdges.Count || frame1.m_endEdges.Count != frame2.m_endEdges.Count || frame1.m_level != frame2.m_level )
                {
                    return false;
                }

                // Strips are built from the base-chain frame's ends. The beg strip uses the beg
                // chains of both frames, and the end strip uses their end chains.
                var begElements = new SideData( frame1.m_level, frame1.m_begEdges, frame2.m_begEdges, frame1.m_baseBegVertex, frame1.m_oppositeBegVertex );
                var endElements = new SideData( frame1.m_level, frame1.m_endEdges, frame2.m_endEdges, frame1.m_baseEndVertex, frame1.m_oppositeEndVertex );

                m_begSideElements.Add( begElements );
                m_endSideElements.Add( endElements );

                return true;
            }

            public List<TopologyData> GetTopologyDatas(bool isAlone)
            {
                List<TopologyData> result = new List<TopologyData>();

                // Frames are visited from last to first. Each one receives its successor so that
                // it can key the boundary they share.
                for ( int i = m_baseFrames.Count - 1; i >= 0; i-- )
                {
                    Frame nextFrame = null;
                    if( i <m_baseFrames.Count-1 )
                    {
                        nextFrame = m_baseFrames[i + 1];
                    }
                    var frame = m_baseFrames[i].GetTopologyDatas( m_baseCurveKey ,nextFrame);
                    result.AddRange( frame );
                }

                for ( int i = m_oppositeFrames.Count - 1; i >= 0; i-- )
                {
                    Frame nextFrame = null;
                    if(i < m_oppositeFrames.Count - 1)
                    {
                        nextFrame = m_oppositeFrames[i + 1];
                    }

                    var frame = m_oppositeFrames[i].GetTopologyDatas( m_oppositeCurveKey , nextFrame );
                    result.AddRange( frame );
                }

                // Beg strips use the beg curve key with side 0, and end strips use the end curve
                // key with side 1. Each strip gets the next strip, or null for the last one.
                for ( int i = 0; i < m_begSideElements.Count; i++ )
                {
                    var datas = m_begSideElements[i];

                    var nextData = i + 1 >= m_begSideElements.Count ? null : m_begSideElements[i + 1];
                    var sideDatas = datas.GetTopologyDatas( m_begCurveKey, 0, nextData );
                    result.AddRange( sideDatas );
                }

                for ( int i = 0; i < m_endSideElements.Count; i++ )
                {
                    var datas = m_endSideElements[i];
                    var nextData = i + 1 >= m_endSideElements.Count ? null : m_endSideElements[i + 1];
                    var sideDatas = datas.GetTopologyDatas( m_endCurveKey, 1, nextData );
                    result.AddRange( sideDatas );
                }

                // The finish face gets a reuse of the parent side face's key at level 0.
                var baseKey = new RefKeyFEV(  );
                baseKey.InitByFeatureID( RefKeyFEV.Topology.Face, RefKeyFEV.CurrentFeatureID );
                baseKey.AppendReuse( m_faceKey, RefKeyFEV.CurrentFeatureID );
                var finishFaceData = new TopologyData( m_finishFace, baseKey, 0 );
                result.Add( finishFaceData );

                if ( !isAlone )
                {
                    return result;
                }

                // InitialFrames returns true only after at least one pass, so both strip lists
                // have a first entry here. A null m_begEdge makes the call return without adding
                // anything.
                GetAddingTopologyDatas( m_begSideElements[0].m_begEdge, result);
                GetAddingTopologyDatas( m_endSideElements[0].m_begEdge, result );

                return result;
            }

            /// <summary>
            /// Moves outward across quad faces from the given edge, adding records to
            /// processingElements as it goes. It needs keys for the edge and both its vertices
            /// already in the list. Each step's face is the one unkeyed, unlisted face on the
            /// current edge.
            /// </summary>
            private void GetAddingTopologyDatas(MbCurveEdge edge, List<TopologyData> processingElements )
            {
                if ( edge == null || processingElements == null || processingElements.Count == 0 )
                {
                    return;
                }
                var baseE = edge;
                var begV = edge.begVertex;
                var endV = edge.endVertex;

                // These keys are read once and never updated. Every later key is therefore the
                // starting edge's or vertex's key plus a data offset.
                var begEdgeKey = GetKeyFromArray( edge, processingElements );
                var begVertexKey = GetKeyFromArray( edge.begVertex, processingElements );
                var endVertexKey = GetKeyFromArray( edge.endVertex, processingElements );

                // data grows by 3 per step. In the first step the face gets 0, the side edges 1
                // and 2 and the far edge 3. In the second step the face gets 3, the side edges 4
                // and 5 and the far edge 6.
                uint data = 0;
                while ( true )
                {
                    // The walk stops unless exactly one face on the current edge is neither listed
                    // nor already keyed on the solid.
                    var baseFaces = baseE.GetFaces().Where( o => !ItemExists( o, processingElements ) ).ToList();
                    if(baseFaces.Count != 1)
                    {
                        break;
                    }
                    var face = baseFaces[0];

                    if ( begEdgeKey == null || begVertexKey == null || endVertexKey == null )
                    {
                        break;
                    }

                    // The face must have exactly three other edges: one from each end vertex and
                    // one far edge that touches neither.
                    var faceEdges = face.GetAllEdges().Where( o => !o.EqualsPtr( baseE ) ).ToList();

                    if ( faceEdges.Count != 3 )
                    {
                        break;
                    }

                    var baseBegCurve = faceEdges.Find( o => o.ContaintVertex( begV ) );
                    var baseEndCurve = faceEdges.Find( o => o.ContaintVertex( endV ) );
                    var baseCurve = faceEdges.Find( o => !( o.ContaintVertex( begV ) || o.ContaintVertex( endV ) ) );

                    if ( baseBegCurve == null || baseEndCurve == null || baseCurve == null )
                    {
                        break;
                    }

                    var faceKey = CreateReuseKey( RefKeyFEV.Topology.Face, begEdgeKey, data );

                    // If the side edge at the beg vertex is already known, the walk has reached
                    // keyed territory. The face is recorded, the far edge gets data+1 as a
                    // mergeable record if it is still unknown, and the walk stops.
                    if ( ItemExists( baseBegCurve ,processingElements) )
                    {
                        var faceData = new TopologyData( face, faceKey, 0 );
                        processingElements.Add( faceData );
                        if ( ItemExists( baseCurve, processingElements ) )
                        {
                            break;
                        }

                        var sideKey = CreateReuseKey( RefKeyFEV.Topology.Edge, begEdgeKey, data+1 );
                        processingElements.Add( new TopologyData( baseCurve, sideKey, 0, true ) );
                    }
                    else
                    {
                        // Otherwise the face is new ground. It is keyed along with its far edge,
                        // its two side edges and the far ends of the side edges, and the walk
                        // moves on to the far edge.
                        var begNewVertex = baseBegCurve.GetOppositeVertexPtr( begV );
                        var endNewVertex = baseEndCurve.GetOppositeVertexPtr( endV );

                        // The far edge takes data+3, the same offset the next step's face will
                        // use. The two keys still differ because one is Edge-typed and the other
                        // Face-typed.
                        var edge2Key = CreateReuseKey( RefKeyFEV.Topology.Edge, begEdgeKey, data + 3 );

                        var edge0Key = CreateReuseKey( RefKeyFEV.Topology.Edge, begEdgeKey, data + 1 );
                        var edge1Key = CreateReuseKey( RefKeyFEV.Topology.Edge, begEdgeKey, data + 2 );

                        var begVertexNewKey = CreateReuseKey( RefKeyFEV.Topology.Vertex, begVertexKey, data + 1 );
                        var endVertexNewKey = CreateReuseKey( RefKeyFEV.Topology.Vertex, endVertexKey, data + 2 );

                        processingElements.Add( new TopologyData( face, faceKey, 0 ) );
                        processingElements.Add( new TopologyData( baseCurve, edge2Key, 0, false ) );
                        processingElements.Add( new TopologyData( baseBegCurve, edge0Key, 0, false ) );
                        processingElements.Add( new TopologyData( baseEndCurve, edge1Key, 0, false ) );

                        processingElements.Add( new TopologyData( begNewVertex, begVertexNewKey, 0 ) );
                        processingElements.Add( new TopologyData( endNewVertex, endVertexNewKey, 0 ) );

                        baseE = baseCurve;

                        begV = begNewVertex;
                        endV = endNewVertex;

                        // After this step, the far edge and its vertices become the current edge
                        // and vertices. Their lookups are not repeated, because the keys above
                        // stay fixed.
                        data += 3;

                        continue;
                    }
                    break;
                }
            }

            /// <summary>
            /// Builds a key of the given kind from the reused key and a single data value.
            /// </summary>
            private RefKeyFEV CreateReuseKey( RefKeyFEV.Topology topology, RefKeyFEV key, uint data )
            {
                RefKeyFEV result = new RefKeyFEV(  );
                result.InitByFeatureID( topology, RefKeyFEV.CurrentFeatureID );
                result.AppendReuse( key, RefKeyFEV.CurrentFeatureID );
                result.AppendData( data );
                return result;
            }

            /// <summary>
            /// Returns the key of the first record whose element has the same pointer, or null if
            /// the element is not listed.
            /// </summary>
            private RefKeyFEV GetKeyFromArray(MbTopologyItem item, List<TopologyData> processingElements )
            {
                var data = processingElements.Find( o => o.m_item.EqualsPtr( item ) );

                if ( data != null)
                {
                    return data.m_key;
                }

                return null;
            }

            /// <summary>
            /// An element counts as handled if it is listed in processingElements or already has a
            /// key on the solid.
            /// </summary>
            private bool ItemExists(MbTopologyItem item, List<TopologyData> processingElements )
            {
                if ( GetKeyFromArray( item, processingElements ) != null )
                {
                    return true;
                }

                // This check prevents the outward walk from re-keying or crossing elements that
                // already carry a key.
                return !SmUtils.GetRefKeyFEV( item ).IsNull;
            }

            /// <summary>
            /// Faces on the edge that no chain has used yet and that have no key, each counted
            /// once.
            /// </summary>
            private List<MbFace> GetNotProcessedFaces( List<MbFace> processedFaces, MbCurveEdge edge )
            {
                return edge.GetFaces( ).Where( o => processedFaces.FindIndex( oo => oo.EqualsPtr( o ) ) < 0 ).Where( o => SmUtils.GetRefKeyFEV( o ).IsNull ).DistinctBy( o => o.MPtr ).ToList( );
            }
        }

        /// <summary>Массив Рамок</summary>
        readonly List< JointBendEdgeData > m_parentFrames = new List< JointBendEdgeData >();
    }
}
