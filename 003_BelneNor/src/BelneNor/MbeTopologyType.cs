/*
 * Explicit codes, one per hundred block from Vertex 101 to FaceShell 501, with three edge kinds at
 * 201 to 203.
 */
namespace BelneNor;

public enum MbeTopologyType
{
  Undefined = 0,
  TopItem = 1,
  Vertex = 101,
  Edge = 201,
  CurveEdge = 202,
  OrientedEdge = 203,
  Loop = 301,
  Face = 401,
  FaceShell = 501,
  FreeItem = 600
}
