/*
 * Holds an angle setting for a sheet-metal feature: an angle type and a stored angle value, plus a
 * computed radian angle. Both values are changed through the owning IChangingGeometry. They
 * persist through a version-1 stream block, and write and read must use the same field order.
 * Equals compares both stored values exactly.
 */
using System;

using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;

using VelleVel.Extensions;

namespace VelleVel
{
    using Math = System.Math; // here, so it comes before the native stand-in of the same name in the global namespace
    public class AngleParameter : IMcStreamSerializable
    {
        #region Поля

        /// <summary>
        /// Set once by the constructor. Both setters pass their field by reference to its
        /// ChangeValue rather than assigning the field directly.
        /// </summary>
        private readonly IChangingGeometry m_feature;

        private SheetSolidAngleType m_angleType;
        private double m_angle;

        #endregion

        #region Конструкторы

        public AngleParameter(IChangingGeometry feature)
        {
            m_feature = feature;
        }

        #endregion

        #region Свойства

        [System.ComponentModel.DefaultValue(SheetSolidAngleType.AngleBend)]
        public SheetSolidAngleType AngleType
        {
            get { return m_angleType; }
            set { m_feature.ChangeValue(ref m_angleType, value); }
        }
        
        [System.ComponentModel.DefaultValue(0.0)]
        public double Degree
        {
            get { return m_angle; }
            set { m_feature.ChangeValue(ref m_angle, value); }
        }

        public double CalculatedAngleInRadians
        {
            get {
                // For AngleBend, the stored value is replaced by its supplement rounded to 4
                // decimals, so 45.123456 gives 134.8765 and 90 stays 90. Any other type uses the
                // stored value unchanged. Either result then goes through Util.A2R.
                double angDegrees = m_angleType == SheetSolidAngleType.AngleBend ?
                    Math.Round(180.0 - m_angle, 4) : m_angle;
                return Util.A2R(angDegrees); 
            }
        }
        #endregion

        #region IMcStreamSerializable

        public hresult write(McStream stream)
        {
            // The layout is version (1, 0), then angle type, then angle, then block end; read
            // expects exactly this order.
            if (!stream.PutVersion(1, 0))
                return hresult.e_Fail;
            if (!stream.PutEnumerable(m_angleType))
                return hresult.e_Fail;
            if (!stream.PutDouble(m_angle))
                return hresult.e_Fail;
            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }
        public hresult read(McStream stream)
        {
            short buildNumber, protocolVersion;
            if (!stream.GetVersion(out buildNumber, out protocolVersion))
                return hresult.e_DWG_read_file;
            // Only build number 1 is accepted; the protocol version is read but never checked.
            if (buildNumber != 1)
                return hresult.e_DWG_read_file;
            if (!stream.GetEnumerable(out m_angleType))
                return hresult.e_Fail;
            if (!stream.GetDouble(out m_angle))
                return hresult.e_Fail;
            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        public bool Equals(AngleParameter other)
        {
            // Needs a non-null other. The angle is compared exactly, so 90.0 and 90.0000001 count
            // as different.
            if (m_angleType != other.m_angleType) { return false; }
            if (m_angle     != other.m_angle) { return false; }

            return true;
        }
        #endregion

        #region IBackedGeometry

        public bool SupportMcStreamSerialization()
        {
            return true;
        }

        #endregion
    }
}
