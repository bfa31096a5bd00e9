/*
 * Declares ActionBShaper as an empty public class with no members.
 */
using System.Runtime.CompilerServices;

namespace NetMELROZO
{
	public class ActionBShaper
	{
	}
}
