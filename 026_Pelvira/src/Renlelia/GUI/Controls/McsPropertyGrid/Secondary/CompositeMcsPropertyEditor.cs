/*
 * Shows a property's value as borderless text produced by the property's converter; only string
 * results are displayed, and anything else leaves the box empty. This class attaches no handlers
 * to the text box, so it only displays. GetValueAsString repeats the conversion from the stored
 * value.
 */
using System;
using Pelvira;
using System.Windows.Forms;
using Pelvira.CustomEntityData;
using Pelvira.Runtime;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    /// <summary>
    /// Default cell editor
    /// </summary>
    internal class CompositeMcsPropertyEditor : McPropertyEditor
    {
        TextBoxBase tb;
        public CompositeMcsPropertyEditor( System.ComponentModel.PropertyDescriptor property)
        {           
                    tb = new TextBox();
                    _targetPropertyControl = tb;
                    _property = property;
                
                tb.Height = Base.McsPropertyGrid.StandardControlHeight;

                tb.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// panel.InitializeControlVariable call this method For each custom editor
        /// </summary>
        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;
            _propertyValue = startPropertyValue;

            object ret = McsTypeConverterManager.ConvertToInUIEditor(_property, startPropertyValue);
            if (ret is string)
            {
                tb.Text = (string)ret;
            }
            else
            {
                tb.Text = "";
            }
        }
        public override string GetValueAsString()
        {
            if (_propertyValue == null) return null;
            object o = McsTypeConverterManager.ConvertToInUIEditor(_property, _propertyValue);
            if (o == null) return null;
            string s = Util.ObjectToString(o);
            // A result equal to the target type's full name, as a default ToString gives, is shown
            // as empty; for type A.B and text "A.B" it returns "". InitializeControlVariable must
            // have set the type first.
            if (_targetPropertyType.ToString().Equals(s))
                return "";
            return s;
        }
    }
}
