/*
 * Triangle-shaped projection that adds vertex C to the inherited A and B for a 2D containment
 * test.
 */
using Pelvira.Bim;
using Pelvira.Runtime;

namespace SeldaRia.ProjectionClasses
{
    using BelneNor;
  internal class ProjTriangle : ProjLine
  {
    MbCartPoint m_c;

    public MbCartPoint C
    {
      get
      {
        return m_c;
      }
    }

    public ProjTriangle(int id, MbCartPoint a, MbCartPoint b, MbCartPoint c) : base(id, a, b)
    {
      m_c = c;
    }

    public override bool ContainsPoint(double x, double y, double tol)
    {

      double x1 = A.x;
      double y1 = A.y;
      double x2 = B.x;
      double y2 = B.y;
      double x3 = C.x;
      double y3 = C.y;

      double x0 = x;
      double y0 = y;

      // Each d is the 2D cross product of the vector from the query point to an edge's start with
      // that edge (AB, BC, CA); its sign tells which side of the edge the point lies on.
      var d1 = (x1 - x0) * (y2 - y1) - (x2 - x1) * (y1 - y0);
      var d2 = (x2 - x0) * (y3 - y2) - (x3 - x2) * (y2 - y0);
      var d3 = (x3 - x0) * (y1 - y3) - (x1 - x3) * (y3 - y0);

      // Accepts all three d on one side of zero, or one d FEQ zero with the other two on one side,
      // or two d FEQ zero; the final clause rejects the case where all three are FEQ zero.
      // Example: A(0,0), B(1,0), C(0,1) with point (0.2,0.2) give d1=0.2, d2=0.6 and d3=0.2, so it
      // passes; point (2,2) gives d1=2 and d2=-3, so it fails.
      return ((Util.FGT(d1, 0, tol) && Util.FGT(d2, 0, tol) && Util.FGT(d3, 0, tol)) ||
            (Util.FLT(d1, 0, tol) && Util.FLT(d2, 0, tol) && Util.FLT(d3, 0, tol)) ||
            (Util.FEQ(d1, 0, tol) && Util.FGT(d2, 0, tol) && Util.FGT(d3, 0, tol)) ||
            (Util.FEQ(d1, 0, tol) && Util.FLT(d2, 0, tol) && Util.FLT(d3, 0, tol)) ||
            (Util.FEQ(d2, 0, tol) && Util.FGT(d1, 0, tol) && Util.FGT(d3, 0, tol)) ||
            (Util.FEQ(d2, 0, tol) && Util.FLT(d1, 0, tol) && Util.FLT(d3, 0, tol)) ||
            (Util.FEQ(d3, 0, tol) && Util.FGT(d1, 0, tol) && Util.FGT(d2, 0, tol)) ||
            (Util.FEQ(d3, 0, tol) && Util.FLT(d1, 0, tol) && Util.FLT(d2, 0, tol)) ||
            (Util.FEQ(d1, 0, tol) && Util.FEQ(d2, 0, tol)) ||
            (Util.FEQ(d1, 0, tol) && Util.FEQ(d3, 0, tol)) ||
            (Util.FEQ(d2, 0, tol) && Util.FEQ(d3, 0, tol))) &&
          (!Util.FEQ(d1, 0, tol) || !Util.FEQ(d2, 0, tol) || !Util.FEQ(d3, 0, tol));
    }
  }
}
