/*
 * Holds the settings for one side of a sheet-metal feature: a bend-extension flag, a bend slope, a
 * distance, a slope and a widening. Each setter passes its backing field by reference to the
 * owning feature's ChangeValue. GetSide turns the settings into a Side, using the extension flag
 * to choose between the two slopes and the widening. write and read persist the five fields in one
 * fixed order inside a version block, so the two methods must change together.
 */
using Pelvira;
using Pelvira.Mc3D;
using VelleVel.Extensions;

namespace VelleVel
{
    public class SideParameter
    {
        /// <summary>
        /// Set once in the constructor; every property setter calls ChangeValue on it, so it must
        /// not be null when a property is assigned.
        /// </summary>
        private readonly IChangingGeometry m_feature;
        private bool m_bendExtension;
        private double m_bendSlope;
        private double m_distanceSide;
        private double m_slope;
        private double m_widening;

        public SideParameter(IChangingGeometry feature)
        {
            m_feature = feature;
        }

        /// <summary>
        /// The DefaultValue attributes do not initialise anything; the fields start at false and 0.
        /// </summary>
        [System.ComponentModel.DefaultValue(SmSideDefinition.DefaultBendExtension)]
        public bool BendExtension
        {
            get => m_bendExtension;
            set => m_feature.ChangeValue(ref m_bendExtension, value);
        }
        [System.ComponentModel.DefaultValue(SmSideDefinition.DefaultBendSlope)]
        public double BendSlope
        {
            get => m_bendSlope;
            set => m_feature.ChangeValue(ref m_bendSlope, value);
        }
        [System.ComponentModel.DefaultValue(SmSideDefinition.DefaultDistance)]
        public double Distance
        {
            get => m_distanceSide;
            set => m_feature.ChangeValue(ref m_distanceSide, value);
        }
        [System.ComponentModel.DefaultValue(SmSideDefinition.DefaultSlope)]
        public double Slope
        {
            get => m_slope;
            set => m_feature.ChangeValue(ref m_slope, value);
        }
        [System.ComponentModel.DefaultValue(SmSideDefinition.DefaultWidening)]
        public double Widening
        {
            get => m_widening;
            set => m_feature.ChangeValue(ref m_widening, value);
        }

        public Side GetSide()
        {
            // The distance is negated. With extension on, both slopes are 0 and the widening is
            // used. With extension off, the slopes are passed through Util.A2R and the widening is
            // 0. For example, extension off with distance 10 gives Side(−10, A2R(slope),
            // A2R(bendSlope), 0).
            return new Side(
            -m_distanceSide,
            (m_bendExtension) ? 0 : Util.A2R(m_slope),
            (m_bendExtension) ? 0 : Util.A2R(m_bendSlope),
            (m_bendExtension) ? m_widening : 0
            );
        }

        /// <summary>
        /// Returns E_FAIL at the first put that fails, which can leave a partly written block in
        /// the stream.
        /// </summary>
        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_bendExtension))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_bendSlope))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_distanceSide))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_slope))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_widening))
                return hresult.E_FAIL;


            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        /// <summary>
        /// Any minor version under major 1 is accepted. Fields are filled directly without
        /// ChangeValue, and a failure midway leaves the earlier fields already overwritten.
        /// </summary>
        public hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_Fail;

            if (major != 1)
                return hresult.e_Fail;

            if (!stream.GetBool(out m_bendExtension))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_bendSlope))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_distanceSide))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_slope))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_widening))
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        /// <summary>
        /// Compares the five stored values exactly, but not the owning feature; other must not be
        /// null.
        /// </summary>
        public bool Equals(SideParameter other)
        {
            if (m_bendExtension != other.m_bendExtension) return false;
            if (m_bendSlope != other.m_bendSlope) return false;
            if (m_distanceSide != other.m_distanceSide) return false;
            if (m_slope != other.m_slope) return false;
            if (m_widening != other.m_widening) return false;
            return true;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
    }
}
