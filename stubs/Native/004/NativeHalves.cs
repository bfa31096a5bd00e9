// Stand-in for the native halves of 004's cutter and model-access wrappers: the release of the native
// object (Native_Delete) and the read of the native cutter parameters (Init). Plain: no engine objects
// exist here, so a release drops the pointer and the parameters keep their defaults.
namespace Pelvira.Cutter
{
    public partial class McCutter
    {
        private unsafe void Native_Delete() { m_pCutter = null; }
    }

    public partial class McHoledAreaCutter
    {
        private unsafe void Native_Delete() { m_pHCutter = null; }
    }

    public partial class CutterParameters
    {
        internal unsafe void Init(CutterParams* p) { }
    }
}

namespace Pelvira.Bim
{
    public partial class McNetModelAccess
    {
        private unsafe void Native_Delete() { m_pNative = null; }
    }
}
