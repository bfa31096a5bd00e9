/*
 * A double-value editor whose on-screen control is an EditBoxWithButton, built from tb, the
 * value-getting delegate, this editor and an extra parameter.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;


namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class AlternativeDoubleMcsPropertyEditor : DoubleMcsPropertyEditor
    {
        private EditBoxWithButton mc;

        public AlternativeDoubleMcsPropertyEditor(GetNewDoubleValue getValueMethod,
            object additionalParametr, PropertyDescriptor property, int precision)
            : base(property, precision)
        {
            mc = new EditBoxWithButton(tb, getValueMethod, this, additionalParametr);
            // This is assigned after the base constructor has run, so the composite becomes the
            // editor's target control.
            this._targetPropertyControl = mc;
        }
    }
}
