/*
 * Turns a bool into "1" or "0", e.g. true gives "1".
 */
namespace lanneren.Drive.CacheProvider
{
    public static class BoolExtension
    {
        public static string ToIntegerString(this bool value)
        {
            return value ? "1" : "0";
        }
    }
}
