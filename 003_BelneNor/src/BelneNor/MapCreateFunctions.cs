/*
 * Declares an empty public class with no members, state or behavior.
 */
namespace BelneNor
{
    public class MapCreateFunctions
    {
    }
}
