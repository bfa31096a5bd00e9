/*
 * Chooses the sketch profile that drives a sheet-metal feature, running a profile selector
 * repeatedly until Terminate or a cancel ends it. Each pick replaces m_profile, passes its id to
 * the feature through OnSetProfileID and to listeners through OnSelect, and suppresses the feature
 * again. Run shows the current profile and its sketch during selection and keeps the feature
 * suppressed throughout. The selection filter accepts only objects in a planar sketch that has a
 * host solid.
 */
using VelleVel.Extensions;
using VelleVel.Resources;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{
    internal class SketchContourSelector :
        Selector<McObjectId>
    {
        private readonly SmSheetMetalFeature m_feature;
        private SketchProfile m_profile;
        private bool m_isTerminate;

        private ProfileReEtrySelector m_selector;

        private bool m_isNew = false;

        public SketchContourSelector( SketchProfile sketchProfile, SmSheetMetalFeature feature )
        {
            m_profile = sketchProfile; 

            m_feature = feature;

            // A null profile marks a new feature. The flag is passed to each ProfileReEtrySelector
            // created.
            m_isNew = sketchProfile is null;

            IsSelected =
                ( m_profile is not null )
                && !m_profile.IsEmpty;

            MultipleArgs = false;
        }

        public override void Terminate()
        {
            // Set first, so the loop in SelectorRun stops once the current Start returns.
            // m_selector stays null until Run has created one.
            m_isTerminate = true;

            m_selector?.Stop();
        }

        protected override void Run( )
        {
            m_feature.SuppressNow();

            var shownProfile = m_profile;

            if ( m_profile is not null )
            {
                m_profile.ShowNow();
                m_profile.ParentSketch.ShowNow();
            }

            SelectorRun();

            // The profile may have changed during selection, so the one shown above is hidden
            // too, as well as the one chosen last.
            if ( shownProfile is not null && shownProfile != m_profile )
            {
                shownProfile.HideNow();
                shownProfile.ParentSketch.HideNow();
            }

            if ( m_profile is not null )
            {
                m_profile.HideNow();
                m_profile.ParentSketch.HideNow();
            }

            m_feature.UnsuppressNow();
        }
        private void SelectorRun()
        {
            var sel = CreateSelector();

            // Reset after the selector is created, so an earlier Terminate does not stop this run.
            m_isTerminate = false;

            // The same selector is started again after each return until Terminate sets the flag,
            // so a single pick does not end the selection.
            while ( !m_isTerminate )
                sel.Start();
        }

        private ProfileReEtrySelector CreateSelector()
        {
            m_selector = new ProfileReEtrySelector( m_profile, m_isNew )
            {
                AllowGeometry = EntityGeomType.Face | EntityGeomType.sketchEntities,
                HintConsole = Strings.console_Specify2DSketch,
            };

            m_selector.Select += ( s, e ) =>
            {
                // Run hides only the first and the final profile, so a profile cleared here is
                // hidden now.
                if ( e is null )
                    m_profile?.HideNow();

                m_profile = e;

                var id = m_profile is null ? McObjectId.Null : m_profile.ID;

                IsSelected = !id.IsNull;

                m_feature.OnSetProfileID( m_profile == null ? McObjectId.Null : m_profile.ID );

                OnSelect( id );

                m_feature.SuppressNow();

            };

            m_selector.Cancel += ( _, _ ) => Terminate();

            m_selector.UseSelectionFilter( e =>
            {
                var sketch = e.ObjectId.GetObjectOfType<PlanarSketch>();
                if ( sketch is null || sketch.HostSolidID.IsNull )
                    return false;
                // Create mode accepts any hosted sketch. In edit mode, and only while a profile is
                // held, the sketch must be on that profile's host solid.
                if ( !m_feature.CreateModeFeature )
                    if ( m_profile is not null && sketch.HostSolidID != m_profile.HostSolidID )
                        return false;

                return true;
            } );

            return m_selector;
        }
    }
}
