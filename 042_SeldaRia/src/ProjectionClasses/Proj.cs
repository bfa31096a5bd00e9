
/*
 * Abstract base for projected shapes, with an int Id fixed by the constructor and an abstract 2D
 * ContainsPoint test with tolerance.
 */
namespace SeldaRia.ProjectionClasses
{
  public abstract class Proj
  {
    int m_id;

    public int Id
    {
      get
      {
        return m_id;
      }
    }

    public Proj(int id)
    {
      m_id = id;
    }

    public abstract bool ContainsPoint(double x, double y, double tol);

  }
}
