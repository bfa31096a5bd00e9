/*
 * Edits a bool property with a check box. Each check change writes the new state to the property
 * and, when text output is on, relabels the box with the property's display text.
 * InitializeControlVariable sets the check state from a start value and refreshes the label; the
 * CheckedChanged handler this triggers also writes that value to the property.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System;


namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class BoolMcsPropertyEditor : McPropertyEditor
    {
        #region Fields
        private CheckBox cb;
        /// <summary>
        /// When true, the check box caption shows the converted value.
        /// </summary>
        private bool _textOutput;
        #endregion

        #region Constructors
        public BoolMcsPropertyEditor(PropertyDescriptor property, bool textOutput)
        {            
            cb = new CheckBox();
            this._targetPropertyControl = cb;
            this.cb.CheckedChanged += new EventHandler(checkBox_BoolChanged);
            this._property = property;
            this._textOutput = textOutput;
        }
        #endregion

        #region Event Handlers
        void checkBox_BoolChanged(object sender, EventArgs e)
        {
            TargetProperty = ((CheckBox)sender).Checked;
            TextOutput(TargetProperty);
        }
        #endregion

        #region Private Methods
        void TextOutput(Object value)
        {
            if (this._textOutput)
            {
                // The value goes through the property's UI converter; a non-string result is
                // turned into text with ObjectToString.
                object text = McsTypeConverterManager.ConvertToInUIEditor(_property, value);
                if (text is string)
                    this.cb.Text = (string)text;
                else
                    this.cb.Text = Pelvira.Util.ObjectToString(text);
            }
        }
        #endregion

        #region override Methods
        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            this._targetPropertyType = type;
            this._propertyValue = startPropertyValue;
            // A null or non-bool start value leaves the check state unchanged but is still passed
            // to TextOutput.
            if (startPropertyValue is bool)
                this.cb.Checked = (bool)startPropertyValue;
            TextOutput(startPropertyValue);            
        }
        #endregion
    }
};
