/*
 * Static pair forwarding parallel-region entry and exit to native code.
 */
namespace BelneNor
{
	public struct ParallelRegion
	{
		public static void EnterParallelRegion()
		{
			Module1.EnterParallelRegion();
		}

		public static void ExitParallelRegion()
		{
			Module1.ExitParallelRegion();
		}
	}
}
