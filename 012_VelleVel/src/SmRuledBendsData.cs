using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    public class SmRuledBendsData : SmC3dBendsData
    {
        /// <summary>
        /// Bends with groupNumber uint.MaxValue are grouped alone; null until filled.
        /// </summary>
        public MbSMBendNames_RPArray m_resultBends = null;
    }
}
