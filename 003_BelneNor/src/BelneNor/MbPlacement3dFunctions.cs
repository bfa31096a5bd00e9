/*
 * Declares an empty public class holding only a parameterless constructor.
 */
using System.Runtime.ExceptionServices;
using System.Security;
using BelneNor;

namespace BelneNor
{
	public class MbPlacement3dFunctions
	{
		public MbPlacement3dFunctions()
		{
		}
		

		
	}
}
