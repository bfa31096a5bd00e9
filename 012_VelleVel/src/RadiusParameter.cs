/*
 * Holds a bend radius together with whether it is measured to the inner or outer side, and derives
 * the inner radius for a given sheet thickness. The setters route through the owning feature's
 * ChangeValue. CalculateRadius and GetRagiusMin also refresh RadiusMin, and CalculateRadius can
 * raise the stored radius directly, without ChangeValue, when it is below the minimum. Only the
 * type and the radius are persisted, in a version block.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Mc3D;
using System;

namespace VelleVel
{
    using Math = System.Math; // here, so it comes before the native stand-in of the same name in the global namespace
    public class RadiusParameter
    {
        private readonly IChangingGeometry m_feature;
        private SheetSolidRadiusType m_radiusType;
        /// <summary>
        /// Starts at 5, unlike the other fields, which take C# defaults.
        /// </summary>
        private double m_radius = 5;

        public RadiusParameter(IChangingGeometry feature)
        {
            m_feature = feature;
        }

        /// <summary>
        /// Set only by CalculateRadius or GetRagiusMin; it is 0 until one of them runs, and it is
        /// neither persisted nor compared in Equals.
        /// </summary>
        public double RadiusMin { get; private set; }

        [System.ComponentModel.DefaultValue(SmBaseFeatureDefinition.DefaultRadiusType)]
        public SheetSolidRadiusType RadiusType
        {
            get => m_radiusType;
            set => m_feature.ChangeValue(ref m_radiusType, value);
        }
        [System.ComponentModel.DefaultValue(SmBaseFeatureDefinition.DefaultRadius)]
        public double Length
        {
            get => m_radius;
            set => m_feature.ChangeValue(ref m_radius, value);
        }

        public double CalculateRadius(double thickness)
        {
            // A negative thickness returns 0 and leaves RadiusMin unchanged.
            if (thickness < 0)
                return 0;

            // The minimum is 0.0002 for an internal radius and thickness + 0.0002 for an external
            // one.
            RadiusMin = m_radiusType == SheetSolidRadiusType.Internal ? 0.0002 : thickness + 0.0002;

            double resultRagius = 0;

            if (m_radiusType == SheetSolidRadiusType.External)
            {
                // The inner radius is the outer radius minus the thickness, rounded to 4 decimals;
                // for example, 5 − 2 gives 3.
                resultRagius = Math.Round(m_radius - thickness, 4);

                // An outer radius below the minimum is clamped. For example, radius 1 with
                // thickness 2 gives a minimum of 2.0002, a result of 0.0002, and a stored radius
                // raised to 2.0002.
                if (m_radius < RadiusMin)
                {
                    resultRagius = RadiusMin - thickness;
                    m_radius = RadiusMin;
                }
            }

            // An internal radius is returned as stored, neither rounded nor clamped. Any type
            // other than Internal or External returns 0.
            if (m_radiusType == SheetSolidRadiusType.Internal)
                return m_radius;

            return resultRagius;
        }

        public double GetRagiusMin(double thickness)
        {
            RadiusMin = m_radiusType == SheetSolidRadiusType.Internal ? 0.0002 : thickness + 0.0002;
            return RadiusMin;
        }

        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
                return hresult.E_FAIL;

            if (!stream.PutEnumerable(m_radiusType))
                return hresult.E_FAIL;

            if (!stream.PutDouble(m_radius))
                return hresult.E_FAIL;

            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        public hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_Fail;

            if (major != 1)
                return hresult.e_Fail;

            if (!stream.GetEnumerable(out m_radiusType))
                return hresult.E_FAIL;

            if (!stream.GetDouble(out m_radius))
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        /// <summary>
        /// Only the type and the radius are compared; other must not be null.
        /// </summary>
        public bool Equals(RadiusParameter other)
        {
            if (m_radiusType != other.m_radiusType) return false;
            if (m_radius != other.m_radius) return false;
            return true;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
    }

}
