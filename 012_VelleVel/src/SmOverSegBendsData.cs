using BelneNor;
using System.Collections.Generic;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Bend data that also carries the edges over which a line bend passes; the closing-corner
    /// build never fills it and always hands back null bend data.
    /// </summary>
    public class SmOverSegBendsData : VelleVel.SmC3dBendsData
    {
        public IEnumerable<BelneNor.MbCurveEdge> m_overEdgesWithLineBend;

        public List<BelneNor.MbFace> m_overBendFacesWithLineBend = new List<BelneNor.MbFace>();

        public SmOverSegBendsData() { }
    }
}
