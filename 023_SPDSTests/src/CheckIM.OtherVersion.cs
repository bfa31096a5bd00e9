/*
 * Registers, for each listed check, a pair of commands that run it and then judge its result by
 * the text it leaves in the console window. The register command builds a "_START" and an
 * "_ANALYZE" name per check and binds them to RunTestCommand and AnalyzeTestResult. The start
 * command clears every console found for the current platform and executes the check. The analyze
 * command then scans those consoles for the check's success marker. Both rely on GetAppType, so on
 * an unrecognized platform neither does anything, and a check's start command must run before its
 * analyze command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Geometry;
using TestTool;
using static TestTool.Test;

namespace SPDSTests
{
    /// <summary>
    /// Holds no state; every method works only from its arguments and McContext.
    /// </summary>
    class CheckIM
    {
        const String TEST_COMMAND_PREFIX = "T_";
        const String TEST_COMMAND_START_POSTFIX = "_START";
        const String TEST_COMMAND_ANALYZE_POSTFIX = "_ANALYZE";

        [CommandMethod("T_CHECK_IM_TEST_REGISTER_COMMANDS", CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.NoPrefix)]
        public void T_CHECK_IM_TEST_REGISTER_COMMANDS()
        {
            try
            {
                // Each entry is both the bare command executed by the start command and the text
                // searched for by the analyze command.
                foreach (String command in new List<string>() {
                    "CHECK_IM_TEST_ACTIVATE_TAB",
                    "CHECK_IM_TEST_ADD_FOLDER_BY_BUTTON",
                    "CHECK_IM_TEST_ADD_RULE_BY_BUTTON",
                    "CHECK_IM_TEST_DELETE_BY_BUTTON",
                    "CHECK_IM_TEST_READ_RULES_FROM_FILE",
                    "CHECK_IM_TEST_WRITE_RULES_TO_FILE",
                    "CHECK_IM_TEST_MIN_DISTANCE",
                    "CHECK_IM_TEST_MAX_DISTANCE",
                    "CHECK_IM_TEST_DISTANCE_BETWEEN_OBJECTS",
                    "CHECK_IM_TEST_POINT_ON_LINE",
                    "CHECK_IM_TEST_OBJECT_POINT_IN_OBJECT",
                    "CHECK_IM_TEST_OBJECTS_EXIST",
                    "CHECK_IM_TEST_OBJECTS_INTERSECTION",
                    "CHECK_IM_TEST_OBJECTS_TOUCH",
                    "CHECK_IM_TEST_OBJECTS_FULL_INCLUSION",
                    "CHECK_IM_TEST_OBJECT_POINT_PROJECTION_IN_OBJECT_PROJECTION",
                    "CHECK_IM_TEST_OBJECT_PROJECTIONS_INTERSECTION",
                    "CHECK_IM_TEST_OBJECT_PROJECTION_FULL_INCLUSION_IN_OBJECT_PROJECTION",
                    "CHECK_IM_TEST_GROUP_ATTRIBUTE_SUM",
                    "CHECK_IM_TEST_GROUP_AREA",
                    "CHECK_IM_TEST_OBJECTS_COUNT_IN_GROUP",
                    "CHECK_IM_TEST_VALUE_OF_NUMERIC_ATTRIBUTE",
                    "CHECK_IM_TEST_VALUE_OF_STRING_ATTRIBUTE",
                    "CHECK_IM_TEST_ANGLE_BETWEEN_OBJECTS_AXES",
                    "CHECK_IM_TEST_DISTANCE_BETWEEN_OBJECTS_AXES",
                    "CHECK_IM_TEST_OBJECTS_DUPLICATE",
                    "CHECK_IM_TEST_ATTRIBUTE_NUMBERING_SEQUENCE_CORRECT",
                    "CHECK_IM_TEST_ATTRIBUTE_NUMBERING_SEQUENCE_INCORRECT",
                    "CHECK_IM_TEST_OBJECTS_INCLUSION_IN_VOLUME",
                    "CHECK_IM_TEST_REL_CONTAINED_IN",
                    "CHECK_IM_TEST_SELECT"
                })
                {
                    // A foreach variable is a fresh variable on each iteration, so every delegate
                    // captures its own check name rather than the last one.
                    CommandDelegate deleg = delegate () { RunTestCommand(command); };
                    CommandDelegate analyze = delegate () { AnalyzeTestResult(command); };
                    CommandFlags flags = CommandFlags.Session | CommandFlags.NoHistory | CommandFlags.NoPrefix;

                    // For example "CHECK_IM_TEST_SELECT" yields "T_CHECK_IM_TEST_SELECT_START"
                    // here and "T_CHECK_IM_TEST_SELECT_ANALYZE" on the next line.
                    McContext.RegisterCommand($"{TEST_COMMAND_PREFIX}{command}{TEST_COMMAND_START_POSTFIX}", deleg, flags);
                    McContext.RegisterCommand($"{TEST_COMMAND_PREFIX}{command}{TEST_COMMAND_ANALYZE_POSTFIX}", analyze, flags);
                }

                // Executed by name only after every wrapper pair above has been registered.
                McContext.ExecuteCommand("CHECK_IM_TEST_REGISTER_COMMANDS");
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            // Sits outside the try, so success is reported even when registration threw and the
            // exception was only logged.
            TestTool.Test.testSuccess();
        }

        /// <summary>
        /// Maps McContext.PlatformID to the kind value passed to CommandLine.getHandleConsole: 1 or
        /// 2 for the two recognized IDs, and -1 for any other ID or if reading the ID throws.
        /// </summary>
        private int GetAppType()
        {
            int appType = -1;
            try
            {
                if ((int)McContext.PlatformID == 0x00004000)
                {
                    appType = 1;
                }
                else if ((int)McContext.PlatformID == 0x00001000)
                {
                    appType = 2;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }

            return appType;
        }

        private void RunTestCommand(string testCommand)
        {
            try
            {
                // Any value not above zero is treated as an unsupported platform, and the check is
                // skipped without a message.
                int appType = GetAppType();
                if (appType > 0)
                {
                    foreach (System.IntPtr handleConsole in CommandLine.getHandleConsole(McContext.MainWindowHandle, appType))
                    {
                        // Clearing first means the later text search sees only output written
                        // after this point.
                        CommandLine.clearTextConsole(handleConsole);
                    }
                    McContext.TestExecuteCommand(testCommand, string.Empty);
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Reports success at most once, stopping at the first console whose text holds the check
        /// name followed by ":1". With no match nothing is reported, so a failure shows only as a
        /// missing success signal.
        /// </summary>
        private void AnalyzeTestResult(string testCommand)
        {
            try
            {
                int appType = GetAppType();
                if (appType > 0)
                {
                    foreach (System.IntPtr handleConsole in CommandLine.getHandleConsole(McContext.MainWindowHandle, appType))
                    {
                        // For "CHECK_IM_TEST_SELECT" the searched text is
                        // "CHECK_IM_TEST_SELECT:1".
                        if (CommandLine.getTextConsole(handleConsole).Contains($"{testCommand}:1"))
                        {
                            TestTool.Test.testSuccess();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }
    }
}
