using BelneNor;

namespace VelleVel
{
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
