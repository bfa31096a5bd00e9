/*
 * Chooses the text box a property editor uses: a borderless rich-text box for string properties, a
 * units-aware box when the property's ExtendedPropertyAttribute defines units, and a plain text
 * box otherwise; every result is single-line. All three types override their window procedure to
 * answer message 0x87 themselves and to swallow the Return key on message 0x0100. The rich-text
 * box also drops messages 0x0204 and 0x0205 while read-only.
 */
using Pelvira;
using Pelvira.Customization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class TextBoxFactory
    {
        #region Public Methods
        public static TextBoxBase GetTextBox(PropertyDescriptor property)
        {
            TextBoxBase result = null;

            // The test is on the exact type, so a string property gets RichTextLabel even when its
            // attribute defines units.
            if (property.PropertyType == typeof(string))
                result = new RichTextLabel()
                {
                    WordWrap = false,
                    ScrollBars = RichTextBoxScrollBars.None,
                    MinimumSize = Size.Empty
                };
            else
            {
                ExtendedPropertyAttribute atricute = GetExAttribute(property);
                // A units box is used only when the attribute exists and reports IsUnitsDefined,
                // and its UnitCategory is copied over.
                if ((atricute != null) && atricute.IsUnitsDefined)
                    result = new ReturnCatchMcTextBox() { UnitCategory = atricute.UnitCategory };
                else
                    result = new ReturnCatchTextBox();
            }
            // Set after construction, so each of the three kinds is returned single-line.
            result.Multiline = false;
            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first ExtendedPropertyAttribute among the descriptor's attributes, or null.
        /// The enumerator is advanced once before the loop and once per step, so exactly Count
        /// items are read, and zero attributes give null.
        /// </summary>
        public static ExtendedPropertyAttribute GetExAttribute(PropertyDescriptor property)
        {
            System.Collections.IEnumerator enumAttributes = property.Attributes.GetEnumerator();
            enumAttributes.MoveNext();
            for (int i = 0; i < property.Attributes.Count; i++)
            {
                if (enumAttributes.Current is ExtendedPropertyAttribute)
                    return (Pelvira.ExtendedPropertyAttribute)enumAttributes.Current;
                enumAttributes.MoveNext();
            }
            return null;
        }

        /// <summary>
        /// When ReadOnly, the box is not selectable, handles the mouse itself, accepts transparent
        /// back colors and shows the default cursor; turning ReadOnly off restores the styles
        /// captured in the constructor.
        /// </summary>
        public class RichTextLabel : RichTextBox
        {
            private bool selectable;
            private bool userMouse;
            private bool supportsTransparentBackColor;

            protected override void OnReadOnlyChanged(EventArgs e)
            {
                base.OnReadOnlyChanged(e);
                if (ReadOnly)
                {
                    SetStyle(ControlStyles.Selectable, false);
                    SetStyle(ControlStyles.UserMouse, true);
                    SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                    // Subscribing when ReadOnly turns on and unsubscribing when it turns off keeps
                    // a single handler as the two alternate.
                    MouseEnter += RichTextLabel_MouseEnter;
                }
                else
                {
                    SetStyle(ControlStyles.Selectable, selectable);
                    SetStyle(ControlStyles.UserMouse, userMouse);
                    SetStyle(ControlStyles.SupportsTransparentBackColor, supportsTransparentBackColor);
                    MouseEnter -= RichTextLabel_MouseEnter;
                }
            }

            void RichTextLabel_MouseEnter(object sender, EventArgs e)
            {
                this.Cursor = Cursors.Default;
            }


            public RichTextLabel()
            {
                this.BorderStyle = BorderStyle.None;
                this.TabStop = false;
                // Captures the default style values so OnReadOnlyChanged can put them back.
                this.selectable = GetStyle(ControlStyles.Selectable);
                this.userMouse = GetStyle(ControlStyles.UserMouse);
                this.supportsTransparentBackColor = GetStyle(ControlStyles.SupportsTransparentBackColor);
            }

            protected override void WndProc(ref Message m)
            {
                if (ReadOnly)
                {
                    // While read-only, these two messages are dropped before the base control sees
                    // them.
                    if (m.Msg == 0x0204 || m.Msg == 0x0205)
                    {
                        return;
                    }
                }

                if (m.Msg == 0x87)
                {
                    // This box answers 0x87 with 0x07, while the other two boxes answer with 0x0F.
                    m.Result = new IntPtr(0x07);
                    return;
                }
                else
                    if (m.Msg == 0x0100)
                    {
                        if ((int)m.WParam == (int)Keys.Return)
                        {
                            return;
                        }
                    }
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Plain TextBox whose window procedure answers 0x87 with 0x0F and swallows the Return key.
        /// </summary>
        private class ReturnCatchTextBox : TextBox
        {
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x87)
                {
                    m.Result = new IntPtr(0x0F);
                    return;
                }
                else
                    if (m.Msg == 0x0100)
                    {
                        if ((int)m.WParam == (int)Keys.Return)
                        {
                            return;
                        }
                    }
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// McTextBox with the same message handling as ReturnCatchTextBox, used for properties with
        /// units.
        /// </summary>
        private class ReturnCatchMcTextBox : McTextBox
        {
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x87)
                {
                    m.Result = new IntPtr(0x0F);
                    return;
                }
                else
                    if (m.Msg == 0x0100)
                    {
                        if ((int)m.WParam == (int)Keys.Return)
                        {
                            return;
                        }
                    }
                base.WndProc(ref m);
            }
        }
        #endregion
    }
}
