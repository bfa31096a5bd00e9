/*
 * Point-shaped projection holding A, which ProjLine and ProjTriangle inherit.
 */
using Pelvira.Runtime;

namespace SeldaRia.ProjectionClasses
{
    using BelneNor;
  class ProjPoint : Proj
  {
    MbCartPoint m_a;

    public MbCartPoint A
    {
      get
      {
        return m_a;
      }
    }

    public ProjPoint(int id, MbCartPoint a) : base(id)
    {
      m_a = a;
    }

    public override bool ContainsPoint(double x, double y, double tol)
    {
     // Wraps x,y in a new MbCartPoint and compares it with A via Methods.IsMbCartPointsEqual
     // within tol.
     return Methods.IsMbCartPointsEqual(new MbCartPoint(x, y), A, tol);
    }
  }
}
