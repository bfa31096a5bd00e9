/*
 * Uppercases the first character and lowercases the rest, e.g. "hELLO" becomes "Hello"; null or
 * empty input returns an empty string.
 */
namespace VelveNix.Extensions
{
  internal static class StringExtensions
  {
    internal static string FirstCharToUpper(this string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return string.Empty;
      }

      string toUpper = input.ToUpper();

      return input.Length > 1 ? toUpper[0] + toUpper.Substring(1).ToLower() : toUpper;
    }
  }
}
