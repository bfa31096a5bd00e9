/*
 * Lists and owner-draws entity attribute values in a combo box. Setting Mode fills the items with
 * one of four lists: layer names from IMGate with a current-layer entry first, a fixed color list
 * ending in an Other entry, line-weight codes in hundredths of a millimetre after three negative
 * special codes, or linetype names. GetValueAsString turns an item into its display text, which
 * OnDrawItem paints beside a color swatch or a line sample. Picking Other opens the native color
 * dialog and inserts the result before Other. OnDropDownStyleChanged pins the style to DropDown in
 * Layer mode and to DropDownList otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Pelvira.Geometry;
using Pelvira;
using static Renlelia.Gate.IMGate;
using Renlelia.Gate;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// Control for select color, lineweight, etc. 
    /// </summary>
    public class McEntityComboBox : ComboBox
    {
        /// <summary>
        /// Localized names are keyed by ARGB, so any Color with the same ARGB value, named or not,
        /// finds its name. The static constructor fills this once.
        /// </summary>
        private static readonly Dictionary<int, string> _ColorNames = new Dictionary<int, string>();

        /// <summary>
        /// Fixed value for in combobox: ByLayer
        /// </summary>
        public static readonly Color ColorByLayer = Color.FromArgb(254, 0, 0, 0);
        /// <summary>
        /// Fixed value for in combobox: ByBlock
        /// </summary>
        public static readonly Color ColorByBlock = Color.FromArgb(253, 0, 0, 0);
        /// <summary>
        /// Fixed value for in combobox: ByObject
        /// </summary>
        public static readonly Color ColorByObject = Color.FromArgb(252, 0, 0, 0);
        /// <summary>
        /// Fixed value for in combobox: Other... (for convert and use class `System.Drawing.Color`)
        /// </summary>
        public static readonly Color ColorOther = Color.FromArgb(240, 0, 0, 0);
        /// <summary>
        /// Fixed value for in combobox: Color green
        /// </summary>
        public static readonly Color ColorGreen = Color.FromArgb(255, 0, 255, 0);

        /// <summary>
        /// The special line-weight codes are negative, so they cannot clash with the non-negative
        /// widths below; GetValueAsString shows them as names.
        /// </summary>
        private const int LnWtByLayer = -1;
        private const int LnWtByBlock = -2;
        private const int LnWtByObject = -4;

        /// <summary>
        /// Widths are in hundredths of a millimetre and boxed as int, so items pass the "is int"
        /// checks; for example, 25 reads as 0.25 mm.
        /// </summary>
        private static readonly object[] _defaultLineWeights = new object[] { 0, 5, 9, 13, 15, 18, 20, 25, 30, 35, 40, 50, 53, 60, 70, 80, 90, 100, 106, 120, 140, 158, 200, 211 };

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so every listed color needs a distinct ARGB; a
        /// clash would fail type initialization.
        /// </summary>
        static McEntityComboBox()
        {
            _ColorNames.Add(ColorByLayer.ToArgb(), Brilelio.Properties.Resources.IDS_ByLayer);
            _ColorNames.Add(ColorByBlock.ToArgb(), Brilelio.Properties.Resources.IDS_ByBlock);
            _ColorNames.Add(ColorByObject.ToArgb(), Brilelio.Properties.Resources.IDS_ByObject);

            _ColorNames.Add(Color.Red.ToArgb(), Brilelio.Properties.Resources.IDS_Red);
            _ColorNames.Add(Color.Yellow.ToArgb(), Brilelio.Properties.Resources.IDS_Yellow);
            _ColorNames.Add(ColorGreen.ToArgb(), Brilelio.Properties.Resources.IDS_Green);
            _ColorNames.Add(Color.Cyan.ToArgb(), Brilelio.Properties.Resources.IDS_Cyan);
            _ColorNames.Add(Color.Blue.ToArgb(), Brilelio.Properties.Resources.IDS_Blue);
            _ColorNames.Add(Color.Magenta.ToArgb(), Brilelio.Properties.Resources.IDS_Magenta);
            _ColorNames.Add(Color.Black.ToArgb(), Brilelio.Properties.Resources.IDS_Black);
            _ColorNames.Add(ColorOther.ToArgb(), Brilelio.Properties.Resources.IDS_Other);
        }
        /// <summary>
        /// Modes of value type of <see cref="McEntityComboBox"/>
        /// </summary>
        public enum ComboBoxMode
        { Undefined, Layer, Color, LineWeight, LineType }

        private ComboBoxMode _mode = ComboBoxMode.Undefined;

        /// <summary>
        /// Type of values in the combobox
        /// </summary>
        [System.ComponentModel.DefaultValue(ComboBoxMode.Undefined)]
        public ComboBoxMode Mode
        {
            get { return _mode; }
            set
            {
                // Setting the same mode does nothing. Any change clears all items, including
                // values that callers added.
                if (value != _mode)
                {
                    this.Items.Clear();

                    switch (value)
                    {
                        case ComboBoxMode.Layer:
                            // Layer names are read once, when the mode is set; later changes are
                            // not picked up.
                            ICollection<string> layers = IMGate.Gate.GetLayers();
                            // The current-layer entry sits at index 0; the property editor maps
                            // that index to an empty layer name.
                            this.Items.Add(Brilelio.Properties.Resources.IDS_Current);
                            foreach (string lr in layers)
                            {
                                this.Items.Add(lr);
                            }
                            break;
                        case ComboBoxMode.Color:
                            this.Items.Add(ColorByLayer);
                            this.Items.Add(ColorByBlock);
                            this.Items.Add(ColorByObject);
                            this.Items.Add(Color.Red);
                            this.Items.Add(Color.Yellow);
                            this.Items.Add(ColorGreen);
                            this.Items.Add(Color.Cyan);
                            this.Items.Add(Color.Blue);
                            this.Items.Add(Color.Magenta);
                            this.Items.Add(Color.Black);
                            // Other must stay last, because OnSelectedValueChanged inserts picked
                            // colors at Items.Count - 1, just before it.
                            this.Items.Add(ColorOther);
                            break;
                        case ComboBoxMode.LineWeight:
                            this.Items.Add(LnWtByLayer);
                            this.Items.Add(LnWtByBlock);
                            this.Items.Add(LnWtByObject);
                            for (int i = 0; i < _defaultLineWeights.Length; i++)
                            {
                                Items.Add(_defaultLineWeights[i]);
                            }
                            break;
                        case ComboBoxMode.LineType:
                            ICollection<string> LTs = IMGate.Gate.GetLinetypes();
                            foreach (string lt in LTs)
                            {
                                this.Items.Add(lt);
                            }
                            break;
                        case ComboBoxMode.Undefined:
                            break;
                    }
                    // Assigned after the items are filled, so code reached during filling still
                    // sees the old mode.
                    _mode = value;
                }
            }
        }

        /// <summary>
        /// Return if Mode is <see cref="ComboBoxMode.LineWeight"/> linewifgt value in mm, or <see cref="double.NaN"/>
        /// </summary>
        public double LineWeightValue
        {
            get
            {
                if (Mode == ComboBoxMode.LineWeight && this.SelectedIndex >= 0)
                {
                    // With no selection, SelectedIndex is -1 and NaN is returned. Example: item
                    // 25 gives 0.25.
                    return (int)Items[this.SelectedIndex] * (0.01);
                }
                return Double.NaN;
            }
        }

        /// <summary>
        /// Public constructor of <see cref="McEntityComboBox"/>
        /// </summary>
        public McEntityComboBox()
        {
            // Owner drawing lets OnDrawItem paint every item. The style set here passes through
            // OnDropDownStyleChanged, which keeps DropDownList while the mode is Undefined.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Internal method
        /// Use this method for internal testing
        /// </summary>
        /// <param name="e">DrawItemEventArgs</param>
        public void DrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            // Exposes the protected OnDrawItem so tests can draw with given event arguments.
            this.OnDrawItem(e);
        }

        /// <summary>
        /// Convert object from for displaying as text. 
        /// In this method use user's dictionary.
        /// </summary>
        /// <param name="value">Value for convert</param>
        /// <returns></returns>
        public string GetValueAsString(object value)
        {
            // Values of the wrong type for the Color or LineWeight mode give this empty string.
            string result = String.Empty;
            switch (_mode)
            {
                case ComboBoxMode.Color:
                    if (value is Color)
                    {
                        // Named colors come from the dictionary; any other ARGB is formatted by
                        // IMGate.
                        if (!_ColorNames.TryGetValue(((Color)value).ToArgb(), out result))
                        {
                            result = IMGate.Gate.FormatColorValue((Color)value);
                        }
                    }
                    break;
                case ComboBoxMode.LineWeight:
                    if (value is Int32)
                    {
                        switch ((Int32)value)
                        {
                            case LnWtByLayer:
                                result = Brilelio.Properties.Resources.IDS_ByLayer;
                                break;
                            case LnWtByBlock:
                                result = Brilelio.Properties.Resources.IDS_ByBlock;
                                break;
                            case LnWtByObject:
                                result = Brilelio.Properties.Resources.IDS_ByObject;
                                break;
                            default:
                                // For example, 25 gives 0.25 plus the millimetre label and 100
                                // gives 1.00. The format always keeps two decimals and at least
                                // one integer digit.
                                result = ((0.01 * (Int32)value).ToString("#####################0.00") + " " + Brilelio.Properties.Resources.IDS_mm);
                                break;
                        }
                    }
                    break;
                default:
                    result = Util.ObjectToString(value);
                    break;
            }
            return result;
        }

        /// <summary>
        /// "Drawing code"
        /// Event handler. Raises when value of `DropDownStyle` changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDropDownStyleChanged(EventArgs e)
        {
            // Reassigning DropDownStyle here raises this method again, where the style already
            // matches and nothing more happens. The base method is not called from either branch,
            // so DropDownStyleChanged subscribers are not raised.
            if (this._mode == ComboBoxMode.Layer)
            {
                if (DropDownStyle != ComboBoxStyle.DropDown)
                {
                    DropDownStyle = ComboBoxStyle.DropDown;
                    return;
                }
            }
            else
            {
                if (DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    DropDownStyle = ComboBoxStyle.DropDownList;
                }
            }
        }

        /// <summary>
        /// Redefine `OnDrawItem` method of `ComboBox` for drawing unknown object
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Raises DrawItem for subscribers first, then paints over the whole item, starting
            // with its background.
            base.OnDrawItem(e);

            object value;

            using (SolidBrush brush = new SolidBrush(e.BackColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }

            // Index -1 is the edit portion with nothing selected; it shows the "different" text
            // wrapped in asterisks.
            if (e.Index == -1)
            {
                value = null;
            }
            else
            {
                value = Items[e.Index];
            }
            // The text moves down one pixel while the control has focus.
            int updeltha = ContainsFocus ? 1 : 0;
            string str = (value == null) ? ("*" + Brilelio.Properties.Resources.Different + "*") : GetValueAsString(value);
            switch (this._mode)
            {
                case ComboBoxMode.Color:
                    if (e.Index >= 0 && e.Index < this.Items.Count && value is System.Drawing.Color)
                    {
                        // In the edit portion the swatch is drawn only if the color's ToString
                        // matches the box text; otherwise only plain text is drawn.
                        if ((int)(e.State & DrawItemState.ComboBoxEdit) != 0)
                        {
                            if (((Color?)value).Value.ToString() != this.Text)
                            {
                                break;
                            }
                        }
                        using (SolidBrush brush = new SolidBrush((Color)value))
                        {
                            // The swatch is a square of side ItemHeight - 5, inset 5 px. With
                            // ItemHeight 16 it is 11 px at X+5, Y+1, and the text starts at X+22.
                            e.Graphics.FillRectangle(brush,
                                e.Bounds.X + 5, e.Bounds.Y + 1,
                                ItemHeight - 5, ItemHeight - 5);
                        }
                        e.Graphics.DrawRectangle(Pens.Black, e.Bounds.X + 5, e.Bounds.Y + 1,
                            ItemHeight - 5, ItemHeight - 5);
                        using (SolidBrush brush = new SolidBrush(e.ForeColor))
                        {
                            e.Graphics.DrawString(str ?? ((Color)value).ToKnownColor().ToString(), Font, brush,
                            e.Bounds.X + 1 + 5 + ItemHeight, +e.Bounds.Y + updeltha);
                        }
                        return;
                    }
                    break;
                case ComboBoxMode.LineWeight:
                    if (e.Index >= 0 && e.Index < this.Items.Count && value is int)
                    {
                        // Drop-down items always get a sample, but the edit portion gets one only
                        // when the item's text equals the box text.
                        if (((int)(e.State & DrawItemState.ComboBoxEdit)) == 0 || value.ToString() == this.Text)
                        {
                            // The pen width is 0.05 px per unit; for example, 25 gives 1.25 px.
                            // The sample runs from X+5 to X+55 at mid-height, with the text at
                            // X+60.
                            using (Pen pen = new Pen(e.ForeColor) { Width = (float)(0.05 * (int)value) })
                            {
                                e.Graphics.DrawLine(pen, e.Bounds.X + 5, e.Bounds.Y + e.Bounds.Height * 0.5f,
                                    e.Bounds.X + 55, e.Bounds.Y + e.Bounds.Height * 0.5f);
                            }
                            using (SolidBrush brush = new SolidBrush(e.ForeColor))
                            {
                                e.Graphics.DrawString(str, Font, brush, e.Bounds.X + 60, e.Bounds.Y + updeltha);
                            }
                            return;
                        }
                    }
                    break;
            }
            //default:
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                // Fallback for other modes, values of the wrong type, mismatched edit text and the
                // empty selection.
                e.Graphics.DrawString(str, Font, brush,
                    e.Bounds.X + 3, e.Bounds.Y + updeltha);
            }
        }

        /// <summary>
        /// Previous selection, used as the dialog's starting color.
        /// </summary>
        object oldValue;

        /// <summary>
        /// On value changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
            if (ComboBoxMode.Color == _mode)
            {
                // This is a lifted Color? comparison, so non-color or null items compare unequal
                // to ColorOther.
                if (ColorOther == (SelectedItem as Color?))
                {
                    // Starts from the previous selection. With no previous selection it starts
                    // from SelectedItem, the Other entry itself, and it uses Black if the previous
                    // value is not a Color.
                    Color color = IMGate.Gate.ShowNativeColorDialog(((oldValue ?? SelectedItem) as Color?) ?? Color.Black, Parent);
                    // For example, with 11 items Other is at index 10; the picked color is
                    // inserted at 10, Other moves to 11, and item 10 is selected. Each pick adds
                    // an entry without checking for duplicates.
                    Items.Insert(Items.Count - 1, color);
                    // Selecting the new color re-enters this method; because it is not Other, that
                    // pass only updates oldValue.
                    SelectedItem = Items[Items.Count - 2];
                }
            }
            oldValue = SelectedItem;
        }
    }
}
