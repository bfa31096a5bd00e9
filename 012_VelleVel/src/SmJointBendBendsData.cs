using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Extends the common bend data with a per-joint list of bend names.
    /// </summary>
    public class SmJointBendBendsData : SmC3dBendsData
    {
        public MbSMBendNames_RPArraysRPArray m_bendNames;

        public SmJointBendBendsData()
        {
        }
    }
}
