/*
 * Defines an empty class with a public parameterless constructor and nothing else.
 */
namespace BelneNor
{
	public class SurfPlaneFunctions
	{
		public SurfPlaneFunctions()
		{
		}
	}
}
