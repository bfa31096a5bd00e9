/*
 * A panel editor for an angle value that shows a description label above two text boxes, one in
 * degrees and one in radians. Typing in either box converts the number into the other box and
 * refreshes the label from the radians text, so the radians text is the value that gets stored.
 * Enter, a click on the label, or focus leaving every child raises EditingApproved with the
 * variable name and the value looked up from the label. Escape raises EditingCanceled. The
 * constructor must run init before loadData, because loadData writes into the child controls that
 * init creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SysVarMonitor;
using SystemVariable.EventHandlers;

namespace SystemVariable
{
	public class EditorAngle : Panel
	{

		#region Fields

		private Data _sysvar;

		private Label _lblValue;
		private Label _lblDegrees;
		private Label _lblRadians;
		private SysVarMonitor.TextBox _tbDegrees;
		private SysVarMonitor.TextBox _tbRadians;

		private ToolTip tltpTip;

		private readonly int valMargin = 2;

		/// <summary>
		/// Set while one box writes into the other, so the second box's TextChanged does not
		/// convert back and loop.
		/// </summary>
		private bool _isTextChanging;
		/// <summary>
		/// Set while this handler changes Height itself, because that raises SizeChanged again.
		/// </summary>
		private bool _isSelfSizeChange; 
		/// <summary>
		/// Bounds at the end of the last layout, used to tell which dimension the caller actually
		/// changed.
		/// </summary>
		private Rectangle _bounds;

		#endregion


		#region Ctors

		public EditorAngle(Data sysvar)
		{
			init();
			loadData(sysvar);
		} 

		#endregion


		#region Events

		public event EditingApproved EditingApproved;
		public event EditingCanceled EditingCanceled;

		#endregion


		#region Properties

		public override string Text
		{
			get { return _lblValue.Text; }
			set
			{
				base.Text = value;
				_lblValue.Text = value;
			}
		} 
		#endregion

		#region Event handlers

		/// <summary>
		/// Stacks three rows of the label's height with valMargin gaps and then fixes the panel
		/// height. For a label height h the result is 3h+10, so h=20 gives 70. The parent is
		/// resized to match, so the editor must already be inside a container.
		/// </summary>
		private void EditorAngle_SizeChanged(object sender, System.EventArgs e)
		{
			// Проверка на внутреннее изменение размера, чтобы исключить повторный вход в событие 
			if (!_isSelfSizeChange)
			{
				_lblValue.Top = valMargin;
				_lblValue.Left = valMargin;
				if (Bounds.Height != _bounds.Height)
					_lblValue.Height = ClientSize.Height - valMargin;
				if (Bounds.Width != _bounds.Width)
					_lblValue.Width = ClientSize.Width - valMargin * 2;
				// Изменение размера
				_isSelfSizeChange = true;
				int top = valMargin + _lblValue.Height + valMargin;
				_lblDegrees.Top = top;
				_lblDegrees.Left = _lblValue.Left;
				_lblDegrees.Height = _lblValue.Height;
				_lblDegrees.Width = 60;
				_tbDegrees.Top = _lblDegrees.Top;
				_tbDegrees.Left = _lblDegrees.Left + _lblDegrees.Width;
				_tbDegrees.Height = _lblValue.Height;
				// The width fills to the label's right edge: with a client width of 200 the label
				// is 196 wide, the box starts at 62 and is 134 wide.
				_tbDegrees.Width = _lblValue.Width - _tbDegrees.Left;
				top += _lblDegrees.Height + valMargin;
				_lblRadians.Top = top;
				_lblRadians.Left = _lblValue.Left;
				_lblRadians.Height = _lblValue.Height;
				_lblRadians.Width = 60;
				_tbRadians.Top = _lblRadians.Top;
				_tbRadians.Left = _lblRadians.Left + _lblRadians.Width;
				_tbRadians.Height = _lblValue.Height;
				_tbRadians.Width = _lblValue.Width - _tbRadians.Left;
				top += _lblRadians.Height + valMargin;
				Height = top + valMargin;
				Parent.Height = Height;
				_isSelfSizeChange = false;
				_bounds = Bounds;
			}
		}


		private void EditorAngle_BackColorChanged(object sender, System.EventArgs e)
		{
			foreach (Control ctrl in Controls)
				ctrl.BackColor = this.BackColor;
		}

		private void EditorAngle_ForeColorChanged(object sender, System.EventArgs e)
		{
			// The label uses the highlight colour only for a writable variable whose value differs
			// from its default.
			if (_sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
				_lblValue.ForeColor = this.ForeColor;
			else
				_lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;			

			_lblDegrees.ForeColor  = this.ForeColor;
			_lblRadians.ForeColor  = this.ForeColor;
			_tbDegrees.ForeColor  = this.ForeColor;
			_tbRadians.ForeColor  = this.ForeColor;
		}

		/// <summary>
		/// Shared by the panel and all children, so approval fires only when no part of a visible
		/// editor still holds focus.
		/// </summary>
		private void EditorAngle_LostFocus(object sender, System.EventArgs e)
		{
			// Определим, есть ли фокусы
			bool focused = false;
			if (Visible)
			{
				if (this.Focused)
					focused = true;
				foreach (Control ctrl in Controls)
					if (ctrl.Focused)
						focused = true;
				if (!focused)
					OnEditingApproved();
			}
		}

		private void EditorAngles_KeyUp(object sender, KeyEventArgs e)
		{
			// OnEditingCanceled or OnEditingApproved
			if (e.KeyData == Keys.Escape)
				OnEditingCanceled();
			else if (e.KeyData == Keys.Enter)
				OnEditingApproved();
		}

		private void _lblValue_Click(object sender, System.EventArgs e)
		{
			OnEditingApproved();
		}

		private void _tbDegrees_TextChanged(object sender, System.EventArgs e)
		{
			if (!_isTextChanging)
			{
				_isTextChanging = true;
				// Rounding in the two conversions means the degrees text the user typed is not
				// rewritten, because only the radians box receives new text.
				_tbRadians.Text = getRadiansStringByDegrees(_tbDegrees.Text);
				this.Text = Utility.GetDescriptionByValue(_sysvar, _tbRadians.Text);
				_lblValue.Text = this.Text;
				_isTextChanging = false;
			}
		}

		private void _tbRadians_TextChanged(object sender, System.EventArgs e)
		{
			if (!_isTextChanging)
			{
				_isTextChanging = true;
				_tbDegrees.Text = getDegreesStringByRadians(_tbRadians.Text);
				this.Text = Utility.GetDescriptionByValue(_sysvar, _tbRadians.Text);
				_lblValue.Text = this.Text;
				_isTextChanging = false;
			}
		}

		/// <summary>
		/// Recolours the label on every change and, for a value equal to the default, shows a
		/// localized tooltip under the panel for 3000 ms.
		/// </summary>
		private void _lblValue_TextChanged(object sender, System.EventArgs e)
		{
			if (_sysvar.IsReadOnly)
			{
				_lblValue.ForeColor = this.ForeColor;
				tltpTip.RemoveAll();
			}
			else if (Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
			{
				_lblValue.ForeColor = this.ForeColor;
				Rectangle cbox = this.ClientRectangle;
				tltpTip.Show(SystemVariableLocalization.Default_value, this, cbox.X, cbox.Y + cbox.Height, 3000);
			}
			else
			{
				_lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;
				tltpTip.RemoveAll();
			}
		}
		#endregion

		#region Methods

		private void init()
		{
			// Kept hidden while the children and handlers are built, then shown at the end.
			Visible = false;
			this.Focus();
			_isSelfSizeChange = false;

			_lblValue = new Label();
			_lblValue.AutoEllipsis = true;
			_lblValue.AutoSize = false;
			_lblValue.TextAlign = ContentAlignment.MiddleLeft;
			_lblValue.BorderStyle = BorderStyle.None;
			_lblValue.FlatStyle = FlatStyle.Flat;
			_lblValue.LostFocus += new EventHandler(EditorAngle_LostFocus);
			_lblValue.Click += new EventHandler(_lblValue_Click);
			_lblValue.TextChanged += new EventHandler(_lblValue_TextChanged);
			Controls.Add(_lblValue);

			_lblDegrees = new Label();
			_lblDegrees.AutoEllipsis = true;
			_lblDegrees.AutoSize = false;
			_lblDegrees.TextAlign = ContentAlignment.MiddleLeft;
			_lblDegrees.BorderStyle = BorderStyle.None;
			_lblDegrees.FlatStyle = FlatStyle.Flat;
			_lblDegrees.LostFocus += new EventHandler(EditorAngle_LostFocus);
			Controls.Add(_lblDegrees);

			_lblRadians = new Label();
			_lblRadians.AutoEllipsis = true;
			_lblRadians.AutoSize = false;
			_lblRadians.TextAlign = ContentAlignment.MiddleLeft;
			_lblRadians.BorderStyle = BorderStyle.None;
			_lblRadians.FlatStyle = FlatStyle.Flat;
			_lblRadians.LostFocus += new EventHandler(EditorAngle_LostFocus);
			Controls.Add(_lblRadians);

			_tbDegrees = new SysVarMonitor.TextBox();
			_tbDegrees.AutoSize = false;
			_tbDegrees.MaxLength = 20;
			_tbDegrees.BorderStyle = BorderStyle.Fixed3D;
			_tbDegrees.TextChanged += new EventHandler(_tbDegrees_TextChanged);
			_tbDegrees.KeyUp += new KeyEventHandler(EditorAngles_KeyUp);
			_tbDegrees.LostFocus += new EventHandler(EditorAngle_LostFocus);
			Controls.Add(_tbDegrees);

			_tbRadians = new SysVarMonitor.TextBox();
			_tbRadians.AutoSize = false;
			_tbRadians.MaxLength = 20;
			_tbRadians.BorderStyle = BorderStyle.Fixed3D;
			_tbRadians.TextChanged += new EventHandler(_tbRadians_TextChanged);
			_tbRadians.KeyUp += new KeyEventHandler(EditorAngles_KeyUp);
			_tbRadians.LostFocus += new EventHandler(EditorAngle_LostFocus);
			Controls.Add(_tbRadians);

			tltpTip = new ToolTip();

			this.SizeChanged += new EventHandler(EditorAngle_SizeChanged);
			this.ForeColorChanged += new EventHandler(EditorAngle_ForeColorChanged);
			this.BackColorChanged += new EventHandler(EditorAngle_BackColorChanged);
			this.LostFocus += new EventHandler(EditorAngle_LostFocus);
			this.KeyUp += new KeyEventHandler(EditorAngles_KeyUp);

			Visible = true;
		}

		private void loadData(Data sysvar)
		{
			this._sysvar = sysvar;
			if (_sysvar != null)
			{
				this.Text = Utility.GetDescriptionByValue(_sysvar, _sysvar.ValueString);
				_lblValue.Text = this.Text;
				_lblDegrees.Text = SystemVariableLocalization.EditorAngle_Degrees;
				_lblRadians.Text = SystemVariableLocalization.EditorAngle_Radians;
				// The guard keeps the seeding writes from running the conversion handlers, so the
				// boxes show the stored radians string exactly as it is.
				_isTextChanging = true;
				_tbRadians.Text = _sysvar.ValueString;
				_tbDegrees.Text = getDegreesStringByRadians(_tbRadians.Text);
				_isTextChanging = false;
				_tbDegrees.BringToFront();
				_tbDegrees.Focus();
			}
		}

		/// <summary>
		/// Empty input gives "0" and unparsable input gives the localized error text. Magnitudes
		/// over 2π are reduced with %, which keeps the sign. For example, "7" becomes 7 % 2π ≈
		/// 0.71681, which is about 41.07 degrees after rounding to 10 places.
		/// </summary>
		private string getDegreesStringByRadians(string radians)
		{
			if (String.IsNullOrEmpty(radians) || radians == "")
				return "0";

			double dVal;
			if (Utility.DoubleTryParse(radians, out dVal))
			{
				if (Math.Abs(dVal) > Math.Round(Math.PI * 2.0, 10))
					dVal %= (Math.PI * 2.0);
				return Utility.DoubleToString(Math.Round((dVal * 180.0 / Math.PI), 10));
			}
			return SystemVariableLocalization.Error_Error;
		}

		/// <summary>
		/// Only magnitudes strictly above 360 are wrapped, so 360 stays 360. "450" becomes 90 and
		/// then π/2 rounded to 14 places, 1.5707963267949, and "-400" becomes -40.
		/// </summary>
		private string getRadiansStringByDegrees(string degrees)
		{
			if (String.IsNullOrEmpty(degrees) || degrees == "")
				return "0";

			double dVal;
			if (Utility.DoubleTryParse(degrees, out dVal))
			{
				if (Math.Abs(dVal) > 360.0)
					dVal %= 360.0;
				return Utility.DoubleToString(Math.Round((dVal * Math.PI / 180.0), 14));
			}
			return SystemVariableLocalization.Error_Error;
		}

		/// <summary>
		/// OnEditingApproved
		/// </summary>
		private void OnEditingApproved()
		{
			tltpTip.RemoveAll();
			if (EditingApproved != null)
			{
				if (_sysvar != null)
				{
					var value = Utility.GetValueByDescription(_sysvar, Text);
					var editorArgs = new SystemVariable.EventArgs.EditingApproved(_sysvar.Name, value);
					EditingApproved(this, editorArgs);
				}
				else
					OnEditingCanceled();
			}
		}

		/// <summary>
		/// OnEditingCanceled
		/// </summary>
		private void OnEditingCanceled()
		{
			tltpTip.RemoveAll();
			if (EditingCanceled != null)
			{
				SystemVariable.EventArgs.EditingCanceled editorArgs;
				if (_sysvar != null)
					editorArgs = new SystemVariable.EventArgs.EditingCanceled(_sysvar.Name);
				else
					editorArgs = new SystemVariable.EventArgs.EditingCanceled("");
				EditingCanceled(this, editorArgs);
			}
		}
		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Drawn after the base paint so the border sits on top of the background.
			VisualStyleManager.Paint3DBorders(this, e, false);
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus given to the panel is passed straight on to the degrees box.
			_tbDegrees.Focus();
		}
	}
}
