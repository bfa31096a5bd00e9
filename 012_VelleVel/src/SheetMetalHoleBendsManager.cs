using System.Collections.Generic;
using VelleVel.Extensions;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Symbols;
using BelneNor;

namespace VelleVel;
using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace

/// <summary>
/// Holds a built solid together with its result code and offset distance; nothing can change them
/// after construction.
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

/// <summary>
/// These fields are public and not initialised here, so the code that fills them must create the
/// collections.
/// </summary>
public class SmEdgeBendsData : SmC3dBendsData
{
  public Dictionary<MbCurveEdge, List<MbCurveEdge>> m_edges;
  public List<MbCurveEdge> m_offsetBendEdges;
}
