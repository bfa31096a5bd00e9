/*
 * Holds four numbers (distance, angle, deviation and widening) that are set once through the
 * constructor and are read-only from outside; the parameterless constructor leaves all four at
 * zero.
 */
namespace VelleVel
{
  public class Side
  {
    public Side()
    {
    }

    public Side(double distance, double angle, double deviation, double widening)
    {
      Distance = distance;
      Angle = angle;
      Deviation = deviation;
      Widening = widening;
    }

    public double Distance { get; private set; }

    public double Angle { get; private set; }

    public double Deviation { get; private set; }

    public double Widening { get; private set; }
  }
}
