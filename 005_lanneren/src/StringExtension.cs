/*
 * Adds a string extension that percent-encodes text for URI components.
 */
namespace lanneren
{
  using System;

  public static class StringExtension
  {
    public static String Escape(this String str)
    {
      // Null returns as null instead of reaching EscapeDataString, which throws on null.
      if (String.IsNullOrEmpty(str))
      {
        return str;
      }
      return Uri.EscapeDataString(str);
    }
  }
}
