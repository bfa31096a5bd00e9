/*
 * Adapts a UITypeEditor to the grid by handing its edit style, the property and its owner to an
 * McsDropDown, which serves as the editor's control. Values coming back are accepted only when
 * their runtime type is exactly the target type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class UITypeMcsPropertyEditor : McPropertyEditor
    {
        private McsDropDown _dd;

        public UITypeEditor _uiEditor;

        public UITypeMcsPropertyEditor(UITypeEditor editorUI, PropertyDescriptor property, object propertyOwner,
            Form parent)
        {
            _uiEditor = editorUI;
            var mode = editorUI.GetEditStyle();
            _property = property;
            _dd = new McsDropDown(this, true, mode, _property, propertyOwner, parent);
            _targetPropertyControl = _dd;
        }

        private bool CheckValue(object val)
        {
            // An exact match is required: a value of a derived type, or any value before
            // InitializeControlVariable sets the type, is rejected.
            if (_targetPropertyType != null && val.GetType().Equals(_targetPropertyType))
                return true;
            return false;
        }

        public void SetTargetProperty(object val)
        {
            if (CheckValue(val))
                TargetProperty = val;
        }

        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;

            _propertyValue = startPropertyValue;

            _dd.SetValue(_propertyValue, _targetPropertyType, true);
        }
    }
}
