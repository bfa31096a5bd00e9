/*
 * Partial form whose constructor subscribes its load, key-down and activation handlers, takes the
 * database and editor of the document active at creation, then builds its controls. The fields
 * hold its working state. Dispose frees the designer container before the base form.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using HostMgd.ApplicationServices;
using Teigha.DatabaseServices;
using HostMgd.EditorInput;

namespace lanrovo
{
	internal partial class StyleMLineNewUI : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		#region Windows Form Designer generated code

		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure the base form is disposed even if disposing the
			// container throws.
			try
			{
				// The container is released only on explicit disposal, not on the finalizer path,
				// and only when it has been assigned.
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion
		// The control fields are declared with their properties in StyleMLineNewUI.Controls.cs.

		public StyleMLineNewUI()
		{
			Load += StyleMLineNewUI_Load;
			KeyDown += StyleMLineNewUI_KeyDown;
			Activated += StyleMLineNewUI_Activated;
			// curDoc is set by its field initializer, which runs before this body, so it is
			// already available here.
			curDb = curDoc.Database;
			ed = curDoc.Editor;
			InitializeComponent();
		}

		private StyleMLine frmParent;

		private StyleMLine clStyleMLine = new StyleMLine();


		private string strMessage;

		private int i;

		private string strTabElements;
		private string valRemovalLine;
		private string valColorLine;
		private string valTypeLine;

		private int flgChangesParameters;


		private bool flgDataGridViewSort;
		private bool flgDataGridViewCellSort;
		private bool flgAllowableValues;
		private string oldRemovalLine;
		private string oldNameColorLine;
		private string oldTypeLine;
		private bool flgtbRemoval_TextChanged = false;
		private string curStyleMLine;
		private Pen pn = new Pen(Color.Black, 1);
		private Rectangle[] rect = new Rectangle[1];
		private string strNameColor;
		private string aciCodeColor;
		private int indexColorFill;
		private int y;
		private int x;

		//===========================================
		// объявляем текущий документ и базу данных
		//===========================================
		private Document curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
		private Database curDb;
		private Editor ed;


		private int countLength;
		/// <summary>
		/// A fixed en-US culture that does not depend on the user's regional settings.
		/// </summary>
		private System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
	}
}
