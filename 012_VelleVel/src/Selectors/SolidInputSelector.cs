/*
 * Loops on InputJig.SelectObject until it is stopped and passes each accepted pick to
 * ResultHandle. Unlike PrimitiveInputSelector, it always highlights and applies no geometry mask.
 * It ends on Cancel, or when AllowObjectTypeId is set and the picked object is not of that type.
 */
using System;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using VelleVel.Resources;
namespace VelleVel.Selectors
{
    internal class SolidInputSelector : InputSelector<McObjectId>
    {
        private InputJig m_inputJig;
        private bool m_isStop = false;
        /// <summary>
        /// Guid.Empty means any object type is accepted.
        /// </summary>
        public Guid AllowObjectTypeId
        {
            get; set;
        }
        public override void Start()
        {
            try
            {
                m_inputJig = new InputJig { For3d = true, AutoHighlight = true };
                m_inputJig.MouseMove += MouseMoveHandle;
                m_inputJig.SetCommands(this.Commands);
                m_isStop = false;
                while (!m_isStop)
                {
                    var ir = m_inputJig.SelectObject(this.HintConsole);
                    // && binds tighter than ||, so the test is (type set and mismatched) or
                    // Cancel. Either case stops without calling ResultHandle, so the base never
                    // sees that pick.
                    if (this.AllowObjectTypeId != Guid.Empty && !ir.ObjectId.IdentifiesObjectOfTypeID(this.AllowObjectTypeId) || ir.Result == InputResult.ResultCode.Cancel)
                    {
                        this.Stop();
                        break;
                    }
                    // The command id is read only for picks that passed the check above.
                    var command_id = m_inputJig.GetCommand().CommandID;
                    this.ResultHandle(ir.Result, ir.ObjectId, command_id);
                }
            }
            finally
            {
                m_inputJig.Dispose();
                m_inputJig = null;
            }
        }
        public override void Stop()
        {
            m_isStop = true;
            if (m_inputJig != null)
            {
                m_inputJig.Terminate();
            }
        }
    }
}
