/*
 * Extends ISmRuledBase with a second profile, height, cone angle and a read-only gap variable ID.
 */
namespace Pelvira.Mc3D
{
	public interface ISmRuledLine : ISmRuledBase
	{
		McObjectId SecondProfileID { get; set; }
		McObjectId GapVarID { get; }
		double Height { get; set; }
		double ConeAngle { get; set; }
	}
}
