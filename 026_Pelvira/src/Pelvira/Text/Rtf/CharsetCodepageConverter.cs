/*
 * Converts between RTF charset IDs and Windows code page IDs using two lookup tables that the
 * static constructor fills once. A code page that is not in the table yields charset 0, and a
 * charset that is not in the table yields code page 1252.
 */
using System.Collections.Generic;

namespace Pelvira.Text.RTF
{
	/// <summary>
	/// Provides functions to convert Charset ID to codepage ID and vice-versa.
	/// </summary>
	public static class CharsetCodepageConverter
	{
		/// <summary>
		/// Each pair is written in both directions, so the two tables stay in step; if a key is
		/// repeated, the later pair overwrites the earlier one.
		/// </summary>
		private static void add(int charset, int codepage)
		{
			cp2cs[codepage] = charset;
			cs2cp[charset] = codepage;
		}

		static Dictionary<int, int> cp2cs;
		static Dictionary<int, int> cs2cp;

		static CharsetCodepageConverter()
		{
			cp2cs = new Dictionary<int, int>();
			cs2cp = new Dictionary<int, int>();
			add(0, 1252);
			add(1, 0);
			add(2, 42);
			add(77, 10000);
			add(78, 10001);
			add(79, 10003);
			add(80, 10008);
			add(81, 10002);
			add(83, 10005);
			add(84, 10004);
			add(85, 10006);
			add(86, 10081);
			add(87, 10021);
			add(88, 10029);
			add(89, 10007);
			add(128, 932);
			add(129, 949);
			add(130, 1361);
			add(134, 936);
			add(136, 950);
			add(161, 1253);
			add(162, 1254);
			add(163, 1258);
			add(177, 1255);
			add(178, 1256);
			add(186, 1257);
			add(204, 1251);
			add(222, 874);
			add(238, 1250);
			add(254, 437);
			add(255, 850);
		}

		#region Public static methods

public static int CodepageToCharset(int codepage) {
  // A failed TryGetValue leaves val at 0, so an unlisted code page such as 65001 returns charset
  // 0.
  int val = 0;
  if (cp2cs.TryGetValue(codepage, out val))
    return cp2cs[codepage];
  else
    return val;
}

public static int CharsetToCodepage(int charset) {
  // An unlisted charset such as 3 falls back to code page 1252.
  int val = 1252;
  if (cs2cp.ContainsKey(charset))
    return cs2cp[charset];
  else
    return val;
}

		#endregion
	}
}
