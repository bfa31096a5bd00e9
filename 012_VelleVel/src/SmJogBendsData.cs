using BelneNor;

namespace VelleVel
{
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
