/*
 * Defines sentinel values for colour, line weight and line type; colours are built once during
 * static initialisation by passing 32-bit codes through Module1.gcn, while weights and types are
 * plain integers.
 */
using System.Drawing;

namespace Pelvira.Constants
{
	/// <summary>
	/// Специальные значения цвета.
	/// </summary>
	public static class Colors
	{
		internal static Color convert(uint clr)
		{
			// Every Colors field is created through this call, so each colour sentinel depends on
			// Module1.gcn being callable during static initialisation.
			return Module1.gcn(clr);
		}

		public static Color ByLineType = convert(0xFF000000u);
		public static Color ByLayer = convert(0xFE000000u);
		public static Color ByBlock = convert(0xFD000000u);
		public static Color ByObject = convert(0xFC000000u);
		public static Color ByDefault = convert(0xFA000000u);
	}

	/// <summary>
	/// Специальные значения толщины линии.
	/// </summary>
	public static class LineWeights
	{
		public static int ByLineType = -3;
		public static int ByLayer = -1;
		public static int ByBlock = -2;
		public static int ByObject = -4;
		public static int Default = -5;
	}

	/// <summary>
	/// Специальные значения типа линии.
	/// </summary>
	public static class LineTypes
	{
		public static int ByLayer = -1;
		public static int ByBlock = -2;
		/// <summary>
		/// This is the only sentinel in the file that is zero rather than negative.
		/// </summary>
		public static int ByObject = 0;
	}
}
