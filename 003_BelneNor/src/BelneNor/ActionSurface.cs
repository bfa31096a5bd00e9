/*
 * Declares the public ActionSurface class, which has no members yet.
 */
namespace BelneNor
{
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  #pragma warning disable CS1591


  public class ActionSurface
  {
  }
}
