/*
 * Holds four double values, set together through the four-argument constructor and only read
 * afterwards; the parameterless constructor leaves all four at zero.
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

        /// <summary>
        /// Setters are private, so only code inside Side can change these values.
        /// </summary>
        public double Distance { get; private set; }
        public double Angle { get; private set; }
        public double Deviation { get; private set; }
        public double Widening { get; private set; }
    }
}
