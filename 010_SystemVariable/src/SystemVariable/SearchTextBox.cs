/*
 * A composite search control made of a borderless inner text box and an optional 18x18 flat image
 * button, both laid out inside a 1-pixel margin. ForeColor also serves as the mode flag: when it
 * equals the default-text color, the box shows read-only placeholder text, and when it equals the
 * active color, typed text counts. A committed search is stored in Text and announced through
 * SearchChanged. That happens on Enter, on a button click, on a reset to the placeholder, or on
 * every edit when real-time search is on. Mouse-down and wheel input from the children is
 * re-raised in this control's coordinates, so a click on the inner box starts editing. When focus
 * leaves the whole control, the placeholder comes back if nothing meaningful was typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SystemVariable.EventArgs;
using SysVarMonitor;

namespace SystemVariable
{
	public class SearchTextBox : Control
	{
		#region Properties

		// The search changed event
		public event EventHandlers.SearchChanged SearchChanged;

        public SearchTextBox()
		{
			isRealTimeSearch = false;
			styleBorder = BorderStyle.None;
			textDefault = "";
			// Both colors start equal. Callers set them apart through ActiveTextColor and
			// DefaultTextColor, because every mode check below compares ForeColor with them.
			colorActiveText = this.ForeColor;
			colorDefaultText = this.ForeColor;

			// First create the context menu
			cmMenu = new SysVarMonitor.ContextMenu();
			cmMenu.AutoSize = true;
			cmMenu.Items.Add(SystemVariableLocalization.ContextMenu_Cancel);
			cmMenu.Items.Add(SystemVariableLocalization.ContextMenu_Copy);
			cmMenu.Items.Add(SystemVariableLocalization.ContextMenu_Paste);
			cmMenu.Items.Add(SystemVariableLocalization.ContextMenu_SelectAll);
			cmMenu.Items.Add(SystemVariableLocalization.ContextMenu_Clear);
			// CmMenu_ItemClicked matches items by these same localized strings, so any change here
			// must be made there too.
			cmMenu.ItemClicked += (sender, e) => CmMenu_ItemClicked(sender, e);

			// Create textbox
			textBox = new SysVarMonitor.TextBox();
			textBox.BorderStyle = BorderStyle.None;
			textBox.ContextMenuStrip = cmMenu;
			// The text box, the button and the control itself all report LostFocus to one handler.
			// That handler ignores focus moving between the children.
			textBox.LostFocus += new EventHandler(SearchTextBox_LostFocus);
			textBox.Click += new EventHandler(textBox_Click);
			textBox.TextChanged += new EventHandler(SearchTextBox_TextChanged);
			textBox.KeyUp += new KeyEventHandler(textBox_KeyUp);
			// These are forwarded so that the parent's MouseWheel and MouseDown handlers, and this
			// control's OnMouseDown, see input aimed at the inner box.
			textBox.MouseWheel += new MouseEventHandler(SearchTextBox_MouseWheel);
			textBox.MouseDown += new MouseEventHandler(SearchTextBox_MouseDown);
			this.Controls.Add(textBox);

			// Initialize search button
			buttonSearch = new System.Windows.Forms.Button();
			buttonSearch.Visible = false;
			buttonSearch.BackgroundImageLayout = ImageLayout.Center;
			VisualStyleManager.SetupFlatImageButton(buttonSearch, new Size(18, 18));
			buttonSearch.Click += new EventHandler(buttonSearch_Click);
			buttonSearch.LostFocus += new EventHandler(SearchTextBox_LostFocus);
			buttonSearch.MouseWheel += new MouseEventHandler(SearchTextBox_MouseWheel);
			this.Controls.Add(buttonSearch);
			// The button stays hidden behind the box until SearchButtonVisible brings it forward.
			buttonSearch.SendToBack();

			// Control's events
			this.SizeChanged += new EventHandler(SearchTextBox_SizeChanged);
			this.LostFocus += new EventHandler(SearchTextBox_LostFocus);
			
		}

		private void CmMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Cancel returns to placeholder mode and may raise SearchChanged with an empty string.
			// Clear below only empties the box.
			if (e.ClickedItem.Text == SystemVariableLocalization.ContextMenu_Cancel)
			{
				textBox.Text = "";
				resetSearchField();
			}
			else if (e.ClickedItem.Text == SystemVariableLocalization.ContextMenu_Copy)
			{
				string selectedText = textBox.SelectedText;
				if (!String.IsNullOrEmpty(selectedText))
					Clipboard.SetText(selectedText);
				else if(!String.IsNullOrEmpty(textBox.Text))
					Clipboard.SetText(textBox.Text);
			}
			else if (e.ClickedItem.Text == SystemVariableLocalization.ContextMenu_Paste)
			{
				string clipText = Clipboard.GetText();;
				if (!String.IsNullOrEmpty(clipText))
				{
					// Paste replaces the selection by hand. Example: with "abcdef", SelectionStart
					// 2, SelectionLength 2 and clip "XY", the result is "ab" + "XY" + "ef" =
					// "abXYef", with the caret at 4. The new text then goes through the
					// TextChanged handling.
					int selStart = textBox.SelectionStart;
					int selEnd = selStart + textBox.SelectionLength;
					string s = textBox.Text.Substring(0, selStart);
					s += clipText;
					s += textBox.Text.Substring(selEnd, textBox.Text.Length - selEnd);
					textBox.Text = s;
					textBox.SelectionStart = selStart + clipText.Length;
				}
			}
			else if (e.ClickedItem.Text == SystemVariableLocalization.ContextMenu_SelectAll)
			{
				textBox.SelectAll();
			}
			else if (e.ClickedItem.Text == SystemVariableLocalization.ContextMenu_Clear)
			{
				textBox.Text = "";
			}
		}

		private void textBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Escape)
			{
				resetSearchField();
			}
			else if (e.KeyData == Keys.Enter)
			{
				// In placeholder mode Enter is ignored. On an empty box it acts like Escape.
				if (ForeColor == colorActiveText) // Only if not default
				{
					if (textBox.Text == "")
					{
						resetSearchField();
					}
					else
					{
						this.Text = textBox.Text;
						if (this.SearchChanged != null)
						{
							SearchChanged evt = new SearchChanged(this.Text);
							// The inner text box is passed as sender, not this control.
							SearchChanged(sender, evt);
						}
					}
				}
			}
		}

		private void SearchTextBox_SizeChanged(object sender, System.EventArgs e)
		{
			updateSize();
		}

		private void SearchTextBox_LostFocus(object sender, System.EventArgs e)
		{
			// ContainsFocus is still true when focus has moved to the button or the box, so the
			// field is only checked once focus leaves the control entirely.
			if (!this.ContainsFocus)
				UpdateSearchField();
		}

		private void SearchTextBox_MouseWheel(object sender, MouseEventArgs e)
		{
			// e.Location is relative to the child, so it is mapped through screen coordinates.
			// Example: the box sits at (1,1), so a point at (10,5) in the box becomes (11,6) here.
			Point p = ((Control)sender).PointToScreen(e.Location);
			p = this.PointToClient(p);
			MouseEventArgs ea = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
			this.OnMouseWheel(ea);
		}

		private void SearchTextBox_MouseDown(object sender, MouseEventArgs e)
		{
			Point p = ((Control)sender).PointToScreen(e.Location);
			p = this.PointToClient(p);
			MouseEventArgs ea = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
			this.OnMouseDown(ea);
		}

		/// <summary>
		/// Upper-casing writes back to textBox.Text, which runs this handler again. The first pass
		/// saves the caret, because assigning Text moves it. The second pass finds the strings
		/// equal, restores the caret and only then raises the real-time search, so each edit raises
		/// at most one event.
		/// </summary>
		private void SearchTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (ForeColor == colorActiveText) // Only if not default
			{
				string s = textBox.Text;
				if (isUpperCase)
				{
					s = s.ToUpper();
				}
				
				if (s != textBox.Text) // Upper case
				{
					posEditor = textBox.SelectionStart;
					wasUpped = true;
					textBox.Text = s;
				}
				else
				{
					if (wasUpped)
					{
						wasUpped = false;
						textBox.SelectionStart = posEditor;
						textBox.Update();
					}
					
					if (isRealTimeSearch)
					{
						this.Text = textBox.Text;
						if (this.SearchChanged != null)
						{
							SearchChanged evt = new SearchChanged(this.Text);
							SearchChanged(sender, evt);
						}
					}
				}
			}
		}

		private void textBox_Click(object sender, System.EventArgs e)
		{
			this.OnClick(e);
		}

		private void buttonSearch_Click(object sender, System.EventArgs e)
		{
			// The event is raised even in placeholder mode, and then it carries the previous Text,
			// which a reset leaves empty.
			if (ForeColor == colorActiveText) // Only if not default
			{
				this.Text = textBox.Text;
			}
			if (this.SearchChanged != null)
			{
				SearchChanged evt = new SearchChanged(Text);
				SearchChanged(sender, evt);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Set focus to textbox
			textBox.Focus();

			// Enable selection if text is default
			if (this.ForeColor == colorDefaultText)
			{
				// The box is cleared while ForeColor is still the default color, so the resulting
				// TextChanged is ignored and raises no search.
				textBox.Text = "";
				this.Text = "";
				this.ForeColor = colorActiveText;
				textBox.ReadOnly = false;
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Changing visibility also changes z-order and the width of the text box.
		/// </summary>
		public bool SearchButtonVisible
		{
			get 
			{ 
				return this.buttonSearch.Visible;
			}
			set 
			{
				buttonSearch.Visible = value;
				if (value)
					this.buttonSearch.BringToFront();
				else
					this.buttonSearch.SendToBack();
				updateSize();
			}
		}

		public bool IsRealTimeSearch
		{
			get
			{
				return isRealTimeSearch;
			}
			set
			{
				isRealTimeSearch = value;
			}
		}

		public bool IsUpperCase
		{
			get
			{
				return isUpperCase;
			}
			set
			{
				isUpperCase = value;
			}
		}
		#endregion

		#region Functions
		public void UpdateSearchField()
		{
			// The placeholder is restored when the box is empty, already in placeholder mode, or
			// holding exactly the placeholder text. Otherwise the box is made editable in the
			// active color. The button image is refreshed in both cases.
			if (textBox.Text == "" || ForeColor == colorDefaultText || textBox.Text == textDefault)
			{
				resetSearchField();
			}
			else
			{
				textBox.ReadOnly = false;
				ForeColor = colorActiveText;
			}
			buttonSearch.BackgroundImage = imageSearch;
		}
		#endregion

		#region OverridenProperties
		public System.Windows.Forms.BorderStyle BorderStyle 
		{
			get { return styleBorder; }
			set { styleBorder = value; this.Refresh(); }
		}

		public Color ActiveTextColor
		{
			get { return colorActiveText; }
			set 
			{ 
				// The field is only updated on an actual change, so setting the same value has no
				// effect on the current text.
				if (colorActiveText != value)
				{
					colorActiveText = value;
					UpdateSearchField();
				}
			}
		}

		public Color DefaultTextColor
		{
			get { return colorDefaultText; }
			set 
			{ 
				if (colorDefaultText != value)
				{
					colorDefaultText = value;
					UpdateSearchField();
				}
			}
		}

		public System.String DefaultText
		{
			get { return textDefault; }
			set
			{
				if (textDefault != value)
				{
					textDefault = value;
					UpdateSearchField();
				}
			}
		}

		public Image SearchImage
		{
			get { return imageSearch; }
			set 
			{
				imageSearch = value;
				UpdateSearchField();				
			}
		}

		/// <summary>
		/// Only the getter is overridden. Internal assignments use the base setter, and Text holds
		/// the last committed search.
		/// </summary>
		public override string Text 
		{ 
			get { return base.Text; }
		}

		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set 
			{ 
				base.ForeColor = value; 
				textBox.ForeColor = value;
				// The menu text color always comes from VisualStyleManager, not from the value
				// being set.
				cmMenu.ForeColor = VisualStyleManager.MainEnabledTextColor;
			}
		}

		public override Color BackColor
		{
			get { return base.BackColor; }
			set 
			{ 
				base.BackColor = value; 
				textBox.BackColor = value;
				cmMenu.BackColor = value;
			}
		}

		public bool IsInEdit
		{ 
			get 
			{ 
				return textBox.ContainsFocus; 
			}
		}

		public bool IsActive
		{ 
			get 
			{
				// This is true when typed-text mode is on or the box shows something other than
				// the placeholder.
				return (ForeColor != colorDefaultText || textBox.Text != textDefault); 
			}
		}

		#endregion

		#region Overrides
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (BorderStyle == BorderStyle.Fixed3D)
				VisualStyleManager.Paint3DBorders(this, e, true);
			else if (BorderStyle == BorderStyle.FixedSingle)
				VisualStyleManager.PaintSingleBorders(this, e, VisualStyleManager.Control3DDarkSideColor);
		}
		#endregion

		#region PrivateFunctions
		private void resetSearchField()
		{
			// ForeColor is set before the text, so the TextChanged raised by showing the
			// placeholder is ignored. When the field is already in placeholder state, only Text is
			// cleared and no event is raised, so pressing Escape again does not raise it twice.
			if (textBox.Text != "" || ForeColor != colorDefaultText || textBox.Text != textDefault)
			{
				ForeColor = colorDefaultText;
				textBox.Text = textDefault;
				textBox.ReadOnly = true;
				this.Text = "";
				if (this.SearchChanged != null)
				{
					SearchChanged evt = new SearchChanged(this.Text);
					SearchChanged(this, evt);
				}
			}
			else
			{
				this.Text = "";
			}
		}

		private void updateSize()
		{
			VisualStyleManager.SetupFlatImageButton(buttonSearch, new Size(18, 18));
			
			// Example with a 200x22 client area and an 18x18 button: the button sits at Top 2,
			// Left 181. The box is 198 wide and 20 high at (1,1), and 178 wide when the button is
			// visible.
			buttonSearch.Top = (this.ClientSize.Height - buttonSearch.Height) / 2;
			buttonSearch.Left = this.ClientSize.Width - buttonSearch.Width - 1;

			textBox.Top = 1;
			textBox.Left = 1;
			textBox.Height = this.ClientSize.Height - 2;
			textBox.Width = this.ClientSize.Width - 2;
			if (buttonSearch.Visible)
				textBox.Width -= buttonSearch.Width + 2;
		}

		#endregion

		#region Sub objects
		private bool isRealTimeSearch = false;
		private bool isUpperCase = false;
		private System.Windows.Forms.BorderStyle styleBorder = BorderStyle.None;
		private System.String textDefault = "";
		private Color colorActiveText;
		private Color colorDefaultText;
		private Image imageSearch;
		private SysVarMonitor.ContextMenu cmMenu;
        private SysVarMonitor.TextBox textBox;
		private System.Windows.Forms.Button buttonSearch;
		/// <summary>
		/// wasUpped and posEditor carry the caret position from the upper-casing pass of
		/// TextChanged to the pass it triggers.
		/// </summary>
		private bool wasUpped = false;
		private int posEditor = -1;
		#endregion
	}
}
