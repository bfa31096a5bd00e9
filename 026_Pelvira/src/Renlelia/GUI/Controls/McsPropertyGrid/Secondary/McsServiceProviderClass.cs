/*
 * Hands out the same editor service, bound to the given drop-down and owner form, for every
 * service request.
 */
using System;
using System.Windows.Forms;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Secondary
{
    internal class McsServiceProviderClass : IServiceProvider
    {
        private McsDropDown _controlDropDown;
        private McsEditorService _service;

        public McsServiceProviderClass(McsDropDown control, Form owner)
        {
            _controlDropDown = control;
            _service = new McsEditorService(control, owner);
        }

        public object GetService(Type serviceType)
        {
            // serviceType is ignored, so every request gets the editor service.
            return _service;
        }
    }
}
