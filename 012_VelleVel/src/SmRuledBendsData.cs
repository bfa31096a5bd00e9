using BelneNor;

namespace VelleVel
{
    public class SmRuledBendsData : SmC3dBendsData
    {
        /// <summary>
        /// Bends with groupNumber uint.MaxValue are grouped alone; null until filled.
        /// </summary>
        public MbSMBendNames_RPArray m_resultBends = null;
    }
}
