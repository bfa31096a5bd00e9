/*
 * Lets the user pick a sketch profile as a contour for a sheet-metal feature, keeping the feature
 * suppressed during the session. SelectorRun creates one ProfileInputSelector and starts it again
 * after each pick. The Select handler stores the profile and stops the selector, while Cancel sets
 * the stop flag. After every return from Start, IsSelected is recomputed and OnSelect is raised
 * with the current profile ID, even when the return came from a cancel.
 */
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{
    /// <summary>
    /// Поиск пространственной полилинии для контура.
    /// </summary>
    class SpaceContourSelector : Selector<SpaceContourSelector.SelectorEventArgs>
    {
        private readonly SmSheetMetalFeature m_feature;
        private SketchProfile? m_profile;
        private bool m_isTerminate;
        private IInputSelector? m_selector;

        public SpaceContourSelector(McObjectId profileId, SmSheetMetalFeature feature)
        {
            m_profile = profileId.GetObjectOfType<SketchProfile>();
            m_feature = feature;

            // The profile counts as selected only when it has at least one contour.
            IsSelected = m_profile != null && m_profile.GetContours(false).Count > 0;

            MultipleArgs = false;
        }

        public override void Terminate()
        {
            m_isTerminate = true;

            if (m_selector != null)
            {
                m_selector.Stop();
            }
        }

        protected override void Run()
        {
            m_feature.SuppressNow();

            SelectorRun();

            m_feature.UnsuppressNow();
        }

        private void SelectorRun()
        {
            m_isTerminate = false;

            var profileSelector = CreateProfileSelector();

            while (!m_isTerminate)
            {
                m_selector = profileSelector;
                m_selector.Start();

                // When the selection was cancelled, m_profile still holds the previous pick, so
                // OnSelect reports that profile again.
                IsSelected = m_profile != null && m_profile.GetContours(false).Count > 0;

                var id = m_profile != null ? m_profile.ID : McObjectId.Null;

                OnSelect(new SelectorEventArgs(id));

                m_feature.SuppressNow();
            }
        }

        private IInputSelector CreateProfileSelector()
        {
            var profileSelector = new ProfileInputSelector(m_profile)
            {
                HintConsole = VelleVel.Resources.Strings.console_Specify2DSketch,
                AllowGeometry = EntityGeomType.kAllEntities
            };

            // Objects whose ID reports IsFEV are refused.
            profileSelector.UseSelectionFilter(e => !e.ObjectId.IsFEV);

            profileSelector.Cancel += (_, __) => { m_isTerminate = true; };

            profileSelector.Select += (_, e) =>
            {
                m_profile = e;

                // Stopping the selector makes Start return, so the loop can report the new
                // profile.
                profileSelector.Stop();
            };

            return profileSelector;
        }

        /// <summary>
        /// Carries the chosen profile's ID, which is McObjectId.Null when no profile is set.
        /// </summary>
        public class SelectorEventArgs : System.EventArgs
        {
            public SelectorEventArgs(McObjectId sketchProfileId)
            {
                SketchProfileId = sketchProfileId;
            }

            public McObjectId SketchProfileId { get; private set; }
        }
    }
}
