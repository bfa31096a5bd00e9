namespace BelneNor
{
  using System.Runtime.ExceptionServices;
  using System.Runtime.CompilerServices;
  #pragma warning disable CS1591


  /// <summary>
  /// Empty class with no members.
  /// </summary>
  public partial class CheckGeometryFunctions
  {
  }
}
