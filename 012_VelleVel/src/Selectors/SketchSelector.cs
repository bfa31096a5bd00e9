/*
 * Picks one planar sketch for a feature. The inner ObjectSelector does the raw picking. This class
 * accepts a hovered object only if it is a planar sketch on the same host solid as the current
 * sketch and holds geometry matching the inner selector's type. On a pick it stores the sketch and
 * raises Select. The color graphics highlight the current sketch through a callback that reads
 * m_sketch, so the highlight follows each new pick. In create mode the first successful pick ends
 * selection.
 */
using System.Linq;
using Pelvira;
using Pelvira.Constants;
using Pelvira.Services;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using VelleVel.ModuleHelpers;
using VelleVel.Resources;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{
    internal class SketchSelector : Selector<McObjectId>
    {
        private readonly ObjectSelector m_selector;
        private readonly SmSheetMetalFeature m_feature;
        private readonly IColorGraphics m_colorGraphics;
        private PlanarSketch m_sketch;
        /// <summary>
        /// Set on the first create-mode pick so that Terminate runs only once from Selector_Select.
        /// </summary>
        private bool m_isCompletion;
        
        public SketchSelector(ObjectSelector selector, McObjectId sketchID, SmSheetMetalFeature feature, IColorGraphics colorGraphics)
        {
            m_selector = selector;
            m_selector.SetMouseMovementFilter(MouseMovementFilter);
            m_selector.Select += Selector_Select;
            m_feature = feature;
            m_colorGraphics = colorGraphics;
            // The lambda reads m_sketch each time it is called, not when it is registered. It
            // yields an empty array while no sketch is set.
            m_colorGraphics.UseObjects(() => m_sketch == null ? new McObjectId[0] : new McObjectId[] { m_sketch.ID });

            m_sketch = sketchID.GetObjectOfType<PlanarSketch>();
            // If sketchID resolves to a sketch, the selector starts already selected with that
            // input.
            IsSelected = m_sketch != null;
            
            MultipleArgs = false;
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();
            m_selector.Terminate();
        }

        protected override void Run()
        {
            m_colorGraphics.Show();
            // The feature stays suppressed while picking and is unsuppressed after Start returns.
            m_feature.SuppressNow();
            m_selector.Start();
            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
        }     

        private void Selector_Select(object sender, InputResult e)
        {
            // A pick that is not a planar sketch is ignored: m_sketch stays as it was and the
            // graphics are not refreshed.
            var sketch = e.ObjectId.GetObjectOfType<PlanarSketch>();
            if (sketch == null)
            {
                return;
            }
            m_sketch = sketch;
            IsSelected = m_sketch != null;
            if (IsSelected)
            {
                OnSelect(m_sketch.ID);
                // In create mode the first pick ends selection. The return skips Show, because
                // Terminate has already disposed the graphics.
                if (m_feature.CreateModeFeature && !m_isCompletion)
                {
                    m_isCompletion = true;
                    Terminate();
                    return;
                }
            }            
            m_colorGraphics.Show();
        }

        private void MouseMovementFilter(InputEventArgs e)
        {
            var sketch = e.ObjectId.GetObjectOfType<PlanarSketch>();
            if (sketch == null)
            {
                e.Accept = false;
                return;
            }
            // Once a sketch is chosen, candidates must share its HostSolidID, so sketches on
            // another solid cannot be hovered.
            if (m_sketch != null && m_sketch.HostSolidID != sketch.HostSolidID)
            {
                e.Accept = false;
                return;
            }
            // Accepts the sketch if any of its geometry shares a bit with the inner mask. For
            // example, the bead mask of sketchEntities passes a sketch holding sketch entities.
            if (sketch.GetGeometry(false).Any(x => (x.GeometryType & m_selector.GeometryType) != 0))
            {
                return;
            }
            // Rejects sketches with no matching geometry, including empty ones.
            e.Accept = false;
        }
    }
}
