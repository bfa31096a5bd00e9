/*
 * Edits string values in a text box, committing after each change or after the base class's delay,
 * and again when focus leaves. Committed text first goes through the property's converter and back
 * to a string. On start the value loads as RTF when the box is a rich text box and the text parses
 * as RTF, otherwise as plain text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;
using Pelvira;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class StringMcsPropertyEditor : McPropertyEditor
    {
        private TextBoxBase tb;

        public StringMcsPropertyEditor(PropertyDescriptor property)
        {
            _property = property;

            tb = TextBoxFactory.GetTextBox(property);
            _targetPropertyControl = tb;
            tb.Height = Base.McsPropertyGrid.StandardControlHeight;
            tb.BorderStyle = BorderStyle.None;
            tb.Leave += textBox_Leave;
            tb.TextChanged += textBox_Changed;
            InitalizeTimer(OnTimer_Tick);
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            // Skips the commit when the current value already equals the text.
            if (TargetProperty == null || !TargetProperty.Equals(tb.Text))
            {
                var str = tb.Text;
                var obj = McsTypeConverterManager.ConvertFromInUIEditor(_property, str);
                if (obj != null)
                    str = Util.ObjectToString(obj);
                TargetProperty = str;
            }
        }

        private void textBox_Changed(object sender, EventArgs e)
        {
            // Without a timer every keystroke commits immediately.
            if (!WaitTimerTick())
                OnTimer_Tick(sender, e);
        }

        private void OnTimer_Tick(object sender, EventArgs e)
        {
            var str = tb.Text;
            var obj = McsTypeConverterManager.ConvertFromInUIEditor(_property, str);
            if (obj != null)
                str = Util.ObjectToString(obj);
            TargetProperty = str;
        }


        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;

            _propertyValue = startPropertyValue;

            if (startPropertyValue != null)
            {
                var value = Util.ObjectToString(startPropertyValue);

                var rtf = tb as RichTextBox;
                // The value is loaded as RTF only when both the rich text box and the parse check
                // succeed.
                var node = Pelvira.Text.RTF.Node.Parse(value, true);

                // Either assignment raises TextChanged, so the loaded text is committed back, at
                // once or after the delay.
                if (rtf != null && node != null)
                    rtf.Rtf = value.ToString();
                else
                    tb.Text = Convert.ToString(startPropertyValue);
            }
        }
    }
}
