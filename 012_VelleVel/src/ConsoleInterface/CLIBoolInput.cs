/*
 * Lets the user set a BoolElement from the command line by choosing a yes or a no command. Run
 * opens an InputJig, gives it the command string from BuildCommandLine and waits in GetPoint. On a
 * normal result it writes true or false, depending on the chosen command ID. Any other outcome
 * leaves the value unchanged. Terminate can stop the prompt from outside while m_jig is set. The
 * finally block disposes the jig and clears the field, so a later Terminate does nothing.
 */
using System;
using System.Text;

using Pelvira.DatabaseServices;

using VelleVel.Resources;

namespace VelleVel.ConsoleInterface
{
    class CLIBoolInput : CLIControllerBase
    {
        private readonly BoolElement m_parameter;

        private InputJig m_jig = null;

        public CLIBoolInput(BoolElement parameter)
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

                var commandLine = BuildCommandLine();
                m_jig.SetCommands(commandLine);

                var result = m_jig.GetPoint(Strings.console_selectAnOption);
                if (result.Result == InputResult.ResultCode.Normal)
                {
                    var commandID = m_jig.GetCommand().CommandID;

                    // Only the two IDs built into the command string change the value. Any other
                    // ID returns without writing, and the finally block still disposes the jig.
                    if (commandID == (int)EnumCommun.True)
                        m_parameter.Value = true;
                    else if (commandID == (int)EnumCommun.False)
                        m_parameter.Value = false;
                    else
                        return;
                }

            }
            finally
            {
                m_jig.Dispose();
                m_jig = null;
            }
        }

        private string BuildCommandLine()
        {
            // Example: a Value of true gives
            // "2;{False};{True};{True}/{yes}/set;{False}/{no}/reset;", with the enum numbers and
            // localized words in the braces. The opposite value sits in the slot ahead of the
            // current one.
            var oppositeValueValue = !Convert.ToBoolean(m_parameter.Value);

            StringBuilder commandLineBuilder = new StringBuilder("2;");
            commandLineBuilder.Append($"{ValueToCommand(oppositeValueValue)};");
            commandLineBuilder.Append($"{ValueToCommand(m_parameter.Value)};");
            commandLineBuilder.Append($"{(int)EnumCommun.True}/{Strings.console_yes}/set;");
            commandLineBuilder.Append($"{(int)EnumCommun.False}/{Strings.console_no}/reset;");

            var commandLine = commandLineBuilder.ToString();

            return commandLine;
        }

        /// <summary>
        /// A value that is not a bool, null included, maps to -1 instead of either command ID.
        /// </summary>
        private int ValueToCommand(object value)
        {
            if (value is bool)
                return (bool)value ? (int)EnumCommun.True : (int)EnumCommun.False;
            return -1;

        }
    }

}
