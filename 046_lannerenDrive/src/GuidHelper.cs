/*
 * Pulls the first GUID-shaped substring out of a piece of text and returns it in upper case,
 * wrapped in braces.
 */
using System.Text.RegularExpressions;

namespace lanneren.Drive
{
  public static class GuidHelper
  {
    const string _GUID_PATTERN = @"([a-z0-9]{8}[-][a-z0-9]{4}[-][a-z0-9]{4}[-][a-z0-9]{4}[-][a-z0-9]{12})";

    public static string Parse(string str)
    {
      if (string.IsNullOrEmpty(str))
        return str;

      // Lower-casing lets the lower-case pattern match either case, e.g.
      // 'doc_3F2504E0-4F89-11D3-9A0C-0305E82C3301' gives '{3F2504E0-4F89-11D3-9A0C-0305E82C3301}'.
      // No match gives null, while null or empty input comes back unchanged.
      var m = Regex.Match(str.ToLower(), _GUID_PATTERN);

      return m.Success
        ? "{" + m.Value.ToUpper() + "}"
        : null;
    }
  }

}
