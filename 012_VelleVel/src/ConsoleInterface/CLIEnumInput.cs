/*
 * Lets the user pick one value of an EnumElement from a command-line list. Run opens an InputJig
 * with the commands from BuildCommandLine and waits in GetPoint. On a normal result it stores the
 * value of the entry whose CommandID was chosen. Any other result writes back the value read
 * before the prompt. The jig is disposed and the field cleared in finally, so Terminate only
 * reaches a live prompt.
 */
using System.Linq;
using System.Text;
using Pelvira.DatabaseServices;
using VelleVel.Resources;

namespace VelleVel.ConsoleInterface
{
    class CLIEnumInput : CLIControllerBase
    {
        private readonly EnumElement m_parameter;

        private InputJig m_jig = null;

        public CLIEnumInput(EnumElement parameter)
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

                var result = m_jig.GetPoint(Strings.console_presentValue);
                if (result.Result == InputResult.ResultCode.Normal)
                {
                    var inputCommandID = m_jig.GetCommand().CommandID;

                    // First throws when no entry carries the chosen ID, so every offered command
                    // must come from EnumElementInfos.
                    m_parameter.Value = m_parameter.EnumElementInfos.First(x => x.CommandID == inputCommandID).Value;
                }
                else
                {
                    m_parameter.Value = inputValue;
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
            // Each entry repeats LocalName in both name slots, e.g. "5/Steel/Steel;" for an entry
            // with CommandID 5.
            StringBuilder commandLineBuilder = new StringBuilder("2;" + "-1;" + (m_parameter.CommandIdOfSelectedEnumValue).ToString() + ";");

            foreach (var info in m_parameter.EnumElementInfos)
                commandLineBuilder.Append($"{info.CommandID}/{info.LocalName}/{info.LocalName};");

            return commandLineBuilder.ToString();
        }

    }

}
