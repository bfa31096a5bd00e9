// Stands in for .NET Core 2+/3+ overloads absent on net48 that the 042 code calls:
// Enum.TryParse(Type, string, out object), string.Split(string) and KeyValuePair.Deconstruct.
namespace System
{
    public static class Net5EnumExtensions
    {
        extension(Enum)
        {
            public static bool TryParse(Type enumType, string value, out object result)
            {
                try { result = Enum.Parse(enumType, value); return true; }
                catch (ArgumentException) { result = null; return false; }
                catch (OverflowException) { result = null; return false; }
            }
        }

        public static string[] Split(this string s, string separator)
            => s.Split(new[] { separator }, StringSplitOptions.None);
    }
}

namespace System.Collections.Generic
{
    public static class Net5KeyValuePairExtensions
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
