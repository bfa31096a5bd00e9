/*
 * Turns a bool into the text "1" for true or "0" for false.
 */
namespace System
{
    public static class BoolExtension
    {
        public static string ToNumString(this bool value)
        {
            return value ? "1" : "0";
        }
    }
}
