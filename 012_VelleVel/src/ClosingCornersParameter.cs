/*
 * Holds the corner-closing options of a sheet-metal feature (whether closing is allowed, an angle,
 * corner and bend closing modes, and a gap) and turns them into a BelneNor.MbMiterValues. Property
 * setters route changes through the owning IChangingGeometry. GetMbMiterValues maps the two option
 * enums onto the BelneNor enums and adds a fixed circle position. read and write keep the five
 * fields in a version-1 stream block in one fixed order, and Equals compares all of them exactly.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices.StandardObjects;

using VelleVel.Extensions;


namespace VelleVel
{
    public class ClosingCornersParameter : IMcStreamSerializable
    {
        #region Поля

        /// <summary>
        /// Set once by a constructor. Every property setter passes its field by reference to this
        /// object's ChangeValue instead of assigning the field directly.
        /// </summary>
        private readonly IChangingGeometry m_feature;

        private bool m_allowClosedCorners;
        private double m_angle;
        private SheetSolidCloseCornerType m_closeCornerWay;
        /// <summary>
        /// This is the only field given an explicit starting value, and it matches the DefaultValue
        /// attribute on CloseBendsWay.
        /// </summary>
        private SheetSolidCloseBendsType m_closeBendsWay = SheetSolidCloseBendsType.OffsetEnds;
        private double m_gap;
        #endregion

        #region Конструкторы

        public ClosingCornersParameter(IChangingGeometry feature)
        {
            m_feature = feature;
        }
        /// <summary>
        /// Unlike the Angle setter, this constructor assigns the angle field directly without going
        /// through ChangeValue.
        /// </summary>
        public ClosingCornersParameter(IChangingGeometry feature, double angle)
        {
            m_feature = feature;
            m_angle = angle;
        }
        #endregion

        #region Свойства

        [System.ComponentModel.DefaultValue(0.0)]
        public double Angle
        {
            set { m_feature.ChangeValue(ref m_angle, value); }
            get { return m_angle; }
        }

        [System.ComponentModel.DefaultValue(SheetSolidCloseCornerType.Join)]
        public SheetSolidCloseCornerType CloseCornerWay
        {
            set { m_feature.ChangeValue(ref m_closeCornerWay, value); }
            get { return m_closeCornerWay; }
        }

        [System.ComponentModel.DefaultValue(SheetSolidCloseBendsType.OffsetEnds)]
        public SheetSolidCloseBendsType CloseBendsWay
        {
            set { m_feature.ChangeValue(ref m_closeBendsWay, value); }
            get { return m_closeBendsWay; }
        }

        [System.ComponentModel.DefaultValue(0.0)]
        public double Gap
        {
            set { m_feature.ChangeValue(ref m_gap, value); }
            get { return m_gap; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool Allow
        {
            set { m_feature.ChangeValue(ref m_allowClosedCorners, value); }
            get { return m_allowClosedCorners; }
        }

        #endregion
        public BelneNor.MbMiterValues GetMbMiterValues(double coefficient)
        {
            // Preset to ccTight, so a corner type not listed in the switch ends up as ccTight, the
            // same as Join.
            var closeCornerWay = BelneNor.MbClosedCornerValues.MbeCloseCornerWay.ccTight;

            switch (m_closeCornerWay)
            {
                case SheetSolidCloseCornerType.Cut:
                    closeCornerWay = BelneNor.MbClosedCornerValues.MbeCloseCornerWay.ccRip;
                    break;
                case SheetSolidCloseCornerType.Open:
                    closeCornerWay = BelneNor.MbClosedCornerValues.MbeCloseCornerWay.e3CCW_NotClosed;
                    break;
                case SheetSolidCloseCornerType.Join:
                    closeCornerWay = BelneNor.MbClosedCornerValues.MbeCloseCornerWay.ccTight;
                    break;
            }

            // Preset to cbNone, which is also what Same maps to, so any unlisted value behaves
            // like Same.
            var closeBendsWay = BelneNor.MbClosedCornerValues.MbeCloseBendsWay.cbNone;

            switch (m_closeBendsWay)
            {
                case SheetSolidCloseBendsType.Same:
                    closeBendsWay = BelneNor.MbClosedCornerValues.MbeCloseBendsWay.cbNone;
                    break;
                case SheetSolidCloseBendsType.Offset:
                    closeBendsWay = BelneNor.MbClosedCornerValues.MbeCloseBendsWay.e3CBW_KeepSamePoints;
                    break;
                case SheetSolidCloseBendsType.OffsetEnds:
                    closeBendsWay = BelneNor.MbClosedCornerValues.MbeCloseBendsWay.e3CBW_RecalcContourPoints;
                    break;
            }

            // The circle position is fixed; no field of this class selects it.
            var closeCirclePos = BelneNor.MbClosedCornerValues.MbeCloseBendsCirclePos.e3CBCP_tewWindow;

            // The coefficient is passed twice, the gap is passed as stored, and the angle goes
            // through Util.A2R. The allow flag is passed as a constructor argument and then also
            // set through the allow initializer.
            return new BelneNor.MbMiterValues(closeCornerWay, closeBendsWay, closeCirclePos, m_gap, 0, 0, coefficient, coefficient, Util.A2R(m_angle), false, true, m_allowClosedCorners, false)
            { allow = m_allowClosedCorners };
        }

        #region IMcStreamSerializable

        /// <summary>
        /// Read order must mirror write: allow flag, angle, corner way, bends way, gap. Fields are
        /// assigned as they are read, so a failure midway leaves the earlier fields already
        /// overwritten.
        /// </summary>
        public hresult read(McStream stream)
        {
            short buildNumber, protocolVersion;
            if (!stream.GetVersion(out buildNumber, out protocolVersion))
            {
                return hresult.e_DWG_read_file;
            }
            // Only build number 1 is accepted; the protocol version is ignored.
            if (buildNumber != 1)
            {
                return hresult.e_DWG_read_file;
            }
            if (!stream.GetBool(out m_allowClosedCorners))
            {
                return hresult.e_Fail;
            }
            if (!stream.GetDouble(out m_angle))
            {
                return hresult.e_Fail;
            }
            if (!stream.GetEnumerable(out m_closeCornerWay))
            {
                return hresult.e_Fail;
            }
            if (!stream.GetEnumerable(out m_closeBendsWay))
            {
                return hresult.e_Fail;
            }
            if (!stream.GetDouble(out m_gap))
            {
                return hresult.e_Fail;
            }
            if (!stream.ReadVersionBlockEnd())
            {
                return hresult.e_Fail;
            }
            return hresult.s_Ok;
        }
        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
            {
                return hresult.e_Fail;
            }
            if (!stream.PutBool(m_allowClosedCorners))
            {
                return hresult.e_Fail;
            }
            if (!stream.PutDouble(m_angle))
            {
                return hresult.e_Fail;
            }
            if (!stream.PutEnumerable(m_closeCornerWay))
            {
                return hresult.e_Fail;
            }
            if (!stream.PutEnumerable(m_closeBendsWay))
            {
                return hresult.e_Fail;
            }
            if (!stream.PutDouble(m_gap))
            {
                return hresult.e_Fail;
            }
            if (!stream.WriteVersionBlockEnd())
            {
                return hresult.e_Fail;
            }
            return hresult.s_Ok;
        }

        /// <summary>
        /// Compares all five fields, with doubles compared exactly; other must be non-null.
        /// </summary>
        public bool Equals(ClosingCornersParameter other)
        {
            if (m_allowClosedCorners != other.m_allowClosedCorners) { return false; }
            if (m_angle != other.m_angle)                           { return false; }
            if (m_closeCornerWay != other.m_closeCornerWay)         { return false; }
            if (m_closeBendsWay != other.m_closeBendsWay)           { return false; }
            if (m_gap != other.m_gap)                               { return false; }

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
