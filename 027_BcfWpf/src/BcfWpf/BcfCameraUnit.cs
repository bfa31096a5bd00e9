/*
 * Pairs a camera unit name with a scaling coefficient; the parameterless constructor gives an
 * empty name and coefficient 1.
 */
namespace BcfWpf
{
    public class BcfCameraUnit
    {
		public string Name { get; set; }
		public double CoefUnit { get; set; }

		public BcfCameraUnit(string name, double coefUnit)
		{
			Name = name;
			CoefUnit = coefUnit;
		}
		public BcfCameraUnit()
		{
			Name = string.Empty;
			CoefUnit = 1;
		}
	}
}
