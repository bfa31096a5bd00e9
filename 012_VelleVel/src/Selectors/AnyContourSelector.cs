/*
 * Drives the choice of a sketch profile for a sheet-metal feature on top of a ProfileSelector. The
 * constructor takes over the selector's current profile and selection state, subscribes to its
 * Select event and installs a hover filter. Run shows the current profile and its sketch while the
 * selector is active and hides them afterwards. Each selection is checked, stored both here and on
 * the ProfileSelector, and then the feature is placed and rebuilt.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Mc3D.Ui;
using VelleVel.Extensions;
using VelleVel.Resources;

namespace VelleVel.Selectors
{
    /// <summary>
    /// Поиск любого контура.
    /// </summary>
    class AnyContourSelector : Selector<SketchProfile>
    {
        private readonly ProfileSelector m_profileSelector;
        private readonly SmSheetMetalFeature m_feature;
        private readonly ProfileCache m_profileCache;
        private SketchProfile? m_profile;

        public AnyContourSelector(ProfileSelector profileSelector, SmSheetMetalFeature feature, ProfileCache profileCache)
        {
            m_profileSelector = profileSelector;
            m_feature = feature;
            m_profileCache = profileCache;
            m_profile = m_profileSelector.Profile;

            IsSelected = profileSelector.IsSelected;

            MultipleArgs = false;

            m_profileSelector.Select += ProfileSelector_Select;
            m_profileSelector.SetMouseMovementFilter(MouseMovementFilter);
        }

        public override void Terminate()
        {
            m_profileSelector.Terminate();
        }

        protected override void Run()
        {
            if (m_profile != null)
            {
                m_profile.ShowNow();

                m_profile.ParentSketch.ShowNow();

                // When the current profile is a wall or key curve, picking is limited to wall
                // curves for this run. ProfileSelector_Select sets the type back to All after
                // every selection.
                if ((m_profile.ProfileGeomType & SketchProfile.GeomType.WallCurve) != 0 || (m_profile.ProfileGeomType & SketchProfile.GeomType.KeyCurve) != 0)
                {
                    m_profileSelector.ProfileType = SketchProfile.GeomType.WallCurve;
                }
            }

            m_profileSelector.Start();

            if (m_profile != null)
            {
                m_profile.HideNow();

                m_profile.ParentSketch.HideNow();
            }
        }

        private void ProfileSelector_Select(object sender, SketchProfile profile)
        {
            if (profile == null)
            {
                // A null selection clears IsSelected here; IsSelected is set again further down
                // from the stored profile.
                IsSelected = false;
            }

            if (m_profile != null && m_profile != profile)
            {
                m_profile.HideNow();
            }

            if (profile != null)
            {
                // A NonBuiltIn profile must pass IsOpenContourCorrect. If it fails, a notification
                // is shown and the method returns with the previous profile and feature left
                // unchanged.
                if (profile.ProfileGeomType == SketchProfile.GeomType.NonBuiltIn && !IsOpenContourCorrect(profile))
                {
                    McContext.ShowNotification(Strings.console_isNotCorrectOpenContour);

                    return;
                }

                // When the feature is being edited rather than created, a new profile that has a
                // host solid must belong to the same solid as the current profile.
                if (m_profile != null && !m_feature.CreateModeFeature)
                {
                    if (!profile.HostSolidID.IsNull && profile.HostSolidID != m_profile.HostSolidID)
                    {
                        McContext.ShowNotification(Strings.console_ProfileMustNotBelogAnotherBody);

                        return;
                    }
                }
            }

            // A profile replaced by one with a different ID is added to the cache; one replaced by
            // null is not.
            if (m_profile != null && profile != null && m_profile.ID != profile.ID)
            {
                m_profileCache.Add(m_profile);
            }

            m_profile = profile;
            m_profileSelector.Profile = m_profile;

            IsSelected = m_profile != null;

            if (IsSelected)
            {
                OnSelect(m_profile);

                m_feature.PlaceObject();
            }

            // The feature is marked changed and rebuilt after every selection that got past the
            // checks, including a null one.
            if (m_feature != null)
            {
                m_feature.GeomChanged = true;
                m_feature.Rebuild();
            }

            m_profileSelector.ProfileType = SketchProfile.GeomType.All;
        }

        /// <summary>
        /// Фильтр для допустимых элементов.
        /// </summary>
        private void MouseMovementFilter(InputEventArgs e)
        {
            // Sub-entities are never accepted. While the feature is being edited with a profile
            // present, only that profile's parent sketch can be hovered.
            if (e.ObjectId.IsSubEntity)
            {
                e.Accept = false;

                return;
            }

            if (!m_feature.CreateModeFeature && m_profile != null && e.ObjectId != m_profile.ParentSketchID)
            {
                e.Accept = false;

                return;
            }

            if (IsPreselectedSketchIdUsed(e.ObjectId, m_profile))
            {
                e.Accept = false;

                return;
            }
        }

        private bool IsOpenContourCorrect(SketchProfile profile)
        {
            if (profile == null)
            {
                return false;
            }

            // Кромка не должна содержать кривых, отличающихся от отрезка или дуги.
            var curve = profile.GetCurve(false);

            if (curve == null)
            {
                return false;
            }

            // The segment check runs only for curves with more than one segment, so a single
            // segment of any type passes. Otherwise only arcs, lines and circles are allowed.
            if (curve.Segments.Count > 1)
            {
                foreach (var geoCurve in curve.Segments)
                {
                    if (geoCurve.Type != GeEntityId.Arc && geoCurve.Type != GeEntityId.Line && geoCurve.Type != GeEntityId.Circle)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
