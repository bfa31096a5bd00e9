/*
 * Chooses the sketch profile for a sheet metal feature through a shared ProfileSelector. The
 * feature stays suppressed, and the chosen profile and its sketch stay visible, while the inner
 * loop runs. Each pick is checked against the current profile's host body, the replaced profile is
 * handed to ProfileCache, and the feature is re-placed before Select is raised. StartSelection and
 * FinishSelection fire around the blocking inner Start, and in create mode the first accepted pick
 * ends selection.
 */
using VelleVel.Extensions;
using VelleVel.Resources;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;

namespace VelleVel.Selectors
{
    internal class RuledContourSelector : Selector<SketchProfile>
    {
        private readonly ProfileSelector m_selector;
        private readonly SmSheetMetalFeature m_feature;
        private readonly ProfileCache m_profileCache;
        private bool m_isCompletion;
        private SketchProfile m_profile;

        /// <summary>
        /// Public delegate fields rather than events; Run invokes them directly when they are set.
        /// </summary>
        public EventHandler StartSelection;
        public EventHandler FinishSelection;

        public RuledContourSelector(ProfileSelector selector, SmSheetMetalFeature feature, ProfileCache profileCache)
        {
            m_selector = selector;
            m_feature = feature;
            m_profileCache = profileCache;

            // Starts from the profile already held by the inner selector.
            m_profile = selector.Profile;
            IsSelected = m_profile != null;
            MultipleArgs = false;

            m_selector.SetMouseMovementFilter(MouseMovementFilter);
            m_selector.Select += Selector_Select;
        }

        public void ShowProfile()
        {
            if (m_profile != null)
            {
                m_profile.ShowNow();
                m_profile.ParentSketch.ShowNow();
            }
        }

        public void HideProfile()
        {
            if (m_profile != null)
            {
                m_profile.HideNow();
                m_profile.ParentSketch.HideNow();
            }
        }

        public override void Terminate()
        {
            m_selector.Terminate();
        }

        protected override void Run()
        {
            m_feature.SuppressNow();
            ShowProfile();

            if (StartSelection != null)
                StartSelection(this, EventArgs.Empty);

            m_selector.Start();
            m_feature.UnsuppressNow();
            HideProfile();

            if (FinishSelection != null)
                FinishSelection(this, EventArgs.Empty);
        }

        private void Selector_Select(object sender, SketchProfile profile)
        {
            // The previous profile is hidden as soon as a different one or null arrives, before
            // the host-body check below.
            if (m_profile != null && m_profile != profile)
                m_profile.HideNow();

            if (profile != null && m_profile != null)
            {
                // A profile from another body is rejected with a notification, leaving m_profile,
                // IsSelected and the inner selector unchanged.
                if (!profile.HostSolidID.IsNull && profile.HostSolidID != m_profile.HostSolidID)
                {
                    McContext.ShowNotification(Strings.console_ProfileMustNotBelogAnotherBody);
                    return;
                }
            }

            // The outgoing profile goes to the cache when it is cleared or replaced by one with
            // another ID; picking the same ID again adds nothing.
            if (profile == null && m_profile != null || profile != null && m_profile != null && m_profile.ID != profile.ID)
            {
                m_profileCache.Add(m_profile);
            }

            m_profile = profile;
            // Written back so that the next inner prompt starts from this profile.
            m_selector.Profile = m_profile;
            IsSelected = m_profile != null;
            // The feature is re-placed before subscribers receive the new profile.
            m_feature.PlaceObject();

            OnSelect(m_profile);

            if (m_feature.CreateModeFeature && m_isCompletion == false)
            {
                m_isCompletion = true;
                Terminate();
            }
        }

        private void MouseMovementFilter(InputEventArgs e)
        {
            if (e.ObjectId.IsSubEntity)
            {
                e.Accept = false;
                return;
            }

            if (m_feature.DbEntity.IsInEdit) // Фильтр применяется только в режиме ред-я детали.
            {
                // If the current profile is the feature's own and the feature has dependents,
                // every hover is rejected, which locks the profile.
                if (m_profile != null && m_profile.ID == m_feature.OnGetProfileID())
                {
                    List<McObjectId> dependent = m_feature.GetDependent();

                    if (dependent != null && dependent.Count > 0)
                    {
                        e.Accept = false;
                        return;
                    }
                }

                // With a profile set, only its own parent sketch is accepted. Without one, history
                // items on a different host body are rejected.
                if (m_profile != null)
                {
                    if (e.ObjectId != m_profile.ParentSketchID)
                    {
                        e.Accept = false;
                        return;
                    }
                }
                else
                {
                    var item = e.ObjectId.GetObjectOfType<HistoryItem>();
                    if (item != null)
                    {
                        if (!item.HostSolidID.IsNull && item.HostSolidID != m_feature.HostSolidID)
                        {
                            e.Accept = false;
                            return;
                        }
                    }
                }
            }

            // Applies in both modes: sketches whose profiles already feed another feature are
            // rejected.
            if (IsPreselectedSketchIdUsed(e.ObjectId, m_profile))
            {
                e.Accept = false;
                return;
            }
        }
    }
}
