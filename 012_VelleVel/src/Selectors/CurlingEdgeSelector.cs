/*
 * Builds a list of sheet-metal edges where a sheet face meets a side face, toggling each clicked
 * edge and reporting the whole list through OnSelect. The colour graphics read the same list
 * through a delegate, so each Show draws its current state. Run suppresses the feature while the
 * object selector runs, then restores it and hides the highlight. The first edge of a new list
 * fixes the host feature or parent, and later edges must share it. Adding an edge drops its pair
 * edge, so the two are never listed together.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.Selectors
{
    internal class CurlingEdgeSelector : Selector<IEnumerable<McObjectId>>
    {
        private readonly ObjectSelector m_selector;
        private readonly SmSheetMetalFeature m_feature;
        private readonly IColorGraphics m_colorGraphics;
        private List<McObjectId> m_edgeIds;

        /// <summary>
        /// True when no edges were passed in. Only then may a click on an empty list set
        /// m_parentObjectId.
        /// </summary>
        private readonly bool m_isNew;

        /// <summary>
        /// The host feature or parent of the first edge, compared against every later pick in
        /// ToggleEdge.
        /// </summary>
        private McObjectId m_parentObjectId = McObjectId.Null;


        public CurlingEdgeSelector( ObjectSelector objectSelector, SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics )
        {
            m_selector = objectSelector;
            m_feature = feature;
            m_edgeIds = edgeID.ToList();

            IsSelected = m_edgeIds.Any();


            MultipleArgs = true;

            m_colorGraphics = colorGraphics;
            m_colorGraphics.UseObjects( () => m_edgeIds );

            m_selector.Select += objectSelector_Select;
            m_selector.SetMouseMovementFilter( MouseMovementFilter );

            m_isNew = m_edgeIds.Count() == 0;
            if ( !m_isNew )
                m_parentObjectId = m_edgeIds.First().HostFeatureOrParentId;
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();

            m_selector.Terminate();
        }

        protected override void Run()
        {
            m_feature.SuppressNow();

            m_colorGraphics.Show();

            m_selector.Start();

            m_feature.UnsuppressNow();

            m_colorGraphics.Hide();
        }

        private void objectSelector_Select( object sender, InputResult e )
        {
            ToggleEdge( e.ObjectId );

            // OnSelect runs even when the click has emptied the list, and IsSelected is updated
            // only after it.
            OnSelect( m_edgeIds );

            m_feature.SuppressNow();

            m_colorGraphics.Show();

            IsSelected = m_edgeIds.Any();
        }

        /// <summary>
        /// Checks are made in this order. The first edge of a new, empty list is added if it
        /// converts to a curve edge. A listed edge is removed, even the last one. An edge from
        /// another host is ignored. Otherwise the edge replaces its pair edge, and an edge without
        /// a pair is not added. Example: with the list {A}, clicking A's pair edge A' gives {A'}.
        /// </summary>
        private void ToggleEdge( McObjectId objectId )
        {
            // For a new feature this also applies after every edge has been removed, so the lock
            // can move to another host.
            if ( m_isNew && m_edgeIds.Count() == 0 )
            {
                if ( objectId.ConvertToC3D<BelneNor.MbCurveEdge>() is null )
                    return;
                m_parentObjectId = objectId.HostFeatureOrParentId;
                m_edgeIds.Add( objectId );
                return;
            }
            if ( m_edgeIds.Count() > 0 && m_edgeIds.Contains( objectId ) )
            {
                m_edgeIds.Remove( objectId );
                return;
            }
            if ( m_parentObjectId != objectId.HostFeatureOrParentId )
                return;

            BelneNor.MbCurveEdge edge = objectId.ConvertToC3D<BelneNor.MbCurveEdge>();
            if ( edge == null )
                return;
            BelneNor.MbCurveEdge pairedEdge = edge.GetPairEdge();
            if ( pairedEdge == null )
                return;
            McObjectId pairedObjId = pairedEdge.GetId( m_parentObjectId );
            if ( m_edgeIds.Contains( pairedObjId ) )
                m_edgeIds.Remove( pairedObjId );

            m_edgeIds.Add( objectId );
        }

        private void MouseMovementFilter( InputEventArgs e )
        {
            // Once edges are listed, other parts are rejected. This check does not return, and the
            // checks below can only reject further.
            if ( !m_edgeIds.FirstOrDefault().IsNull )
            {
                if ( e.ObjectId.ParentId != m_edgeIds.FirstOrDefault().ParentId )
                {
                    e.Accept = false;
                }
            }
            if ( !e.ObjectId.IsEdge )
            {
                e.Accept = false;
                return;
            }
            // In edit mode the part of the first listed edge is enforced again, this time with an
            // early return.
            if ( !m_feature.CreateModeFeature && m_edgeIds.Any() )
            {
                if ( m_edgeIds[ 0 ].ParentId != e.ObjectId.ParentId )
                {
                    e.Accept = false;
                    return;
                }
            }

            BelneNor.MbCurveEdge edge = e.ObjectId.ConvertToC3D<BelneNor.MbCurveEdge>();
            // Only edges joining a sheet face and a side face can be picked.
            if ( edge == null || !edge.IsJointSheetFaceAndSideFace() )
            {
                e.Accept = false;
                return;
            }
        }
    }
}
