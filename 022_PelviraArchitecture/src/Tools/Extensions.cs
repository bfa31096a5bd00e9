/*
 * Extension methods that store a major and minor version under fixed keys in serialization info
 * and read them back. Reading returns true only when both keys are found.
 */
using Pelvira.Geometry;
using Pelvira.UtilityServices;

namespace Pelvira.Architecture.Tools
{
	internal static class Extensions
	{
		public static void AddVersion(this McSerializationInfo info, int majorVersion, int minorVersion)
		{
			info.Add("MajorVersion", majorVersion);
			info.Add("MinorVersion", minorVersion);
		}

		public static bool GetVersion(this McSerializationInfo info, out int majorVersion, out int minorVersion)
		{
			// The && skips the minor lookup when the major one fails, so minorVersion would
			// otherwise stay unassigned; it is -1 in that case.
			minorVersion = -1;
			return info.GetValue("MajorVersion", out majorVersion) && info.GetValue("MinorVersion", out minorVersion);
		}
	}
}
