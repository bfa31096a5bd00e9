/*
 * Prompts repeatedly for a sketch profile, adapting the allowed profile geometry to the current
 * profile before each prompt. It raises Select with the picked profile, or with null when every
 * closed contour has been deselected. The loop ends on cancel, on the finish keyword or after
 * Terminate. Owners such as RuledContourSelector write the accepted result back through Profile,
 * which keeps IsSelected in step.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;

namespace VelleVel.Selectors
{
    internal class ProfileSelector : NativeSelectorWrapper<SketchProfile>
    {
        private SketchProfileSelector m_selector;
        private bool m_allowChangeSketch;
        private bool m_isTerminate;
        private SketchProfile m_profile;

        public ProfileSelector(bool allowChangeSketch, EntityGeomType geometryType)
            : base(geometryType)
        {
            IsSelected = Profile != null && !Profile.IsEmpty;
            m_allowChangeSketch = allowChangeSketch;
            ProfileType = SketchProfile.GeomType.ProfileGeomTypeAll;
        }

        public SketchProfile Profile
        {
            get
            {
                return m_profile;
            }
            set
            {
                if (m_profile != value)
                {
                    m_profile = value;
                    // IsSelected is true only for a non-null, non-empty profile; assigning the
                    // same instance again changes nothing.
                    IsSelected = m_profile != null && !m_profile.IsEmpty;
                }
            }
        }

        public SketchProfile.GeomType ProfileType
        {
            get;
            set;
        }

        public override void Terminate()
        {
            m_isTerminate = true;
            if (m_selector != null)
                m_selector.Terminate();
        }

        protected override void Run()
        {
            try
            {
                m_selector = new SketchProfileSelector();
                m_selector.MouseMove = (s, e) =>
                {
                    UseFilter(e);
                };
                m_isTerminate = false;
                while (!m_isTerminate)
                {
                    // An open current profile restricts the next prompt to line fields. A closed
                    // current profile clears the line-field bit through XOR, but only when
                    // ProfileType still has that bit. Example: Area plus LineField becomes Area
                    // alone.
                    if (Profile != null)
                    {
                        if (IsOpenProfileType(Profile.ProfileGeomType))
                        {
                            ProfileType = SketchProfile.GeomType.ProfileGeomTypeLineField;
                        }
                        else if (IsClosedProfileType(Profile.ProfileGeomType) && IsOpenProfileType(ProfileType))
                        {
                            ProfileType ^= SketchProfile.GeomType.ProfileGeomTypeLineField;
                        }
                    }

                    m_selector.Init(m_allowChangeSketch, ProfileType, Pelvira.Mc3D.ModelingMode.ModelingMode_3D, Profile);

                    var code = m_selector.Select(HintConsole, Commands, GeometryType);
                    // Checked before the exit test, so deselecting all closed contours raises
                    // Select(null) and prompts again.
                    if (IsDeselectionAllClosedContours())
                    {
                        OnSelect(null);
                        continue;
                    }

                    if (IsExitLoop(code))
                        break;

                    // Other non-exit codes prompt again without raising Select.
                    if (code == InputResult.ResultCode.SelectionCode)
                    {
                        IsSelected = true;
                        OnSelect(m_selector.Profile);
                    }
                }
            }
            finally
            {
                // Runs even if a Select handler throws, so the native selector is always disposed
                // and cleared for Terminate.
                m_selector.Dispose();
                m_selector = null;
            }
        }

        private bool IsDeselectionAllClosedContours()
        {
            // True when a prompt for closed types, started from an existing profile, returned an
            // empty profile.
            return Profile != null && IsClosedProfileType(ProfileType) && m_selector.Profile != null && m_selector.Profile.IsEmpty;
        }

        private bool IsClosedProfileType(SketchProfile.GeomType geomType)
        {
            // True if either closed bit is set.
            return (geomType & (SketchProfile.GeomType.ProfileGeomTypeArea | SketchProfile.GeomType.ProfileGeomTypeClosedLine)) > 0;
        }

        private bool IsOpenProfileType(SketchProfile.GeomType geomType)
        {
            return (geomType & SketchProfile.GeomType.ProfileGeomTypeLineField) > 0;
        }

        private bool IsExitLoop(InputResult.ResultCode resultCode)
        {
            return resultCode == InputResult.ResultCode.Cancel
                    || resultCode == InputResult.ResultCode.Keyword && m_selector.CommandID == EndCommandId;
        }
    }
}
