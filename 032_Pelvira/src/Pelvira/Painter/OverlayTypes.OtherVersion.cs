/*
 * Auto is -1, Unknown is 0, and the concrete overlay kinds are 1 to 4.
 */
namespace Pelvira.Painter
{
	public enum OverlayTypes
	{
		Auto = -1,
		Unknown = 0,
		OverDCNonBuf = 1,
		OverDCBuffered = 2,
		Exclusive = 3,
		ExclusiveWPF = 4
	}
}
