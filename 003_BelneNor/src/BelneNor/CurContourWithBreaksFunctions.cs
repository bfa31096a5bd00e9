/*
 * Declares the public CurContourWithBreaksFunctions class, which has no members here.
 */
namespace BelneNor
{
  #pragma warning disable CS1591


  public class CurContourWithBreaksFunctions
  {
  }
}
