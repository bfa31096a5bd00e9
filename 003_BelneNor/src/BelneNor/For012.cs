// Kernel wrapper members that 012 (VelleVel, sheet-metal features) calls. The native kernel is a
// plain stand-in (stubs/Native/003): it holds no topology, so these answer plainly.
namespace BelneNor
{
    public partial class MbEdge
    {
        /// <summary>Start and end vertices of the edge.</summary>
        public MbVertex begVertex { get { return null; } }
        public MbVertex endVertex { get { return null; } }
    }
}
