/*
 * Edits a value through an editable combo box whose typed text is always reverted, so only picking
 * from the list changes the value. Choosing an item pushes it into TargetProperty and records its
 * index. TextUpdate then uses that index, or the current value when nothing is selected, to undo
 * typing.
 */
using System;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class EnumMcsPropertyEditor : McPropertyEditor
    {
        private ComboBox cb;

        /// <summary>
        /// -1 means no item is selected; TextUpdate then restores the text of the current value
        /// instead of an index.
        /// </summary>
        private int lastSelectedIndex = -1;

        public EnumMcsPropertyEditor()
        {
            cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDown;
            _targetPropertyControl = cb;
            cb.Height = Base.McsPropertyGrid.StandardControlHeight;
            cb.SelectedValueChanged += comboBox1_SelectedValueChanged;
            cb.TextUpdate += comboBox1_TextUpdate;
        }

        private void comboBox1_TextUpdate(object sender, EventArgs e)
        {
            // Each keystroke is undone by restoring the last selected item, or the shown value if none is selected.
            if (lastSelectedIndex < 0)
            {
                cb.Text = Convert.ToString(_propertyValue);
                return;
            }
            cb.SelectedIndex = lastSelectedIndex;
        }

        private void comboBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            TargetProperty = ((ComboBox) sender).SelectedItem;
            lastSelectedIndex = ((ComboBox) sender).SelectedIndex;
        }

        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;

            _propertyValue = startPropertyValue;

            if (startPropertyValue != null)
            {
                cb.Text = Convert.ToString(startPropertyValue);
                // SelectedItem receives the string form, so an item is selected only if the list
                // holds an equal string; a selection made here raises SelectedValueChanged, which
                // runs the TargetProperty setter against the value just stored.
                cb.SelectedItem = Convert.ToString(startPropertyValue);
            }

            // Read after both assignments so later keystrokes revert to whatever the control
            // actually ended up selecting.
            lastSelectedIndex = cb.SelectedIndex;
        }
    }
}
