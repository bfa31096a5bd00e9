/*
 * Prompts repeatedly for a closed sketch profile, either an area or a closed line, and passes each
 * result to the base ResultHandle. The loop ends on Stop, on cancel or on the finish keyword. A
 * profile given to the constructor is shown along with its sketch for the duration and hidden
 * again in finally.
 */
using VelleVel.Extensions;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{
    internal class ProfileInputSelector : InputSelector<SketchProfile>
    {
        private SketchProfileSelector m_selector;
        private SketchProfile m_profile;
        private bool m_isStop;

        public ProfileInputSelector(SketchProfile profile = null)
        {
            m_profile = profile;
        }

        public override void Start()
        {
            try
            {
                m_selector = new SketchProfileSelector();
                // Hover events go through the base selection filter.
                m_selector.MouseMove += MouseMoveHandle;

                if (m_profile != null)
                {
                    m_profile.ShowNow();
                    m_profile.ParentSketch.ShowNow();
                }

                m_isStop = false;
                while (!m_isStop)
                {
                    // Init receives m_profile, which ResultHandle replaces with the last
                    // selection, so each prompt starts from the current profile.
                    m_selector.Init(false, SketchProfile.GeomType.ProfileGeomTypeArea | SketchProfile.GeomType.ProfileGeomTypeClosedLine, Pelvira.Mc3D.ModelingMode.ModelingMode_3D, m_profile);

                    var resultCode = m_selector.Select(HintConsole, Commands, AllowGeometry);
                    ResultHandle(resultCode, m_selector.Profile, m_selector.CommandID);
                }
            }
            finally
            {
                m_selector.Dispose();
                m_selector = null;
                if (m_profile != null)
                {
                    m_profile.HideNow();
                    m_profile.ParentSketch.HideNow();
                }
            }
        }

        public override void Stop()
        {
            m_isStop = true;
            // Terminating the native selector targets the prompt that is waiting; the flag
            // prevents another iteration.
            if (m_selector != null)
                m_selector.Terminate();
        }

        protected override void ResultHandle(InputResult.ResultCode resultCode, SketchProfile result, int commandId)
        {
            // Captured before dispatch, so the stored profile follows the selector even on cancel.
            m_profile = m_selector.Profile;
            if (resultCode == InputResult.ResultCode.Cancel)
            {
                // On cancel the loop is stopped before the base class raises the Cancel event.
                Stop();
            }
            base.ResultHandle(resultCode, result, commandId);
        }
    }
}
