/*
 * Lets UITypeEditors open drop-downs and dialogs: drop-down requests go to the McsDropDown given
 * at construction, and dialogs are shown modal to the owner form.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class McsEditorService : IWindowsFormsEditorService
    {
        private McsDropDown _controlDropDown;
        private Form _owner;

        public McsEditorService(McsDropDown control, Form owner)
        {
            _controlDropDown = control;
            _owner = owner;
        }

        public void CloseDropDown()
        {
            // With no drop-down, both drop-down calls do nothing.
            if (_controlDropDown != null)
                _controlDropDown.CloseControl();
        }

        public DialogResult ShowDialog(Form dialog)
        {
            return dialog.ShowDialog(_owner);
        }

        public void DropDownControl(Control control)
        {
            if (_controlDropDown != null)
                _controlDropDown.ShowControl(control);
        }
    }
}
