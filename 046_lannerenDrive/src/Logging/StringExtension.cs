using System;

namespace lanneren.Drive.Logging
{
    /// <summary>
    /// Doubles double and single quotes so the text can sit inside an SQLite quoted literal or
    /// identifier.
    /// </summary>
    public static class StringExtension
    {
        public static string EscapeToSQLite(this string str)
        {
            // Null and empty input are returned as they are; for example "it's" becomes "it''s".
            if (string.IsNullOrEmpty(str))
                return str;

            return str
                .Replace("\"", "\"\"")
                .Replace("\'", "\'\'");
        }
    }
}
