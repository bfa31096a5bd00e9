/*
 * A panel editor for a bit-mask value that shows a description label and one checkbox per
 * available value of the variable. Each check change rebuilds a number from the checked boxes with
 * getValueByChecks, writes the matching description to the label, and usually re-applies that
 * number through setChecksByValue so boxes covered by it turn on too. Boxes whose value spans more
 * than one bit act as presets that are exclusive with single-bit boxes. A zero box stands for the
 * empty mask, and negative values are handled as inverted masks. Approval and cancellation work as
 * in EditorAngle, but focus is tested with ContainsFocus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SysVarMonitor;
using SystemVariable.EventHandlers;

namespace SystemVariable
{
	public class EditorBitMask : Panel
	{

		#region Fields

		private Data _sysvar;
		private Label _lblValue;
		private CheckBox[] _arrItems;

		private ToolTip tltpTip;

		private readonly int valMargin = 2;

		private bool _isSelfSizeChange;
		private Rectangle _bounds;
		/// <summary>
		/// Static, so this re-entry guard is shared by every EditorBitMask instance. It stops the
		/// programmatic check changes made inside CheckBox_CheckedChanged from being handled again.
		/// </summary>
		private static bool mtxCheckedChanged; 

		#endregion


		#region Ctors

		public EditorBitMask(Data sysvar)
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
		/// Places each checkbox under the label at the label's height, stretched to the right
		/// margin. A label height of 20 with three boxes gives rows at 24, 46 and 68, and a panel
		/// height of 92. The parent height follows the panel height.
		/// </summary>
		private void EditorBitMask_SizeChanged(object sender, System.EventArgs e)
		{
			if (!_isSelfSizeChange)
			{
				var top = valMargin;
				var left = valMargin;
				this._lblValue.Top = top;
				this._lblValue.Left = left;
				if (this.Bounds.Height != _bounds.Height)
					this._lblValue.Height = ClientSize.Height - valMargin;
				if (Bounds.Width != _bounds.Width)
					this._lblValue.Width = this.ClientSize.Width - valMargin * 2;
				// Изменение размера
				_isSelfSizeChange = true;
				top += _lblValue.Height + valMargin;
				if (_arrItems != null)
					for (int i = 0; i < _arrItems.Length; i++)
					{
						_arrItems[i].Top = top;
						_arrItems[i].Height = _lblValue.Height;
						_arrItems[i].Width = this.ClientSize.Width - _arrItems[i].Left - valMargin;
						top += _arrItems[i].Height + valMargin;
					}

				Height = top + valMargin;
				Parent.Height = Height;
				_isSelfSizeChange = false;
				_bounds = Bounds;
			}
		}


		private void EditorBitMask_BackColorChanged(object sender, System.EventArgs e)
		{
			_lblValue.BackColor = this.BackColor;
			if (_arrItems != null)
				foreach (CheckBox cbox in _arrItems)
					cbox.BackColor = this.BackColor;
		}

		private void EditorBitMask_ForeColorChanged(object sender, System.EventArgs e)
		{
			if (_sysvar.IsReadOnly || Utility.CheckValueIsDefaultByDescription(_sysvar, _lblValue.Text))
				_lblValue.ForeColor = this.ForeColor;
			else
				_lblValue.ForeColor = VisualStyleManager.NotDefaultTextColor;			

			if(_arrItems != null)
				foreach (CheckBox cbox in _arrItems)
					cbox.ForeColor = this.ForeColor;
		}

		private void EditorBitMask_LostFocus(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				// ContainsFocus covers the children, whose LostFocus handlers call OnLostFocus so
				// that leaving any of them reaches this check.
				if (!ContainsFocus)
					OnEditingApproved();
			}
		}

		private void EditorBitMask_KeyUp(object sender, KeyEventArgs e)
		{
			// OnEditingCanceled or OnEditingApproved
			if (e.KeyData == Keys.Escape)
				OnEditingCanceled();
			else if (e.KeyData == Keys.Enter)
				OnEditingApproved();
		}

		private void _lblValue_LostFocus(object sender, System.EventArgs e)
		{
			this.OnLostFocus(e);
		}

		private void CheckBox_LostFocus(object sender, System.EventArgs e)
		{
			this.OnLostFocus(e);
		}

		/// <summary>
		/// A zero box always yields "0", and unchecking it leaves the other boxes alone. Checking a
		/// single-bit box first clears every composite box. Unchecking a composite box keeps the
		/// remaining checks as they are. For values {0,1,2,3}, checking 3 from nothing gives 3, and
		/// the re-sync then also ticks 1 and 2.
		/// </summary>
		private void CheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!mtxCheckedChanged)
			{
				mtxCheckedChanged = true;
				// Начало работы
				var isInvertCheked = false;
				var cbox = (CheckBox)sender;
				var value = "";
				if (isZeroValueCheckBox(cbox))
				{
					if (!cbox.Checked)
						isInvertCheked = true;
					value = "0";
				}
				else
				{
					if (!isCompositeCheckBox(cbox))
					{
						foreach (var cb in _arrItems)
							if (isCompositeCheckBox(cb))
								cb.Checked = false;
					}
					else if (!cbox.Checked)
						isInvertCheked = true;
					value = getValueByChecks();
				}

				this.Text = Utility.GetDescriptionByValue(_sysvar, value);
				if (!isInvertCheked)
					setChecksByValue(value);
				_lblValue.Text = this.Text;

				// Конец работы
				mtxCheckedChanged = false;
			}
		}


		private void _lblValue_Click(object sender, System.EventArgs e)
		{
			OnEditingApproved();
		}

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
			Visible = false;
			this.Focus();
			_isSelfSizeChange = false;

			_lblValue = new Label();
			_lblValue.AutoEllipsis = true;
			_lblValue.AutoSize = false;
			_lblValue.TextAlign = ContentAlignment.MiddleLeft;
			_lblValue.BorderStyle = BorderStyle.None;
			_lblValue.FlatStyle = FlatStyle.Flat;
			_lblValue.LostFocus += new EventHandler(_lblValue_LostFocus);
			_lblValue.KeyUp += new KeyEventHandler(EditorBitMask_KeyUp);
			_lblValue.Click += new EventHandler(_lblValue_Click);
			_lblValue.TextChanged += new EventHandler(_lblValue_TextChanged);
			Controls.Add(_lblValue);

			tltpTip = new ToolTip();

			this.SizeChanged += new EventHandler(EditorBitMask_SizeChanged);
			this.ForeColorChanged += new EventHandler(EditorBitMask_ForeColorChanged);
			this.BackColorChanged += new EventHandler(EditorBitMask_BackColorChanged);
			this.LostFocus += new EventHandler(EditorBitMask_LostFocus);
			this.KeyUp += new KeyEventHandler(EditorBitMask_KeyUp);

			Visible = true;
		}

		private void loadData(Data sysvar)
		{
			this._sysvar = sysvar;
			if (_sysvar != null)
			{
				this.Text = Utility.GetDescriptionByValue(_sysvar, _sysvar.ValueString);
				_lblValue.Text = this.Text;
				if (_sysvar.GetAvailableValues() != null && _sysvar.GetAvailableValuesDescriptions() != null)
				{
					_arrItems = new CheckBox[_sysvar.GetAvailableValues().Length];
					for (int i = 0; i < _sysvar.GetAvailableValuesDescriptions().Length; i++)
					{
						var chb = new CheckBox();
						chb.Text = _sysvar.GetAvailableValuesDescriptions()[i];
						chb.AutoSize = false;
						chb.AutoEllipsis = true;
						chb.Left = 5;
						chb.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
						chb.LostFocus += new EventHandler(CheckBox_LostFocus);
						chb.KeyUp += new KeyEventHandler(EditorBitMask_KeyUp);
						_arrItems.SetValue(chb, i);
						Controls.Add(chb);
					}
					setChecksByValue(_sysvar.ValueString);
				}
			}
		}

		/// <summary>
		/// ORs the values of the checked boxes, so checking 1 and 4 gives "5". A checked negative
		/// value either becomes the sole result, for SEC_SINT_32, or marks the result for negation.
		/// Checking -1 and 2 otherwise gives -2, and a lone -1 gives 0, which is turned into -1.
		/// </summary>
		private string getValueByChecks()
		{
			long val = 0;
			var invert = false;
			if (_arrItems != null)
				if (_sysvar.GetAvailableValues() != null)
					for (int i = 0; i < _arrItems.Length; i++)
					{
						long aval = 0;
						if (_arrItems[i].Checked)
							if (i < _sysvar.GetAvailableValues().Length)
								if (long.TryParse(_sysvar.GetAvailableValues()[i].ToString(), out aval))
								{
									if (aval < 0)
										if (_sysvar.SecondaryType == Variable.SecondaryType.SEC_SINT_32)
										{
											val = aval;
											break;
										}
										else
											invert = true;
									else
										val |= aval;
								}
					}
			if (invert)
			{
				val = -val;
				if (val == 0)
					val = -1;
			}
			return val.ToString();
		}

		/// <summary>
		/// Finds the box by reference and counts the set bits among the low 32. For example, 6 has
		/// two bits and so is composite, while 4 is not. For SEC_SINT_32 the sign bit of the long
		/// is cleared first. Zero, unparsable values and non-SINT_32 negatives are never composite.
		/// </summary>
		private bool isCompositeCheckBox(CheckBox chb)
		{
			for (int i = 0; i < _arrItems.Length; i++)
				if ((object)_arrItems[i] == (object)chb)
					if (i < _sysvar.GetAvailableValues().Length)
					{
						long aval = 0;
						if (long.TryParse(_sysvar.GetAvailableValues()[i].ToString(), out aval))
						{
							if (_sysvar.SecondaryType == Variable.SecondaryType.SEC_SINT_32)
								aval &= long.MaxValue;
							if (aval > 0)
							{
								var count = 0;
								for (long mask = 1; mask < UInt32.MaxValue; mask <<= 1)
									if ((aval & mask) != 0)
									{
										count++;
										if (count > 1)
											return true;
									}
							}
						}
					}
			return false;
		}

		private bool isZeroValueCheckBox(CheckBox chb)
		{
			for (int i = 0; i < _arrItems.Length; i++)
				if ((object)_arrItems[i] == (object)chb)
					if (i < _sysvar.GetAvailableValues().Length)
					{
						long aval = 0;
						if (long.TryParse(_sysvar.GetAvailableValues()[i].ToString(), out aval))
							if (aval == 0)
								return true;
					}
			return false;
		}

		/// <summary>
		/// Unparsable input counts as 0. A composite box is checked only on an exact match, while a
		/// single-bit box is checked when all its bits are present in val. A zero box is checked
		/// only when val is 0. A -1 box is checked for an inverted value, and when the lowest bit
		/// of val is clear the guard is forced on so the handler ignores that change. Entries that
		/// fail to parse are unchecked.
		/// </summary>
		private void setChecksByValue(string value)
		{
			// Начало работы
			if (_arrItems != null)
				if (_sysvar.GetAvailableValues() != null)
				{
					long val; // Значение переданного параметра
					var invert = false;
					if (!long.TryParse(value, out val))
						val = 0;
					if (val < 0)
					{
						invert = true;
						if (_sysvar.SecondaryType == Variable.SecondaryType.SEC_SINT_32)
							val &= long.MaxValue;
						else
							val = -val;
					}
					for (int i = 0; i < _arrItems.Length; i++)
					{
						long aval = 0;
						if (i < _sysvar.GetAvailableValues().Length)
							if (long.TryParse(_sysvar.GetAvailableValues()[i].ToString(), out aval))
							{
								if (isCompositeCheckBox(_arrItems[i]))
								{
									if (aval >= 0 && val == aval)
										_arrItems[i].Checked = true;
									else if (invert && aval == -1)
									{
										if ((val & -(aval)) != -aval)
										{
											var mtxPrev = mtxCheckedChanged;
											mtxCheckedChanged = true;
											_arrItems[i].Checked = true;
											mtxCheckedChanged = mtxPrev;
										}
										else
											_arrItems[i].Checked = true;
									}
									else
										_arrItems[i].Checked = false;
								}
								else if ((aval > 0 && (val & aval) == aval) ||
									(aval >= 0 && val == aval))
									_arrItems[i].Checked = true;
								else if (invert && aval == -1)
								{
									if ((val & -(aval)) != -aval)
									{
										var mtxPrev = mtxCheckedChanged;
										mtxCheckedChanged = true;
										_arrItems[i].Checked = true;
										mtxCheckedChanged = mtxPrev;
									}
									else
										_arrItems[i].Checked = true;
								}
								else
									_arrItems[i].Checked = false;
							}
							else
								_arrItems[i].Checked = false;
					}
				}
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
	}
}
