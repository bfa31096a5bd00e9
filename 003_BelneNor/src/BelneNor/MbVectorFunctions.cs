/*
 * Gives the partial class MbVectorFunctions a public parameterless constructor with an empty body.
 */
namespace BelneNor
{
	public partial class MbVectorFunctions
	{
		public MbVectorFunctions()
		{
		}
	}
}
