using System.Collections.Generic;
using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Edge-bend data: each edge maps to its related edges, plus the edges of offset bends.
    /// </summary>
    public class SmEdgeBendsData : SmC3dBendsData
    {
        public Dictionary<MbCurveEdge, List<MbCurveEdge>> m_edges;
        public List<MbCurveEdge> m_offsetBendEdges;

        public SmEdgeBendsData() { }
    }
}
