using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Jog data: bend data plus the faces of each bend.
    /// </summary>
    public class SmJogBendsData : SmC3dBendsData
    {
        public MbFace_RPArray m_firstBendFaces;
        public MbFace_RPArray m_secondBendFaces;

        public SmJogBendsData() : base()
        { }
    }
}
