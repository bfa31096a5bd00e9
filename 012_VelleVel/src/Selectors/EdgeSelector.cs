/*
 * Holds a list of sheet-metal edges where a sheet face meets a side face. Each click toggles one
 * edge, and the list, which the colour graphics read through a delegate, is reported through
 * OnSelect. Once the list has an edge it is never emptied, because the last listed edge cannot be
 * removed. Run suppresses the feature during selection, then restores it and hides the highlight.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.Selectors
{
    internal class EdgeSelector : Selector<IEnumerable<McObjectId>>
    {
        private readonly ObjectSelector m_selector;
        private readonly SmSheetMetalFeature m_feature;
        private readonly IColorGraphics m_colorGraphics;
        private List<McObjectId> m_edgeIds;


        public EdgeSelector( ObjectSelector objectSelector, SmSheetMetalFeature feature, IEnumerable<McObjectId> edgeID, IColorGraphics colorGraphics )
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

            // Recomputed after the toggle and before OnSelect, so listeners and IsSelected agree.
            IsSelected = m_edgeIds.Any();

            if ( IsSelected )
            {
                OnSelect( m_edgeIds );

                m_feature.SuppressNow();
            }

            m_colorGraphics.Show();
        }

        /// <summary>
        /// Clicking a listed edge removes it unless it is the only one. The first edge of an empty
        /// list is added without any checks. Any later edge replaces its pair edge, which is looked
        /// up under the host of the first listed edge; if the edge does not convert to a curve edge
        /// or has no pair, nothing is added.
        /// </summary>
        private void ToggleEdge( McObjectId objectId )
        {
            if ( m_edgeIds.Contains( objectId ) )
            {
                if ( m_edgeIds.Count() > 1 )
                    m_edgeIds.Remove( objectId );
                return;
            }
            if ( m_edgeIds.Any() )
            {
                BelneNor.MbCurveEdge edge = objectId.ConvertToC3D<BelneNor.MbCurveEdge>();
                if ( edge == null )
                    return;
                BelneNor.MbCurveEdge pairedEdge = edge.GetPairEdge();
                if ( pairedEdge == null )
                    return;
                McObjectId pairedObjId = pairedEdge.GetId( m_edgeIds[ 0 ].HostFeatureOrParentId );
                if ( m_edgeIds.Contains( pairedObjId ) )
                    m_edgeIds.Remove( pairedObjId );
            }
            m_edgeIds.Add( objectId );
        }

        private void MouseMovementFilter( InputEventArgs e )
        {
            if ( !e.ObjectId.IsEdge )
            {
                e.Accept = false;
                return;
            }
            // In edit mode edges must be on the part of the first listed edge; create mode allows
            // any part.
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
