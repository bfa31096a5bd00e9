/*
 * Runs a 3D entity pick loop on an InputJig until Stop is called. Each pick's result code, object
 * id and current command id go to the base ResultHandle. Start owns the jig: it is created on
 * entry and disposed in finally, so Stop can only interrupt a running Start. HightLight is copied
 * into the jig's AutoHighlight when Start begins.
 */
using Pelvira;
using Pelvira.Constants;
using Pelvira.Services;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using VelleVel.Resources;
namespace VelleVel.Selectors
{
    internal class PrimitiveInputSelector : InputSelector<McObjectId>
    {
        /// <summary>
        /// Non-null only while Start runs, which is what Stop checks before calling Terminate.
        /// </summary>
        private InputJig m_inputJig;
        /// <summary>
        /// Start resets this to false; Stop sets it to true so the loop exits at its next check.
        /// </summary>
        private bool m_isStop = false;

        public PrimitiveInputSelector()
            : base()
        {
            HightLight = true;
        }

        private bool hightLight;
        public bool HightLight
        {
          get { return hightLight; }
          set { hightLight = value; }
        }

        public override void Start()
        {
            try
            {
                m_inputJig = new InputJig { For3d = true, AutoHighlight = HightLight };
                m_inputJig.MouseMove += MouseMoveHandle;
                m_inputJig.SetCommands(this.Commands);
                m_isStop = false;
                while (!m_isStop)
                {
                    // The unchecked cast passes AllowGeometry's bit pattern as uint without an
                    // overflow check.
                    var ir = m_inputJig.GetEntity(HintConsole,unchecked((uint)this.AllowGeometry));
                    var command_id = m_inputJig.GetCommand().CommandID;
                    this.ResultHandle(ir.Result, ir.ObjectId, command_id);
                }
            }
            finally
            {
                // Runs even if a result handler throws, so the jig never outlives Start.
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
