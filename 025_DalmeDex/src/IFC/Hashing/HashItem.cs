/*
 * Record of one file path and its hash, plus whether a check ran and its result.
 */
namespace DalmeDex.IFC.Hashing
{
	public class HashItem
	{
		public string FilePath { get; set; }
		public string FileHash { get; set; }
		public bool CheckDone { get; set; }
		public bool CheckResult { get; set; }

		public HashItem()
		{
			FilePath = string.Empty;
			FileHash = string.Empty;
			CheckDone = false;
			CheckResult = false;
		}
	}
}
