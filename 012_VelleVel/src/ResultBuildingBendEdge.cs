using VelleVel;
using BelneNor;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Carries a built solid together with its build result code and the offset distance used.
    /// </summary>
    internal class ResultBuildingBendEdge
    {
        public ResultBuildingBendEdge(MbSolid solid, MbResultType resultType, double distanceOffcet)
        {
            Solid = solid;
            ResultType = resultType;
            DistanceOffset = distanceOffcet;
        }
        public MbSolid Solid { get; private set; }
        public MbResultType ResultType { get; private set; }
        public double DistanceOffset { get; private set; }
    }
}
