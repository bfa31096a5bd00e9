/*
 * Picks one edge that lies on an inner bend of a sheet metal feature, through a shared
 * ObjectSelector. The mouse filter rejects non-edges and edges without a non-planar inner-bend
 * sheet face. Outside create mode, a new edge must share the parent of the current one. In create
 * mode the first successful pick ends selection. The feature stays suppressed and the current edge
 * highlighted while the inner loop runs.
 */
using VelleVel.Extensions;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira;
using BelneNor;
using System.Linq;

namespace VelleVel.Selectors
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class RibSelector : Selector<McObjectId>
    {
        private readonly ObjectSelector m_selector;
        private readonly IColorGraphics m_colorGraphics;
        private SmSheetMetalFeature m_feature;
        /// <summary>
        /// Ensures the automatic finish in create mode happens only once.
        /// </summary>
        private bool m_isCompletion;
        private McObjectId m_edgeID;

        public RibSelector(ObjectSelector selector, McObjectId edgeBendID, SmSheetMetalFeature feature, IColorGraphics colorGraphics)
        {
            m_selector = selector;
            m_selector.SetMouseMovementFilter(MouseMovementFilter);
            m_selector.Select += Selector_Select;
            m_feature = feature;
            m_edgeID = edgeBendID;
            IsSelected = !m_edgeID.IsNull;
            MultipleArgs = false;
            m_colorGraphics = colorGraphics;

            // The closure reads m_edgeID at each Show, so the highlight follows the latest pick.
            m_colorGraphics.UseObjects(() => new[] { m_edgeID });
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
            // Blocks until the inner loop ends; the feature is unsuppressed and the highlight
            // hidden only after that.
            m_selector.Start();
            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
        }

        private void Selector_Select(object sender, InputResult e)
        {
            m_edgeID = e.ObjectId;
            IsSelected = !m_edgeID.IsNull;
            if (IsSelected)
            {
                OnSelect(m_edgeID);

                if (m_feature.CreateModeFeature && m_isCompletion == false)
                {
                    m_isCompletion = true;
                    // Terminate disposes the colour graphics and stops the inner selector. The
                    // return skips the Show below, which would otherwise act on the disposed
                    // graphics.
                    Terminate();
                    return;
                }
            }
            m_colorGraphics.Show();
        }

        private void MouseMovementFilter(InputEventArgs e)
        {
            if (!e.ObjectId.IsEdge)
            {
                e.Accept = false;
                return;
            }

            // Outside create mode, once an edge is set, hover is limited to edges that share its
            // parent.
            if (!m_feature.CreateModeFeature && !m_edgeID.IsNull)
            {
                if (m_edgeID.ParentId != e.ObjectId.ParentId)
                {
                    e.Accept = false;
                    return;
                }
            }

            var edge = e.ObjectId.ConvertToC3D<MbCurveEdge>();

            if (edge == null)
            {
                e.Accept = false;
                return;
            }

            // Takes the first non-planar sheet face of the edge whose name marks an inner bend;
            // when there is none the edge is rejected.
            MbFace edgeBend = edge.GetSheetFaces().Where(x => !x.IsPlanar())
                .Where(x => x.name.IsInnerBend()).FirstOrDefault();

            if (edgeBend == null)
            {
                e.Accept = false;
                return;
            }
        }
    }
}
