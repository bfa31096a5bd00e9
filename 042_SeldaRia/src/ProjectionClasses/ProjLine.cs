/*
 * Line-shaped projection that adds endpoint B to the inherited point A.
 */
using Pelvira.Runtime;

namespace SeldaRia.ProjectionClasses
{
    using BelneNor;
  class ProjLine : ProjPoint
  {
    MbCartPoint m_b;

    public MbCartPoint B
    {
      get
      {
        return m_b;
      }
    }

    public ProjLine(int id, MbCartPoint a, MbCartPoint b) : base(id, a)
    {
      m_b = b;
    }

    public override bool ContainsPoint(double x, double y, double tol)
    {
      var p = A;
      var p1 = B;
      // Every z value is passed as 0, so only x and y enter Methods.IsPointOnLine with tolerance
      // tol.
      return Methods.IsPointOnLine(x, y, 0, p.x, p.y, 0, p1.x, p1.y, 0, tol);
    }
  }
}
