/*
 * Edits a property through a flat combo box. In editable mode, typed text is written to the
 * property either at once or when the base timer fires, and picking a list item writes the
 * selected item. In non-editable mode, only list selection changes the value.
 * InitializeControlVariable loads a start value into the text while _changeSelectedCanOccure is
 * false, so loading does not write the selection back to the property.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Pelvira;
using Pelvira.Customization;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class AlternativeStringMcsPropertyEditor : McPropertyEditor
    {
        #region Constructors
        public AlternativeStringMcsPropertyEditor(bool isEditorEnabled, PropertyDescriptor property)
        {
            cb = new ComboBoxInternal();
            cb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            cb.Height = McsPropertyGrid.Base.McsPropertyGrid.StandardControlHeight;
            this._targetPropertyControl = cb;
            _editorEnabled = isEditorEnabled;
            this._property = property;

            if (isEditorEnabled)
            {
                cb.DropDownStyle = ComboBoxStyle.DropDown;                
                // LostFocus and TextChanged share one handler, so text is committed both while
                // typing and when the box loses focus.
                cb.LostFocus += new EventHandler(comboBox1_TextChange);
                cb.TextChanged += new EventHandler(comboBox1_TextChange);
            }
            else
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.SelectedValueChanged += new EventHandler(comboBox1_SelectedValueChanged);
            this.InitalizeTimer(new EventHandler(this.OnTimer_Tick));
        }
        #endregion

        #region Private Methods

        void comboBox1_TextChange(object sender, EventArgs e)
        {
            // When the base timer check returns false, the tick handler runs at once instead of
            // waiting for the timer.
            if (!this.WaitTimerTick())
                OnTimer_Tick(sender, e);
        }

        private void OnTimer_Tick(object sender, EventArgs e)
        {            
            TargetProperty = cb.Text;            
        }

        void comboBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            // This flag is false during InitializeControlVariable, so a selection change caused by
            // setting cb.Text there is not written back.
            if (_changeSelectedCanOccure)
            {
                TargetProperty = cb.SelectedItem;
            }
        }
        #endregion

        #region Public Methods
        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            this._changeSelectedCanOccure = false;
            this._targetPropertyType = type;
            if (startPropertyValue != null)
            {
                // Example: if a value was stored before, the start value is "abc" and cb.Text is
                // already "abc", the text and the stored value stay as they are.
                if ((this._propertyValue == null 
                    || !startPropertyValue.Equals(cb.Text)))
                {
                    cb.Text = Pelvira.Util.ObjectToString(startPropertyValue);
                    this._propertyValue = startPropertyValue;
                }
            }
            // The flag is restored only after the text is set, so later user selections are
            // written again.
            _changeSelectedCanOccure = true;
        }
        #endregion

        #region Fields
        private bool _editorEnabled;
        private ComboBoxInternal cb;
        #endregion
    }
}
