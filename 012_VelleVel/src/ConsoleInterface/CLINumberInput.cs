/*
 * Reads a NumberElement value as typed text, with a Cancel command offered beside the prompt. It
 * keeps asking until the element accepts the input. Cancel or empty input restores the value read
 * before the prompt. The jig is disposed and cleared in finally, so Terminate only reaches a live
 * prompt.
 */
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using VelleVel.Resources;

namespace VelleVel.ConsoleInterface
{
    class CLINumberInput : CLIControllerBase
    {
        private readonly NumberElement m_parameter;

        private InputJig m_jig = null;

        public CLINumberInput(NumberElement parameter)
        {
            m_parameter = parameter;
        }

        public override void Terminate()
        {
            if (m_jig != null)
            {
                m_jig.Terminate();
            }
        }

        protected override void Run()
        {
            try
            {
                m_jig = new InputJig();

                var inputValue = m_parameter.Value;

                m_jig.BuildCommand(-1, -1).Add((int)(CommonID.Cancel), Strings.command_cancel).Complete();

                while (true)
                {
                    m_jig.GetText($"{Strings.console_presentValue} {m_parameter.Value}");

                    var inputCommandID = m_jig.GetCommand();
                    // Only the Cancel command or an empty string ends the loop without a check,
                    // and both restore inputValue.
                    if (inputCommandID.CommandID == (int)CommonID.Cancel || inputCommandID.UserInput == string.Empty) 
                    {
                        m_parameter.Value = inputValue;
                        return;
                    }
                    // The text is written straight into Value, and the element's Error after the
                    // write decides whether the loop ends. After a rejected write the error is
                    // shown as a notification, and the next prompt shows whatever Value then
                    // holds.
                    m_parameter.Value = inputCommandID.UserInput;
                    if (string.IsNullOrEmpty(m_parameter.Error))
                        return;

                    McContext.ShowNotification(m_parameter.Error);
                }
            }
            finally
            {
                m_jig.Dispose();
                m_jig = null;
            }
        }
    }

}
