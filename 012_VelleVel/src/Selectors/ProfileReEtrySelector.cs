/*
 * Lets the user pick a sketch profile, or pick it again, starting from an optional existing one,
 * by looping a SketchProfileSelector until Stop is called. The current profile and its parent
 * sketch are shown while the loop runs and hidden in finally. ResultHandle overwrites m_profile
 * with each selection, so the profile hidden at the end is the last one selected, or none if that
 * was null. A Cancel result stops the loop.
 */
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using System.Windows.Forms;
using VelleVel.ModuleHelpers;
using VelleVel.Extensions;
using VelleVel.Resources;

namespace VelleVel.Selectors
{
    internal class ProfileReEtrySelector : InputSelector<SketchProfile>
    {
        /// <summary>
        /// Created at the start of Start and set back to null in finally.
        /// </summary>
        private SketchProfileSelector m_selector;
        private SketchProfile m_profile;
        private bool m_isStop = false;
        /// <summary>
        /// Passed to Init on every pass of the loop.
        /// </summary>
        private bool m_isNew;

        public ProfileReEtrySelector(SketchProfile profile, bool isNew)
        {
            m_isNew = isNew;
            m_profile = profile;
        }

        public override void Start()
        {
            try
            {
                m_selector = new SketchProfileSelector();
                m_selector.MouseMove += MouseMoveHandle;

                if (m_profile != null)
                {
                    m_profile.ShowNow();
                    m_profile.ParentSketch.ShowNow();
                }
                m_isStop = false;
                while (!m_isStop)
                {
                    // Init runs on every pass with the current m_profile, so each new pick starts
                    // from the previous selection.
                    m_selector.Init(m_isNew, SketchProfile.GeomType.External, ModelingMode.Sheet,m_profile);

                    InputResult.ResultCode resultCode = m_selector.Select(HintConsole, Commands, AllowGeometry);
                    // A pick that yields no profile is reported as None, whatever code Select
                    // returned.
                    if (m_selector.Profile == null)
                    {
                        resultCode = InputResult.ResultCode.None;
                    }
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
            if (m_selector != null)
            {
                m_selector.Terminate();
            }
        }

        protected override void ResultHandle(InputResult.ResultCode resultCode, SketchProfile result, int commandId)
        {
            // Stored before the base call; if it is null here, the finally block hides nothing.
            m_profile = m_selector.Profile;
            if (resultCode == InputResult.ResultCode.Cancel)
            {
                // Stop sets the loop flag, and the base handler still runs for the Cancel result.
                this.Stop();
            }
            base.ResultHandle(resultCode, result, commandId);
        }
    }
}
