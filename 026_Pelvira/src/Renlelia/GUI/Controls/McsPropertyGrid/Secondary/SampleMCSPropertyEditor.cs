/*
 * Edits an object in place by hosting it in a standard PropertyGrid; after any grid edit, the
 * grid's selected object is passed back through TargetProperty.
 */
using System;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class SampleMcsPropertyEditor : McPropertyEditor
    {
        private PropertyGrid pg;

        public SampleMcsPropertyEditor()
        {
            pg = new PropertyGrid();
            _targetPropertyControl = pg;

            pg.PropertyValueChanged += propertyGrid_Changed;
        }

        private void propertyGrid_Changed(object sender, EventArgs e)
        {
            TargetProperty = pg.SelectedObject;
        }

        public override void InitializeControlVariable(object startPropertyValue, Type type)
        {
            _targetPropertyType = type;

            // The grid holds the start value itself, so edits change that instance directly.
            pg.SelectedObject = startPropertyValue;

            _propertyValue = startPropertyValue;
        }
    }
}
