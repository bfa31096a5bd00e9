/*
 * Runs a repeated 3D entity prompt through an InputJig and raises Select for each object picked.
 * The loop ends on cancel, on the finish keyword or after Terminate. Other selectors share one
 * instance and hook its Select event and mouse filter.
 */
using VelleVel.Resources;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace VelleVel.Selectors
{
    internal class ObjectSelector : NativeSelectorWrapper<InputResult>
    {
        private InputJig m_jig;
        private bool m_isTerminate;

        public ObjectSelector(EntityGeomType geometryType) : base(geometryType) { }

        public override void Terminate()
        {
            // The flag ends the loop once the current prompt returns; terminating the jig acts on
            // the prompt that is waiting.
            m_isTerminate = true;
            if (m_jig != null)
                m_jig.Terminate();
        }

        protected override void Run()
        {
            try
            {
                m_jig = new InputJig();
                m_jig.For3d = true;
                m_jig.Modeling3dMode = Pelvira.Mc3D.ModelingMode.ModelingMode_3D;
                m_jig.MouseMove = (s, e) =>
                {
                    UseFilter(e);
                };

                // Reset on every Run, so a Terminate call made before Run does not stop the new
                // loop.
                m_isTerminate = false;
                while (!m_isTerminate)
                {
                    // The command list is set again before every prompt.
                    m_jig.SetCommands(Commands);

                    var result = m_jig.GetEntity(HintConsole, (uint)GeometryType | 1u);
                    SmGlobals.RESULT_CODE = result.Result;
                    // Reflects only the latest prompt, so a cancel with no object clears it.
                    IsSelected = !result.ObjectId.IsNull;

                    if (IsExitLoop(result))
                        break;

                    if (IsReceivedObject(result))
                        OnSelect(result);
                }
            }
            finally
            {
                // Runs even when a Select handler throws, so the jig is always disposed and
                // cleared for Terminate.
                m_jig.Dispose();
                m_jig = null;
            }
        }

        private bool IsReceivedObject(InputResult inputResult)
        {
            return inputResult.Result == InputResult.ResultCode.SelectionCode && !inputResult.ObjectId.IsNull;
        }

        private bool IsExitLoop(InputResult inputResult)
        {
            return inputResult.Result == InputResult.ResultCode.Cancel
                   || inputResult.Result == InputResult.ResultCode.Keyword && m_jig.GetCommand().CommandID == EndCommandId;
        }
    }
}
