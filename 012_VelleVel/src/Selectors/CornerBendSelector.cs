/*
 * Lets the user pick bend corners of a sheet-metal part by toggling them one at a time, keeping
 * two lists in step: the common edge of each picked corner, which OnSelect reports, and the ids of
 * the faces and edges around those corners, which the colour graphics highlight. The constructor
 * seeds the edge list and rebuilds the highlight list from it, and Run rebuilds it again before
 * the object selector starts. MouseMovementFilter limits hovering to bend side faces and their
 * edges that border another bend side face. Each click then goes through GetCornerElements,
 * GetIdsFromCornerElements and GetCommonEdge before both lists are toggled.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNor;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class CornerBendSelector : Selector<IEnumerable<McObjectId>>
    {
        private readonly ObjectSelector m_objectSelector;
        private readonly IColorGraphics m_colorGraphics;
        private readonly SmSheetMetalFeature m_feature;
        private readonly bool m_isNew;
        /// <summary>
        /// Ids of the faces and edges around every picked corner, derived from m_commonEdgeIds. The
        /// colour graphics read this list through a delegate, so each Show draws its current
        /// contents.
        /// </summary>
        private List<McObjectId> m_partIDs = new List<McObjectId>();
        /// <summary>
        /// One id per picked corner: the single edge shared by its two bend side faces.
        /// </summary>
        private List<McObjectId> m_commonEdgeIds = new List<McObjectId>();
        /// <summary>
        /// The part that every pick must belong to. The constructor takes it from the feature's
        /// entity, and for a new feature the first click sets it only if it is still null.
        /// </summary>
        private McObjectId m_parentObjectId = McObjectId.Null;

        /// <summary>
        /// Rebuilds m_partIDs from scratch by expanding each stored common edge into its corner
        /// elements. An edge that no longer lies on a bend side face contributes nothing.
        /// </summary>
        private void initObjectParts()
        {
            m_partIDs.Clear();
            foreach ( var commonEdgeId in m_commonEdgeIds )
            {
                List<MbTopologyItem> cornerElements = GetCornerElements( commonEdgeId );
                List<McObjectId> selObjs = GetIdsFromCornerElements( commonEdgeId.ParentId, cornerElements );
                m_partIDs.AddRange( selObjs );
            }
        }

        public CornerBendSelector( ObjectSelector selector, List<McObjectId> partCornerIDs, SmSheetMetalFeature feature, IColorGraphics colorGraphics )
        {
            if ( partCornerIDs is null )
                partCornerIDs = new List<McObjectId>();
            
            m_parentObjectId = feature.DbEntity.ParentId;
            // A null or empty list marks a new feature. Only then may the first click choose the
            // part and the removal of the last corner release it.
            m_isNew = partCornerIDs.Count == 0;

            m_feature = feature;

            m_commonEdgeIds.Clear();
            m_commonEdgeIds.AddRange( partCornerIDs );
            // Fills m_partIDs before IsSelected is computed from it below.
            initObjectParts();

            m_colorGraphics = colorGraphics;
            m_colorGraphics.UseObjects( () => m_partIDs );

            m_objectSelector = selector;
            m_objectSelector.SetMouseMovementFilter( MouseMovementFilter );
            m_objectSelector.Select += ObjectSelector_Select;

            // Based on the highlight list, so stored edges that resolve to no corner leave the
            // selector unselected.
            IsSelected = m_partIDs.Any();

            MultipleArgs = true;

        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();

            m_objectSelector.Terminate();
        }


        protected override void Run()
        {
            m_feature.SuppressNow();
            // The corners are looked up after SuppressNow, while the feature is suppressed.
            initObjectParts();
            IsSelected = m_partIDs.Any();
            m_colorGraphics.Show();
            m_objectSelector.Start();
            // The feature is restored and the highlight hidden only after Start returns.
            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
        }

        private void ObjectSelector_Select( object sender, InputResult e )
        {
            List<MbTopologyItem> cornerElements = GetCornerElements( e.ObjectId );
            List<McObjectId> selObjs = GetIdsFromCornerElements( e.ObjectId.ParentId, cornerElements );
            // The common edge identifies the corner. It is Null when the corner's faces do not
            // share exactly one edge or that edge has no id.
            McObjectId commonEdgeId = GetCommonEdge( e.ObjectId.ParentId, cornerElements );

            // For a new feature with no part yet, the first clicked corner fixes the part.
            if (m_isNew && m_parentObjectId.IsNull )
                m_parentObjectId = commonEdgeId.ParentId;

            // Corners on any part other than m_parentObjectId are ignored.
            if ( !m_parentObjectId.Equals( commonEdgeId.ParentId ) )
                return;

            // Toggles the corner. If any of its ids, or the clicked id itself, is already
            // highlighted, all of them are removed; otherwise all of its ids are added. For
            // example, clicking a highlighted side face removes both faces and both edge sets in
            // one step.
            if ( m_partIDs.RemoveAll( n =>  selObjs.FindIndex( m => m.Equals( n ) ) >= 0 || n.Equals(e.ObjectId) ) == 0 )
                m_partIDs.AddRange( selObjs );

            // The edge list is toggled separately by the common edge, so a repeat click on the
            // same corner removes it from both lists.
            if (m_commonEdgeIds.RemoveAll( n => n.Equals( commonEdgeId )) == 0 )
                m_commonEdgeIds.Add( commonEdgeId );

            IsSelected = m_commonEdgeIds.Count > 0;

            // Once a new feature loses its last corner, the part lock is released so the next
            // click may pick any part.
            if ( m_isNew && m_commonEdgeIds.Count == 0 )
                m_parentObjectId = McObjectId.Null;

            OnSelect( m_commonEdgeIds );

            // Suppressed again after OnSelect, and the highlight is redrawn from the updated
            // m_partIDs.
            m_feature.SuppressNow();

            m_colorGraphics.Show();

        }

        /// <summary>
        /// Returns the single edge shared by the corner's bend side faces, as an id under parentId.
        /// It returns McObjectId.Null when there are no faces, when the faces share zero edges or
        /// more than one, or when the edge maps to no single id. The faces come from
        /// GetCornerElements as cFace and then face; the edges in the list are filtered out here.
        /// </summary>
        private McObjectId GetCommonEdge( McObjectId parentId, List<MbTopologyItem> cornerElements )
        {
            McObjectId rc = McObjectId.Null;

            var faces = cornerElements
                .Where( x => x.IsAFace() )
                .Select( x => new MbFace( x.MPtr ) )
                .ToList();

            if ( faces.Count == 0 )
                return rc;

            List<MbCurveEdge> edges = faces[0].FindCommonEdges( faces[ 1 ] );
            if ( edges.Count != 1 )
                return rc;
            MbCurveEdge edge = edges[0];

            List<McObjectId> objIDs = GetIdsFromCornerElements( parentId, new[] { edge } );
            if ( objIDs.Count != 1 )
                return rc;
            return objIDs[0];

        }

        /// <summary>
        /// Checks hover targets. Once a corner is highlighted, objects on other parts are rejected;
        /// that check does not return, so the checks below still run, but they can only reject
        /// further.
        /// </summary>
        private void MouseMovementFilter( InputEventArgs e )
        {
            if ( !m_partIDs.FirstOrDefault().IsNull )
            {
                if ( e.ObjectId.ParentId != m_partIDs.FirstOrDefault().ParentId )
                {
                    e.Accept = false;
                }
            }
            // An edge passes only if it belongs to a bend side face, and a face only if it is a
            // bend side face. Other kinds of object go straight to IsCornerElement.
            if ( e.ObjectId.IsEdge )
            {
                MbCurveEdge edge = e.ObjectId.ConvertToC3D<MbCurveEdge>();
                if ( edge == null || !edge.IsEdgeOfSideFaceBend() )
                {
                    e.Accept = false;
                    return;
                }
            } else if (e.ObjectId.IsFace)
            {
                MbFace face = e.ObjectId.ConvertToC3D<MbFace>();
                if ( face == null || !face.IsSideFaceOfBend() )
                {
                    e.Accept = false;
                    return;
                }
            }
            // The bend side face must also border a second bend side face, which is what makes a
            // corner.
            if ( !IsCornerElement( e.ObjectId ) )
            {
                e.Accept = false;
                return;
            }
        }

        /// <summary>
        /// Collects one corner. It starts from a bend side face, or for an edge from the first of
        /// the edge's faces that is a bend side face, and finds the first adjacent side face that
        /// is also a bend side face. The result is ordered as the start face's edges, the adjacent
        /// face, its edges, and then the start face. It is empty when either face is missing.
        /// </summary>
        private List<MbTopologyItem> GetCornerElements(McObjectId objectId)
        {
            if ( objectId.IsNull )
                return new List<MbTopologyItem>();

            List<MbTopologyItem> rc = new List<MbTopologyItem>();

            // Filled early, but added to the result only once an adjacent bend side face is found.
            ICollection<MbCurveEdge> connEdges = new List<MbCurveEdge>();
           
            MbFace face = null;
            if ( objectId.IsFace )
            {
                face = objectId.ConvertToC3D<MbFace>();
                face?.GetEdges( connEdges );
            }
            else if ( objectId.IsEdge )
            {
                MbCurveEdge edge = objectId.ConvertToC3D<MbCurveEdge>();
                if (edge is not null )
                {
                    face = edge.GetFaces().FirstOrDefault( x => x.IsSideFaceOfBend() );
                    face?.GetEdges( connEdges );
                }
            }
            if ( face == null )
                return rc;

            MbFace cFace = null;
            cFace = face.GetAdjacentSideFaces().FirstOrDefault( x => x.IsSideFaceOfBend() );
            if ( cFace == null )
                return rc;

            rc.AddRange(connEdges);
            rc.Add( cFace );

            ICollection<MbCurveEdge> cEdges = new List<MbCurveEdge>();
            cFace.GetEdges( cEdges );

            rc.AddRange( cEdges ); 
            rc.Add( face );

            return rc;
        }

        /// <summary>
        /// Uses the same face lookup as GetCornerElements without collecting anything. It is true
        /// only when the object resolves to a bend side face that has an adjacent bend side face.
        /// </summary>
        private bool IsCornerElement( McObjectId objectId )
        {
            if ( objectId.IsNull )
                return false;

            MbFace face = null;

            if ( objectId.IsFace )
                face = objectId.ConvertToC3D<MbFace>();
            else if ( objectId.IsEdge )
                {
                    MbCurveEdge edge = objectId.ConvertToC3D<MbCurveEdge>();
                    face = edge?.GetFaces().FirstOrDefault( x => x.IsSideFaceOfBend() );
                }
            if ( face is null )
                return false;
            var cFace = face.GetAdjacentSideFaces().FirstOrDefault( x => x.IsSideFaceOfBend() );
            if ( cFace == null  )
                return false;

            return true;
        }


        /// <summary>
        /// Maps topology items back to object ids under parentId through their reference keys.
        /// Items without a key or without a resolvable id are skipped, so the result can be shorter
        /// than the input. A null parent or a null sequence gives an empty list.
        /// </summary>
        private List<McObjectId> GetIdsFromCornerElements( McObjectId parentId, IEnumerable<MbTopologyItem> topologyItems )
        {
            List<McObjectId> rc = new List<McObjectId>();
            if ( parentId.IsNull || topologyItems == null )
                return rc;
            foreach ( var item in topologyItems )
            {
                RefKeyFEV refkey = SmUtils.GetRefKeyFEV( item );
                if ( ! refkey.IsNull )
                {
                    McObjectId id = McObjectId.FromRefKey( parentId, refkey );
                    if ( ! id.IsNull )
                        rc.Add( id );
                }
            }
            return rc;
        }
    }
}
