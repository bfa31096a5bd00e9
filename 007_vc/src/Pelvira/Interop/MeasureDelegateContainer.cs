/*
 * Computes how far an oblique angle shifts text of a given height; the static measure always
 * returns zero.
 */
using System;
using Pelvira.Interop;

namespace Pelvira.Interop
{
    internal sealed class MeasureDelegateContainer
    {
        private unsafe IMcTextStyle* m_pTextStyle;
        private double m_rScale;

        public double MeasureOffset(double rHeight, double rOblique)
        {
            // An oblique of -10.0 counts as upright, so the offset is 0; a height of 2 at 0.1
            // radians gives about 0.2.
            return Math.Tan(rOblique == -10.0 ? 0.0 : rOblique) * rHeight;
        }
        public static double test(string strText, double rHeight, double rOblique)
        {
            return 0.0;
        }
    }
}
