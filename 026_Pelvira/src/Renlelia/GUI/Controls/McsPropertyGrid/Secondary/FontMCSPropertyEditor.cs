/*
 * Edits a font through a flat button that opens a font dialog; after a choice the button shows the
 * font's text, is drawn in that font, and the font becomes the value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class FontMcsPropertyEditor : McPropertyEditor
    {
        private Button btn;

        private FontDialog fd;

        public FontMcsPropertyEditor()
        {
            btn = new Button();
            btn.FlatStyle = FlatStyle.Flat;
            _targetPropertyControl = btn;
            btn.Height = 46;
            fd = new FontDialog();
            btn.Click += button_Click;
        }

        private void button_Click(object sender, EventArgs e)
        {
            var dRes = fd.ShowDialog();
            // Only OK or Yes commits; any other dialog result leaves the button and the value as
            // they were.
            if (dRes == DialogResult.OK || dRes == DialogResult.Yes)
            {
                btn.Text = fd.Font.ToString();
                btn.Font = fd.Font;
                TargetProperty = fd.Font;
            }
        }

        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;

            _propertyValue = startPropertyValue;

            // A start value that is not a Font, including null, leaves the button text untouched.
            if (startPropertyValue is Font)
                btn.Text = ((Font) startPropertyValue).ToString();
        }
    }
}
