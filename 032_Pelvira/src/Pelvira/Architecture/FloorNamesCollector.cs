/*
 * Declares an empty sealed class with only a parameterless constructor.
 */
namespace Pelvira.Architecture
{
    public sealed class FloorNamesCollector
    {
        public FloorNamesCollector()
        {
        }
    }
}
