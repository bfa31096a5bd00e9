/*
 * Holds an image, a value string, a description string and a color; the constructor starts them at
 * null, empty, empty and transparent.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SystemVariable
{
	public class ColorItem
	{
		public ColorItem()
		{
			Image = null;
			Value = "";
			Descr = "";
			Color = Color.Transparent;
		}
		public Image Image;
		public string Value;
		public string Descr;
		public Color Color;
	}
}
