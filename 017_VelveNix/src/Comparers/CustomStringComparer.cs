/*
 * Orders text in groups: strings starting with a digit come first, then those starting with a
 * listed Cyrillic letter, then all others, and empty strings last. Digit-led strings are compared
 * character by character. Cyrillic and other text falls back to ordinal, case-insensitive
 * comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace VelveNix.Comparers
{
  internal class CustomStringComparer : IComparer, IComparer<string>
  {
    public int Compare(object x, object y)
    {
      return Compare(x as string, y as string);
    }

    public int Compare(string str1, string str2)
    {
      // Hyphens and underscores are removed first, so "a-b" equals "ab", and a null or "-" counts
      // as empty.
      string s1 = str1 is not null ? str1.Replace("-", "").Replace("_", "") : "";
      string s2 = str2 is not null ? str2.Replace("-", "").Replace("_", "") : "";

      if (string.IsNullOrEmpty(s1) && string.IsNullOrEmpty(s2))
      {
        return 0;
      }

      if (string.IsNullOrEmpty(s1))
      {
        return 1;
      }

      if (string.IsNullOrEmpty(s2))
      {
        return -1;
      }

      string s1Start = s1.Substring(0, 1);
      string s2Start = s2.Substring(0, 1);

      if (IsDigit(s1Start))
      {
        if (IsDigit(s2Start))
        {
          // Digits are compared one at a time, not as numbers: "12" against "2" compares '1' with
          // '2' and puts "12" first.
          int compareResult = string.Compare(s1Start, s2Start, StringComparison.OrdinalIgnoreCase);

          if (compareResult == 0)
          {
            // When the first digits match and one string ends there, the shorter one wins, e.g.
            // "1" before "1a". Otherwise the rest is compared from scratch, so for "1a" against
            // "1б" the Cyrillic б comes first.
            if (s1.Length == 1 || s2.Length == 1)
            {
              return s1.Length.CompareTo(s2.Length);
            }

            return Compare(s1.Substring(1, s1.Length - 1), s2.Substring(1, s2.Length - 1));
          }

          return compareResult;
        }

        if (IsCyrillic(s2Start))
        {
          return -1;
        }

        return -1;
      }

      if (IsCyrillic(s1Start))
      {
        if (IsDigit(s2Start))
        {
          return 1;
        }

        if (IsCyrillic(s2Start))
        {
          return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        return -1;
      }

      if (IsDigit(s2Start))
      {
        return 1;
      }

      if (IsCyrillic(s2Start))
      {
        return 1;
      }

      return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsCyrillic(string ch)
    {
      return CyrillicChars.Contains(ch, System.StringComparer.OrdinalIgnoreCase);
    }

    private static bool IsDigit(string ch)
    {
      return DigitalChars.Contains(ch);
    }

    private static readonly List<string> CyrillicChars = new()
      {
        "а", "б", "в", "г", "д", "е", "ё", "ж", "з", "и", "й", "к", "л", "м", "н", "о", "п", "р", "с", "т", "у",
        "ф",
        "х", "ц", "ч", "ш", "щ", "ъ", "ы", "ь", "э", "ю", "я"
      };

    private static readonly List<string> DigitalChars = new()
      {
        "0", "1", "2", "3", "4", "5", "6", "7", "8", "9"
      };
  }
}
