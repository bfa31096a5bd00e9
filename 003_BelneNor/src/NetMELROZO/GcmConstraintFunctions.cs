using System.Runtime.CompilerServices;

namespace NetMELROZO
{
	/// <summary>
	/// Holds no native pointer and needs no disposal.
	/// </summary>
	public class GcmConstraintFunctions
	{
		public GcmConstraintFunctions()
		{
		}
	}
}
