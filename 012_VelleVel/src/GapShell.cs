/*
 * Keeps a gap's shift along a contour as a length, together with an interval and the contour's
 * length, and presents the shift as a length, an angle or a ratio depending on the shift type.
 * ShiftType, ShiftValue and Interval change through the owning feature's ChangeValue, while
 * ContourLength is assigned directly and rescales the stored shift. write and read stream the same
 * four fields in the same order inside a version block.
 */
using System;

using Pelvira;
using BelneNor;
using Pelvira.Mc3D;
using VelleVel.Extensions;

namespace VelleVel
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    public class GapShell : IMcStreamSerializable
    {
        private readonly IChangingGeometry m_feature;
        public GapShell(IChangingGeometry feature)
        {
            m_feature = feature;
        }

        private SheetSolidGapShiftType m_shiftType = SheetSolidGapShiftType.gsLength;
        public SheetSolidGapShiftType ShiftType
        {
            get => m_shiftType;
            set
            {
                m_feature.ChangeValue(ref m_shiftType, value);
            }
        }

        /// <summary>
        /// The shift is stored only as a length, and the angle and ratio forms are derived from it
        /// on each read.
        /// </summary>
        private double m_shiftLength = 0;
        private double m_contourLength = 0;
        public double ShiftValue
        {
            get
            {
                // With no contour length the angle and ratio cannot be formed, so the raw length
                // is returned whatever the shift type.
                if (m_contourLength == 0)
                    return Round(m_shiftLength);
                if (m_shiftType == SheetSolidGapShiftType.gsAngle)
                {
                    // The shift's share of the contour as radians of a full turn: a shift of 25 on
                    // a contour of 100 gives 2π·25/100 ≈ 1.5708.
                    double fraction = 2 * Math.PI * m_shiftLength / m_contourLength;
                    return Round(fraction);
                }
                else if (m_shiftType == SheetSolidGapShiftType.gsSegmentRatio)
                    return ShiftValueToRatio;
                else
                    return Round(m_shiftLength);
            }
            // Converts the entered value back to a length using the current shift type, so
            // ShiftType must be set before ShiftValue; on a contour of 100, a ratio of 0.5 stores
            // 50.
            set
            {
                double length;
                if (m_shiftType == SheetSolidGapShiftType.gsAngle)
                {
                    length = value * m_contourLength / (Math.PI * 2.0);
                }
                else if (m_shiftType == SheetSolidGapShiftType.gsSegmentRatio)
                {
                    length = m_contourLength * value;
                }
                else
                {
                    length = value;
                }

                m_feature.ChangeValue(ref m_shiftLength, length);
            }
        }

        public double ShiftValueToRatio
        {
            get
            {
                double fraction = m_shiftLength / m_contourLength;
                return Round(fraction);
            }
        }
        /// <summary>
        /// Finds the shift as a segment index plus a fraction by summing segment lengths until the
        /// total passes the shift: segments of 10 and 20 with a shift of 15 give 1 + (1 − 15/20) =
        /// 1.25. A shift exactly on a boundary lands in the next segment at fraction 0, and a shift
        /// at or past the total length, or a contour with no segments, gives 0.
        /// </summary>
        public double GetShiftValueToSegmentRatio(MbContour contour)
        {
            double resultLength = 0;
            for (uint i = 0; i < contour.segmentsCount; ++i)
            {
                double segmentLength = contour.GetSegment(i).GetMetricLength();
                resultLength += segmentLength;
                if (resultLength > m_shiftLength)
                {
                    double interruption = resultLength - m_shiftLength;
                    double ratio = 1.0 - interruption / segmentLength;
                    return Round(i + ratio);
                }
            }
            return 0;
        }
        public double ContourLength
        {
            get
            {
                return m_contourLength;
            }
            set
            {
                if (value < 0)
                {
                    return;
                }
                // When a known nonzero length changes, the shift is scaled to keep its place: a
                // contour going from 100 to 200 turns a shift of 25 into 50. Setting 0, or setting
                // a length when the current one is 0, leaves the shift as it is.
                if (value > 0 && value != m_contourLength && m_contourLength != 0)
                {
                    var scale = value / m_contourLength;
                    m_shiftLength *= scale;
                }
                m_contourLength = value;
            }
        }
        private double m_interval = 2;

        public double Interval
        {
            get => m_interval;
            set
            {
                m_feature.ChangeValue(ref m_interval, value);
            }
        }

        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
                return hresult.e_Fail;

            if (!stream.PutEnumerable(m_shiftType))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_interval))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_shiftLength))
                return hresult.e_Fail;

            if (!stream.PutDouble(m_contourLength))
                return hresult.e_Fail;

            if (!stream.WriteVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        public hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short verMajor, out short verMinor))
                return hresult.e_Fail;

            // Only major version 1 is accepted; the minor version is read but not checked.
            if (verMajor != 1)
                return hresult.e_Fail;

            if (!stream.GetEnumerable(out m_shiftType))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_interval))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_shiftLength))
                return hresult.e_Fail;

            if (!stream.GetDouble(out m_contourLength))
                return hresult.e_Fail;

            if (!stream.ReadVersionBlockEnd())
                return hresult.e_Fail;

            return hresult.s_Ok;
        }

        public bool Equals(GapShell other)
        {
            return m_shiftType == other.m_shiftType
                && m_interval == other.m_interval
                && m_shiftLength == other.m_shiftLength
                && m_contourLength == other.m_contourLength;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }

        /// <summary>
        /// Shift values returned are rounded to four decimal places, while the stored lengths keep
        /// full precision.
        /// </summary>
        private double Round(double value)
        {
            return Math.Round(value, 4);
        }
    }
}
