/*
 * Validates names against anchored whitelist character classes and derives display text from
 * menu-style names. Each check needs at least one character, so an empty string fails, and
 * matching ignores case.
 */
using System.Text.RegularExpressions;

namespace VelveNix.Helpers
{
    static class RegexHelper
    {
        /// <summary>
        /// A trailing '-' in each class is literal; the alias and name sets also allow Cyrillic
        /// letters, and the name sets allow whitespace.
        /// </summary>
        const string UidAllowedCharacters = @"a-zA-Z0-9_()#$-";
        const string AliasAllowedCharacters = @"a-zA-Zа-яА-ЯёЁ0-9_-";
        const string LocalNameAllowedCharacters = @"a-zA-Zа-яА-ЯёЁ0-9\s_()#$-";
        const string DisplayNameAllowedCharacters = @"a-zA-Zа-яА-ЯёЁ0-9\s_()#$&.-";

        public static string GetDisplayName(string name)
        {
            // First drops every '&' not followed by another '&', then every single character in
            // parentheses: "&Save (S)" becomes "Save (S)" and then "Save ", with the space kept.
            // Null or empty gives empty.
            return string.IsNullOrEmpty(name) ? string.Empty : Regex.Replace(Regex.Replace(name, "&(?!&)", ""), @"\(.\)", "");
        }

        public static bool ValidateUid(string uid)
        {
            return Regex.Match(uid, @"^[" + UidAllowedCharacters + @"]+$", RegexOptions.IgnoreCase).Success;
        }

        public static bool ValidateIntername(string intername)
        {
            return ValidateUid(intername);
        }

        public static bool ValidateAlias(string alias)
        {
            return Regex.Match(alias, @"^[" + AliasAllowedCharacters + @"]+$", RegexOptions.IgnoreCase).Success;
        }

        public static bool ValidateLocalName(string localName)
        {
            return Regex.Match(localName, @"^[" + LocalNameAllowedCharacters + @"]+$", RegexOptions.IgnoreCase).Success;
        }

        public static bool ValidateDisplayName(string displayName)
        {
            return Regex.Match(displayName, @"^[" + DisplayNameAllowedCharacters + @"]+$", RegexOptions.IgnoreCase).Success;
        }

        /// <summary>
        /// Regex.Escape turns each '*' into "\*", which the Replace below swaps for the character
        /// class.
        /// </summary>
        public static bool MatchByName(string filter, string name)
        {
            // The filter goes into the regex escaped, except that each '*' becomes a run of
            // local-name characters. For example, "line*" matches "Line Type", ignoring case.
            var pattern = $@"^({Regex.Escape(filter).Replace(@"\*", "[" + LocalNameAllowedCharacters + "]*")})$";
            return Regex.Match(name, pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled).Success;
        }
    }
}
