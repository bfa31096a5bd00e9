/*
 * Declares the RichEdit control's nested enums and caret and GDI P/Invoke wrappers, a serializable
 * holder for a content string, and a static RTF converter. Convert loads RTF into a throwaway
 * RichEdit, trims trailing empty paragraph elements, sets the document font to the control's font
 * family at 10 points, and returns the regenerated RTF. RemoveEmbds parses the RTF into a node
 * tree and puts the visible content of each embedded block in place of the block. Both methods
 * first pass the text through McEmbedHelper.ConvertAllCxRefs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Pelvira.Text;
using Pelvira.Text.RTF;
using System.Reflection.Emit;
#pragma warning disable CS3001, CS3003
namespace Pelvira.WinForms.Controls
{
	public partial class RichEdit : UserControl
	{
		#region NumerationMode enum
		public enum NumerationMode
		{
			None,
			Bullet,
			Text,
			Decimal,
			Cardinal,
			UppercaseAlphabet,
			UppercaseRoman,
			LowercaseAlphabet,
			LowercaseRoman,
			OrdinalNumbering,
			OrdinalTextNumbering,
			HyphenBullet
		}
		#endregion
		#region StyleOverriding enum
		public enum StyleOverriding
		{
			None,
			StyleOverride,
			Unknown
			, Inherit = StyleOverride // the embedding takes its own style (the context menu reads StyleOverride)
		}
		#endregion
		#region VerticalAlignment enum
		public enum VerticalAlignment
		{
			None,
			Top,
			Center,
			Bottom
		}
		#endregion
		#region WordWrapMode enum
		public enum WordWrapMode
		{
			None,
			ByDocument,
			ByDefault,
			ByWindow
		}
		#endregion
		#region ZoomState enum
		public enum ZoomState
		{
			None,
			Zoomed,
			Unknown
		}
		#endregion
		#region WIN32, Win32
		/// <summary>
		/// Thin User32/GDI declarations for creating, showing and positioning a caret and for
		/// bitmap and text-colour calls; SetLastError lets Marshal.GetLastWin32Error report a
		/// failed call's error code.
		/// </summary>
		private static class Win32
		{
			[DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int CreateCaret(IntPtr hwnd, IntPtr hBitmap, int width, int height);

			[DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int DestroyCaret();

			[DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int HideCaret(IntPtr hwnd);

			[DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int ShowCaret(IntPtr hwnd);

			[DllImport("User32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int SetCaretPos(int x, int y);

			[DllImport("Gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern IntPtr CreateBitmap(int width, int height, uint nPlanes, uint nBitsPerPixel, byte[] bits);

			[DllImport("Gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hGdiObject);

			[DllImport("Gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern IntPtr DeleteObject(IntPtr handle);

			[DllImport("Gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int SetBkMode(IntPtr hdc, int mode);

			[DllImport("Gdi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
			public static extern int SetTextColor(IntPtr hdc, int color);
		}
		#endregion
	}


	/// <summary>
	/// Immutable wrapper around one content string, fixed at construction; Serializable lets the
	/// runtime serialize instances.
	/// </summary>
	[Serializable]
	public class RichEditTextFormat
	{
		public const string FORMAT_NAME = "RichEditFormat";
		private string _content;

		public string Content
		{
			get
			{
				return _content;
			}
		}

		public RichEditTextFormat(string content)
		{
			_content = content;
		}
	}



	static class RichEditContentConverter
	{
		public static string Convert(string sRichText)
		{
			sRichText = McEmbedHelper.ConvertAllCxRefs(sRichText);
			RichEdit reReceiver = new RichEdit();
			Font fBackFont = new Font(reReceiver.DocumentFont.FontFamily, 10);
			// Rewrites a Unicode escape for code point 9 (tab, with a '?' fallback) as the RTF
			// \tab control word before the control parses the text.
			sRichText = sRichText.Replace(@"\u9?", @"\tab ");
			reReceiver.Rtf = sRichText;
			List<RichEdit.Element> lstDocumentElements = reReceiver.Document.Elements;
			// Trimming runs only with more than two elements; for example [text, delimiter, " "]
			// drops its last two and leaves [text].
			if (reReceiver.Document.Elements.Count > 2)
			{
				RichEdit.Element elementLast = reReceiver.Document.Elements[reReceiver.Document.Elements.Count - 1];
				if (reReceiver.Document.Elements[reReceiver.Document.Elements.Count - 2] is RichEdit.ParagraphDelimiter
					&& elementLast is RichEdit.PrintText
					&& (elementLast as RichEdit.PrintText).Text.IsNullOrWhiteSpace())
				{
					lstDocumentElements.RemoveRange(lstDocumentElements.Count - 2, 2);
				}
				// The Count check matters because the removal above can leave a single element; a
				// trailing paragraph delimiter is then dropped as well.
				if (reReceiver.Document.Elements.Count > 0 && reReceiver.Document.Elements[reReceiver.Document.Elements.Count - 1] is RichEdit.ParagraphDelimiter)
				{
					lstDocumentElements.RemoveRange(lstDocumentElements.Count - 1, 1);
				}
			}
			// The font is applied after trimming, so the regenerated RTF uses the default family
			// at 10 points.
			reReceiver.DocumentFont = fBackFont;
			return reReceiver.Rtf;
		}

		public static string RemoveEmbds(string sRichText)
		{
			sRichText = McEmbedHelper.ConvertAllCxRefs(sRichText);
			// A null result means the text could not be parsed, so it is returned as it came out
			// of the cx-ref conversion.
			Node nRootNode = Node.Parse(sRichText, true);
			if (nRootNode == null)
				return sRichText;
			for (int j = 0; j < nRootNode.Fragments.Count; j++)
			{
				if (nRootNode.Fragments[j] is Node
					&& RichEdit.McEmbededBlock.IsMcEmbededBlock(nRootNode.Fragments[j] as Node))
				{
					Node nVisibleNode = McEmbedHelper.GetVisibleEmbedNode(nRootNode.Fragments[j] as Node);
					if(nVisibleNode != null && nVisibleNode.Fragments.Count >= 1)
					{
						// Skips the visible node's first fragment; [head, a, b] yields [a, b], and
						// a one-fragment node yields an empty list, so the embed is only removed.
						List<Fragment> lstFragmentsToInsert = new List<Fragment>(nVisibleNode.Fragments).GetRange(1, nVisibleNode.Fragments.Count - 1);
						nRootNode.RemoveFragment(j);
						// Inserting in reverse at the same index j keeps the fragments in their
						// original order.
						for (int i = lstFragmentsToInsert.Count - 1; i > -1; i--)
						{
							nRootNode.InsertFragment(j, lstFragmentsToInsert[i]);
						}
						// Moves j onto the last inserted fragment so the loop's j++ continues
						// after it; with nothing inserted, j drops by one and the loop revisits
						// index j, which now holds the next original fragment.
						j += lstFragmentsToInsert.Count - 1;
					}
				}
			}
			return nRootNode.ToString();
		}
	}
}
