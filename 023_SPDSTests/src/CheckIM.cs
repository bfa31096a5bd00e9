/*
 * Registers two commands for each check name in a fixed list. The START command clears the
 * command-line console windows and runs the named check. The ANALYZE command scans those windows
 * for "<name>:1" and reports success when it finds it. Both find the consoles through
 * TestTool.CommandLine with the type returned by GetAppType, and both do nothing unless the
 * platform is Spds or Cad21. START clears the consoles before running, so an ANALYZE that follows
 * it scans only text written since that clear.
 */
using System;
using System.Collections.Generic;
using Pelvira.ApplicationServices;
using Pelvira.Runtime;
using System.Windows;
using TestTool;
using Pelvira.AplicationServices;
using Pelvira;
using McAppePlatformID = Pelvira.PlatformID;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using System.Linq;

namespace SPDSTests
{
    /// <summary>
    /// Класс, реализующий проверки проверок интеграционных моделей
    /// </summary>
    class CheckIM
    {
        /// <summary>
        /// Префикс для тестовых команд
        /// </summary>
        private const string TEST_COMMAND_PREFIX = "T_";
        /// <summary>
        /// Постфикс для тестовых команд запуска тестируемых команд
        /// </summary>
        private const string TEST_COMMAND_START_POSTFIX = "_START";
        /// <summary>
        /// Постфикс для тестовых команд, запускающих анализ результата
        /// </summary>
        private const string TEST_COMMAND_ANALYZE_POSTFIX = "_ANALYZE";

        /// <summary>
        /// Команда регистрации тестовых команд
        /// </summary>
        [CommandMethod("T_CHECK_IM_TEST_REGISTER_COMMANDS", CommandFlags.Modal
                | CommandFlags.Session)]
        public void T_CHECK_IM_TEST_REGISTER_COMMANDS()
        {
            try
            {
                // These flags are shared by every registered pair of commands.
                const CommandFlags commandFlagsEx = CommandFlags.Modal | CommandFlags.NoHistory;

                // Each name yields two commands: CHECK_IM_TEST_SELECT gives
                // T_CHECK_IM_TEST_SELECT_START and T_CHECK_IM_TEST_SELECT_ANALYZE.
                var commandNames = new List<string>()
                {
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
                };

                foreach (var command in commandNames)
                {
                    // The foreach variable is fresh on each iteration in C# 5 and later, so every
                    // delegate keeps its own command name.
                    CommandDelegate runCommand = () => RunTestCommand(command);
                    CommandDelegate analyzeTestResult = () => AnalyzeTestResult(command);

                    McContext.RegisterCommand(TEST_COMMAND_PREFIX + command + TEST_COMMAND_START_POSTFIX,
                        runCommand,
                        commandFlagsEx
                        );
                    McContext.RegisterCommand(TEST_COMMAND_PREFIX + command + TEST_COMMAND_ANALYZE_POSTFIX,
                        analyzeTestResult,
                        commandFlagsEx
                        );
                }               
                // Runs the command without the T_ prefix after every pair has been registered.
                McContext.ExecuteCommand("CHECK_IM_TEST_REGISTER_COMMANDS");
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            // This call is outside the try, so success is reported even when registration threw
            // and only a debug message was written.
            TestTool.Test.testSuccess();
        }

        /// <summary>
        /// Метод получения типа приложения
        /// </summary>
        private int GetAppType()
        {
            // -1 is kept for any other platform, or when reading PlatformID throws; callers
            // proceed only on positive values.
            int appType = -1;
            try
            {
                if (McContext.PlatformID == McAppePlatformID.Spds)
                {
                    appType = 1;
                }
                else if (McContext.PlatformID == McAppePlatformID.Cad21)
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

        /// <summary>
        /// Метод очистки консоли после получения окна консоли и запуска программы с помощью TestExecuteCommand
        /// </summary>
        /// <param name="testCommand">Тестируемая команда</param>
        private void RunTestCommand(string testCommand)
        {
            try
            {
                int appType = GetAppType();
                // With an unknown platform, nothing is cleared or run.
                if (appType > 0)
                {
                    var wincons = TestTool.CommandLine.getHandleConsole(McContext.MainWindowHandle, appType);

                    // Each console found is cleared before the check starts, so earlier "<name>:1"
                    // text cannot satisfy a later ANALYZE scan.
                    foreach (var winconsitem in wincons)
                    {
                        TestTool.CommandLine.clearTextConsole(winconsitem);
                    }

                    // The check runs with an empty parameter string.
                    McContext.TestExecuteCommand(testCommand, string.Empty);
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Метод анализа результата команды
        /// </summary>
        /// <param name="testCommand">Тестируемая команда</param>
        private void AnalyzeTestResult(string testCommand)
        {
            try
            {
                int appType = GetAppType();
                if (appType > 0)
                {
                    var wincons = TestTool.CommandLine.getHandleConsole(McContext.MainWindowHandle, appType);

                    foreach (var winconsitem in wincons)
                    {
                        var textValue = TestTool.CommandLine.getTextConsole(winconsitem);
                        // Success needs the exact substring "<name>:1", e.g.
                        // "CHECK_IM_TEST_SELECT:1". The first matching console ends the scan, and
                        // if no console matches, nothing is reported.
                        if (textValue.Contains(testCommand + ":1"))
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
