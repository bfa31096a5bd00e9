/*
 * Picks one face for a feature. Hovering is accepted only on faces. A pick is stored, Select is
 * raised, and the current face is highlighted through a callback that reads m_faceID. In create
 * mode the first successful pick ends selection.
 */
using Pelvira;
using Pelvira.Constants;
using Pelvira.Services;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using VelleVel.ModuleHelpers;
using VelleVel.Resources;

namespace VelleVel.Selectors
{
    internal class SurfaceSelector : Selector<McObjectId>
    {
        private readonly ObjectSelector m_selector;
        private readonly IColorGraphics m_colorGraphics;
        private SmSheetMetalFeature m_feature;
        /// <summary>
        /// Set on the first create-mode pick so that Terminate runs only once from Selector_Select.
        /// </summary>
        private bool m_isCompletion = false;
        private McObjectId m_faceID;
        public SurfaceSelector(ObjectSelector selector, McObjectId faceID, SmSheetMetalFeature feature, IColorGraphics colorGraphics)
        {
            m_selector = selector;
            m_selector.SetMouseMovementFilter(MouseMovementFilter);
            m_selector.Select += Selector_Select;
            m_feature = feature;
            m_faceID = faceID;
            // A non-null faceID starts the selector as already selected.
            IsSelected = !m_faceID.IsNull;
            MultipleArgs = false;
            m_colorGraphics = colorGraphics;
            // The array always has one element, even when m_faceID is Null.
            m_colorGraphics.UseObjects(() => new McObjectId[] { m_faceID });
        }

        public override void Terminate()
        {
            m_colorGraphics.Dispose();
            m_selector.Terminate();
        }

        protected override void Run()
        {
            // The feature is suppressed before the graphics are shown, the reverse of the order in
            // SketchSelector.
            m_feature.SuppressNow();
            m_colorGraphics.Show();
            m_selector.Start();
            m_feature.UnsuppressNow();
            m_colorGraphics.Hide();
        }

        /// <summary>
        /// Rejects only non-faces; for faces Accept is left untouched. It is virtual, so subclasses
        /// can narrow it further.
        /// </summary>
        protected virtual void MouseMovementFilter(InputEventArgs e)
        {
            if (!e.ObjectId.IsFace)
            {
                e.Accept = false;
                return;
            }
        }

        private void Selector_Select(object sender, InputResult e)
        {
            // Any pick replaces m_faceID, even a Null one, which clears IsSelected and skips
            // OnSelect.
            m_faceID = e.ObjectId;
            IsSelected = !m_faceID.IsNull;
            if (IsSelected)
            {
                OnSelect(m_faceID);
                // In create mode the first pick ends selection, and the return skips Show on the
                // disposed graphics.
                if (m_feature.CreateModeFeature && !m_isCompletion)
                {
                    m_isCompletion = true;
                    Terminate();
                    return;
                }
            }
            m_colorGraphics.Show();
        }
    }
}
