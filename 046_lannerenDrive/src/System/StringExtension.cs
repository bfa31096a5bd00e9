/*
 * String helpers for parsing a rectangle, padding text with spaces to a pixel width, and escaping
 * text for URLs, SQLite literals and XML.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace System
{
    public static class StringExtension
    {
        public static Rectangle ConvertToRectangle(this string str)
        {
            // Any text containing four numbers separated by semicolons passes, and otherwise an
            // empty rectangle is returned. For example, "10;20;300;200" gives X=10, Y=20,
            // Width=300 and Height=200.
            if (!Regex.IsMatch(str, @"\d+;\d+;\d+;\d+"))
                return new Rectangle();

            var values = new List<int>(str.Split(';').Select(e => Convert.ToInt32(e)));
            return new Rectangle(values[0], values[1], values[2], values[3]);
        }

        public static string AddIndent(this string str, int pixels, Font font)
        {
            string result = string.Empty;
            int width;
            // The loop always adds at least one space. It stops at the first count of spaces whose
            // rendered width in the given font is greater than pixels, so the indent is slightly
            // wider than the target.
            do
            {
                result = $"{result} ";
                width = TextRenderer.MeasureText(result, font).Width;
            }
            while (width <= pixels);
            return result + str;
        }

        /// <summary>
        /// Выполняет UrlEncode
        /// </summary>
        public static string Escape(this string str)
        {
            // Null and empty strings are returned unchanged, and the same holds for the other
            // escape helpers.
            if (string.IsNullOrEmpty(str))
                return str;

            return Uri.EscapeDataString(str);
        }

        /// <summary>
        /// Выполняет UrlDecoding
        /// </summary>
        public static string Unescape(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            return Uri.UnescapeDataString(str);
        }


        public static string EscapeToSQLite(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            // Quotes are doubled, so O'Brien becomes O''Brien and a double quote becomes two
            // double quotes.
            return str.Replace("\"", "\"\"").Replace("'", "''");
        }

        public static string EscapeXml(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            // Only the ampersand is replaced. Example: "A&B" gives "A&amp;B".
            return str.Replace("&", "&amp;");
        }
    }
}
