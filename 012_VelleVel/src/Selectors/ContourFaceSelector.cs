/*
 * Lets the user pick a planar sketch attached to a solid as the contour of a sheet-metal feature,
 * keeping the feature suppressed while picking goes on. Run shows the current profile and its
 * sketch, then restarts a ProfileInputSelector until Terminate sets the stop flag. After that it
 * hides the first shown profile and the last chosen one and unsuppresses the feature. Each pick
 * stores the profile, places the feature, raises OnSelect with the profile ID and suppresses the
 * feature again so the loop can continue.
 */
using System.Linq;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using VelleVel.Extensions;
using VelleVel.Resources;

namespace VelleVel.Selectors
{
    /// <summary>
    /// Поиск плоской грани для контура.
    /// </summary>
    class ContourFaceSelector : Selector<McObjectId>
    {
        private readonly SmSheetMetalFeature m_feature;
        private SketchProfile? m_profile;
        /// <summary>
        /// Set by Terminate, which Cancel also calls, to end the loop in SelectorRun.
        /// </summary>
        private bool m_isTerminate;
        private ProfileInputSelector? m_selector;

        public ContourFaceSelector(McObjectId profileId, SmSheetMetalFeature feature)
        {
            m_profile = profileId.GetObjectOfType<SketchProfile>();
            m_feature = feature;

            IsSelected = m_profile != null && !m_profile.IsEmpty;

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

            var shownProfile = m_profile;

            if (m_profile != null)
            {
                m_profile.ShowNow();

                m_profile.ParentSketch.ShowNow();
            }

            SelectorRun();

            // If the pick changed the profile, the one shown at the start is hidden too; the
            // current profile is hidden after this in either case.
            if (shownProfile != null && shownProfile != m_profile)
            {
                shownProfile.HideNow();

                shownProfile.ParentSketch.HideNow();
            }

            if (m_profile != null)
            {
                m_profile.HideNow();

                m_profile.ParentSketch.HideNow();
            }

            m_feature.UnsuppressNow();
        }

        private void SelectorRun()
        {
            var selector = CreateSelector();

            // The flag is cleared before each run, so an earlier Terminate does not stop a new Run
            // at once.
            m_isTerminate = false;

            while (!m_isTerminate)
            {
                selector.Start();
            }
        }

        /// <summary>
        /// Создать окно выбора.
        /// </summary>
        private ProfileInputSelector CreateSelector()
        {
            m_selector = new ProfileInputSelector(m_profile)
            {
                AllowGeometry = EntityGeomType.kAllEntities,
                HintConsole = Strings.console_Specify2DSketch,
            };

            m_selector.Select += (s, e) =>
            {
                m_profile = e;

                // McObjectId.Null stands in for a null profile, which makes IsSelected false.
                var id = m_profile != null ? m_profile.ID : McObjectId.Null;

                IsSelected = !id.IsNull;

                m_feature.PlaceObject();

                OnSelect(id);

                m_feature.SuppressNow();
            };

            m_selector.Cancel += (_, __) =>
            {
                Terminate();
            };

            m_selector.UseSelectionFilter(e =>
            {
                var sketch = e.ObjectId.GetObjectOfType<PlanarSketch>();

                // Only planar sketches that have a host solid are accepted. While editing an
                // existing feature, the sketch's solid must also match the current profile's
                // solid.
                if (sketch == null || sketch.HostSolidID.IsNull)
                {
                    return false;
                }

                if (!m_feature.CreateModeFeature && m_profile != null && sketch.HostSolidID != m_profile.HostSolidID)
                {
                    return false;
                }

                return true;
            });

            return m_selector;
        }
    }
}
