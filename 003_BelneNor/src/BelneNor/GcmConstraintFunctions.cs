/*
 * An empty class whose only member is a constructor that does nothing.
 */
using System.Runtime.CompilerServices;

namespace BelneNor
{
	public class GcmConstraintFunctions
	{
		public GcmConstraintFunctions()
		{
		}
	}
}
