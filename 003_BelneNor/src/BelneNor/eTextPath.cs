/*
 * Four text directions: Left 0, Right 1, Up 2, Down 3.
 */
namespace BelneNor;

public enum eTextPath
{
  Left,
  Right,
  Up,
  Down
}
