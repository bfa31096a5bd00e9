/*
 * Numbers the outcomes of geometry operations, from Ok at zero through Arg1InsideThis at eleven.
 */
namespace Pelvira.Geometry
{
	/// <summary>
	/// Условия ошибок геометрических операций.
	/// </summary>
	public enum GeErrorCondition
	{
		Ok = 0,
		This = 1,
		Arg1 = 2,
		Arg2 = 3,
		PerpendicularArg1Arg2 = 4,
		EqualArg1Arg2 = 5,
		EqualArg1Arg3 = 6,
		EqualArg2Arg3 = 7,
		LinearlyDependentArg1Arg2Arg3 = 8,
		Arg1TooBig = 9,
		Arg1OnThis = 10,
		Arg1InsideThis = 11,
	}
}
