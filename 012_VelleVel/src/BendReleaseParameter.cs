/*
 * Holds the bend-relief settings of a sheet-metal feature and turns them into slot values for the
 * geometry kernel. The settings are a relief on/off flag, a rounded-fold flag, the slot width,
 * depth and radius, and an include-bend-width flag. Each property setter passes its backing field
 * by reference to the owning feature's ChangeValue instead of assigning it directly.
 * GetMbSlotValues builds an MbSlotValues from the current fields. write and read keep the six
 * fields in one fixed order inside a version block, so the two methods must change together.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Mc3D;
using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    public class BendReleaseParameter : IMcStreamSerializable
    {
        /// <summary>
        /// The owning feature, set once in the constructor; every property setter calls ChangeValue
        /// on it, so it must not be null when a property is assigned.
        /// </summary>
        private readonly IChangingGeometry m_feature;
        private bool m_bendRelease;
        private bool m_roundedFoldRelease;
        private double m_widthSlot;
        private double m_depthSlot;
        private double m_radiusSlot;
        private bool m_includeBendWidth;

        public BendReleaseParameter(IChangingGeometry feature)
        {
            m_feature = feature;
        }

        /// <summary>
        /// True only when relief is allowed and IncludeBendWidth is set; while Allow is false,
        /// IncludeBendWidth has no effect here.
        /// </summary>
        public bool IncludeWidth => (m_bendRelease && m_includeBendWidth);

        /// <summary>
        /// The DefaultValue attributes only describe defaults; the constructor assigns no values,
        /// so the fields start at false and 0.
        /// </summary>
        [System.ComponentModel.DefaultValue(SmBendSouft.DefaultWidthSlot)]
        public double WidthSlot
        {
            get => m_widthSlot;
            set => m_feature.ChangeValue(ref m_widthSlot, value);
        }
        [System.ComponentModel.DefaultValue(SmBendSouft.DefaultBendRelease)]
        public bool Allow
        {
            get => m_bendRelease;
            set => m_feature.ChangeValue(ref m_bendRelease, value);
        }
        [System.ComponentModel.DefaultValue(SmBendSouft.DefaultRoundedFold)]
        public bool RoundedFoldRelease
        {
            get => m_roundedFoldRelease;
            set => m_feature.ChangeValue(ref m_roundedFoldRelease, value);
        }
        [System.ComponentModel.DefaultValue(SmBendSouft.DefaultDepthSlot)]
        public double DepthSlot
        {
            get => m_depthSlot;
            set => m_feature.ChangeValue(ref m_depthSlot, value);
        }
        [System.ComponentModel.DefaultValue(SmBendSouft.DefaultRadiusSlot)]
        public double RadiusSlot
        {
            get => m_radiusSlot;
            set => m_feature.ChangeValue(ref m_radiusSlot, value);
        }
        [System.ComponentModel.DefaultValue(SmBendSouft.DefaultIncludeBendWidth)]
        public bool IncludeBendWidth
        {
            get => m_includeBendWidth;
            set => m_feature.ChangeValue(ref m_includeBendWidth, value);
        }

        public MbSlotValues GetMbSlotValues()
        {
            // When Allow is false, all three slot values are 0, so no slot is described.
            double depth = (m_bendRelease) ? m_widthSlot : 0;
            double width = (m_bendRelease) ? m_depthSlot : 0;
            // The radius is half the slot width, and only when both relief and rounded fold are
            // on; for example, a width of 3 gives a radius of 1.5.
            double radius = (m_bendRelease && m_roundedFoldRelease) ? m_widthSlot / 2 : 0;

            return new MbSlotValues(depth, width, radius);
        }

        /// <summary>
        /// Returns E_FAIL at the first put that fails, so a failed call can leave a partly written
        /// block in the stream.
        /// </summary>
        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_bendRelease))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_roundedFoldRelease))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_widthSlot))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_depthSlot))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_radiusSlot))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_includeBendWidth))
                return hresult.E_FAIL;


            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        /// <summary>
        /// Any minor version under major 1 is accepted. Values go straight into the fields without
        /// ChangeValue, and a failure midway leaves the earlier fields already overwritten.
        /// </summary>
        public hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_Fail;

            if (major != 1)
                return hresult.e_Fail;

            if (!stream.GetBool(out m_bendRelease))
                return hresult.E_FAIL;

            if (!stream.GetBool(out m_roundedFoldRelease))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_widthSlot))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_depthSlot))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_radiusSlot))
                return hresult.E_FAIL;

            if (!stream.GetBool(out m_includeBendWidth))
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        /// <summary>
        /// Compares all six settings with exact equality, but not the owning feature; other must
        /// not be null.
        /// </summary>
        public bool Equals(BendReleaseParameter other)
        {
            if (m_bendRelease != other.m_bendRelease) return false;
            if (m_roundedFoldRelease != other.m_roundedFoldRelease) return false;
            if (m_widthSlot != other.m_widthSlot) return false;
            if (m_depthSlot != other.m_depthSlot) return false;
            if (m_radiusSlot != other.m_radiusSlot) return false;
            if (m_includeBendWidth != other.m_includeBendWidth) return false;
            return true;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
    }
}
