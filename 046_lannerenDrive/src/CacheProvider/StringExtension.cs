/*
 * Escapes strings for use in URLs and SQLite, returning null or empty input unchanged.
 */
namespace lanneren.Drive.CacheProvider
{
    public static class StringExtension
    {
        public static string Escape(this string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            return System.Uri.EscapeDataString(str);
        }

        public static string EscapeToSQLite(this string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            // Doubles both kinds of quote, e.g. O'Neil becomes O''Neil.
            return str.Replace("\"", "\"\"").Replace("'", "''");
        }
    }
}
