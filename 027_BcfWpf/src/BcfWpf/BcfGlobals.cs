/*
 * Shared constants for snapshot and viewpoint file names, BCF version strings and label
 * separators, plus a helper that rewrites a comma-separated label list into a uniform form.
 */
using System;
using System.Text.RegularExpressions;

namespace BcfWpf
{
	public static class BcfGlobals
	{
		// Snapshot default properties
		public const string DEFAULT_SNAPSHOT_NAME = "snapshot";
		public const string SNAPSHOT_PNG_EXTENSION_WITH_DOT = ".png";

		// Viewpoint default properties
		public const string DEFAULT_VIEWPOINT_NAME = "viewpoint";
		public const string VIEWPOINT_EXTENSION_WITH_DOT = ".bcfv";

		public const string BCF_VERSION_1_0 = "1.0";
		public const string BCF_VERSION_2_0 = "2.0";
		public const string BCF_VERSION_2_1 = "2.1";

		public const string EMPTY_COMPONENT_IFC_GUID = "0000000000000000000000";

		public const string COMMA = ",";
		public const string COMMA_SPACE = ", ";

		public static string TrueValue = true.ToString();
		public static string FalseValue = false.ToString();

		// Strip all unnecessary spaces (there can be no more than one space allowed)
		public static string NormalizeLabelString(string labelString)
		{
			string correctedLabels = string.Empty;
			// Every whitespace run becomes one space, so "  a ,b,,  c   d " becomes " a ,b,, c d
			// "; splitting on ", " or "," and dropping empty pieces then gives " a ", "b", "c d ".
			string removedWhitespace = Regex.Replace(labelString, @"\s+", " ");
			string[] labelValues = removedWhitespace.Split(new[] { BcfGlobals.COMMA_SPACE, BcfGlobals.COMMA }, StringSplitOptions.RemoveEmptyEntries);

			//Trim whitespaces and add comma + space between label names
			for (int i = 0, len = labelValues.Length; i < len; i++)
			{
				var labelValue = labelValues[i].Trim();
				// A separator follows every label except the last, so the traced input ends as "a,
				// b, c d"; empty input returns an empty string.
				if (len > 1 && i != len - 1)
				{
					correctedLabels += labelValue + BcfGlobals.COMMA_SPACE;
				}
				else
				{
					correctedLabels += labelValue;
				}
			}

			return correctedLabels;
		}
	}
}
