using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelvira.Runtime;

namespace Pelvira
{
    /// <summary>Host CAD platforms the application runs on.</summary>
    public enum PlatformID
    {
        Cad21 = 0,
        ACAD = 1,
        BimTeam = 2,
        Spds = 3,
        mcPlatformMC2019 = 4,
        Gstarcad = 5, // the platform 025's IFC panel names
    }

    /// <summary>Configurations of the application (flags).</summary>
    [Flags]
    public enum ConfigurationID
    {
        None = 0,
        BricsCAD = 0x1,
        ZwCAD = 0x2,
        BimOnline = 0x4,
        BimOnlyIFC = 0x8,
        DocumentBasedInterface = 0x10,
        Win32DMC = 0x20,
    }

    /// <summary>
    /// The application product the API runs in. Bit 0 is left to the licensed-module bits of
    /// McContext.AppIDType.
    /// </summary>
    public enum ApplicationID
    {
        PELVIRA = 0,
        Specification = 2,
        BimTeam = 4,
        mcApplicationSapr = 6,
    }

    /// <summary>Body of a command registered with McContext.RegisterCommand.</summary>
    public delegate void CommandDelegate();
    /// <summary>Answers whether a registered command is available now.</summary>
    public delegate bool IsCmdEnabledDelegate();
    /// <summary>Answers whether a registered command shows as checked.</summary>
    public delegate bool IsCmdCheckedDelegate();
}

namespace Pelvira.AplicationServices
{
    /// <summary>
    /// The application side of McContext: the command table that plug-ins fill through
    /// RegisterCommand (and CNetLoader from [CommandMethod]) and that the command line runs through
    /// ExecuteCommand, and the messages, which go to standard output as on the command line.
    /// </summary>
    public static partial class McContext
    {
        internal sealed class RegisteredCommand
        {
            internal string Name;
            internal CommandDelegate Execute;
            internal IsCmdEnabledDelegate IsEnabled;
            internal IsCmdCheckedDelegate IsChecked;
            internal CommandFlags Flags;
        }

        // Command names match without regard to case, as on the application's command line.
        internal static readonly Dictionary<string, RegisteredCommand> s_commands = new Dictionary<string, RegisteredCommand>(StringComparer.OrdinalIgnoreCase);

        // Commands in progress (a command may run another).
        internal static int s_runningCommands;

        /// <summary>The answer the command line gives a name that no command has.</summary>
        public const string UnknownCommandMessage = "Unknown command \"{0}\".";

        /// <summary>
        /// Registers (or replaces) a command of the command line under CommandName.
        /// </summary>
        public static void RegisterCommand(string CommandName, CommandDelegate ExecuteCallback, IsCmdEnabledDelegate IsEnabledcallback, IsCmdCheckedDelegate IsCheckedCallback, CommandFlags Flags)
        {
            if (string.IsNullOrWhiteSpace(CommandName) || ExecuteCallback == null)
                throw new ArgumentException("A command needs a name and a callback.");
            s_commands[CommandName.Trim()] = new RegisteredCommand { Name = CommandName.Trim(), Execute = ExecuteCallback, IsEnabled = IsEnabledcallback, IsChecked = IsCheckedCallback, Flags = Flags };
        }

        /// <summary>Names of the registered commands, in registration order.</summary>
        public static IList<string> GetCommandNames()
        {
            return s_commands.Values.Select(c => c.Name).ToList();
        }

        /// <summary>
        /// Runs the command line cmd: its first word names the command (case does not matter). A
        /// name no command has gets the command line's unknown-command answer. The second argument
        /// (run in the background) makes no difference here: commands run at once.
        /// </summary>
        public static void ExecuteCommand(string cmd, bool bAsync)
        {
            string name = (cmd ?? "").Trim().Split(new[] { ' ' }, 2)[0];
            if (name.Length == 0)
                return;
            if (!s_commands.TryGetValue(name, out RegisteredCommand command))
            {
                Console.WriteLine(UnknownCommandMessage, name);
                return;
            }
            if (command.IsEnabled != null && !command.IsEnabled())
                return;
            GlobalEvents.FireCommandStart(command.Name);
            s_runningCommands++;
            try
            {
                command.Execute();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ShowNotification(e.InnerException.Message);
            }
            catch (Exception e)
            {
                ShowNotification(e.Message);
            }
            finally
            {
                s_runningCommands--;
                GlobalEvents.FireCommandEnded(command.Name);
            }
        }

        /// <summary>
        /// Runs a command in testing mode with its prompt answers (key=value pairs, comma
        /// separated) held in TestCommandInput while it runs.
        /// </summary>
        public static void TestExecuteCommand(string cmd, string input)
        {
            string previous = TestCommandInput;
            TestCommandInput = input;
            PushTestingMode(true);
            try
            {
                ExecuteCommand(cmd, false);
            }
            finally
            {
                PopTestingMode();
                TestCommandInput = previous;
            }
        }

        /// <summary>The prompt answers of the command that TestExecuteCommand runs, else null.</summary>
        public static string TestCommandInput { get; private set; }

        public static void ShowNotification(string message)
        {
            Console.WriteLine(message);
        }

        public static void PopupNotification(string message)
        {
            Console.WriteLine(message);
        }

        public static void PopupWarning(string message)
        {
            Console.WriteLine(message);
        }

        public static void DebugOutputMessage(string message, DebugMessageTypeEnum typeMessage, bool HideCallPoint)
        {
            Console.WriteLine(typeMessage == DebugMessageTypeEnum.Simple ? message : typeMessage + ": " + message);
        }

        public static void DebugOutputMessage(Exception ex)
        {
            DebugOutputMessage(ex.ToString(), DebugMessageTypeEnum.Simple, false);
        }

        public static CultureInfo GetCulture()
        {
            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Hands an object to the application for a reply. The stand-in application answers
        /// nothing (null), so no request it serves, licence queries included, is granted.
        /// </summary>
        public static object SendObject(object obj)
        {
            return null;
        }

        public static PlatformID PlatformID { get; set; } = PlatformID.Cad21;

        public static ConfigurationID ConfigurationID { get; set; }

        /// <summary>The product the application runs as.</summary>
        public static ApplicationID ApplicationID { get; set; } = ApplicationID.PELVIRA;

        /// <summary>Bits of ApplicationID that name licensed modules.</summary>
        public static class AppIDType
        {
            public const ApplicationID Platinum3dsm = (ApplicationID)1;
        }

        /// <summary>The application's name, as the message boxes of the plug-ins title themselves.</summary>
        public static string ApplicationName(AppNameType type = AppNameType.Full)
        {
            return type == AppNameType.Short ? "Pelvira" : "Pelvira " + ApplicationID;
        }

        public static System.Drawing.Icon MainIcon
        {
            get { return System.Drawing.SystemIcons.Application; }
        }

        /// <summary>A directory of the application's data: a folder of that name beside the application.</summary>
        public static string GetDataPath(DataPathType type)
        {
            // The application's registry key (the root its modules' keys go under); every other kind is a
            // folder beside the application (made as an installed application has it), ending in a separator.
            if (type == DataPathType.DATA_REG_PATH || type == DataPathType.FSRootPath || type == DataPathType.Addins || type == DataPathType.User || type == DataPathType.MGD_Sys_Profile
                || type == DataPathType.Localize || type == DataPathType.System || type == DataPathType.DialogsDefaults)
                return @"Software\Pelvira";
            // The kinds that name a data file: the file beside the application.
            if (type == DataPathType.MGD_Xml_DefaultFloorings)
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultFloorings.xml");
            if (type == DataPathType.MGD_Dwg_RoomsFloorFinishConstructions)
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RoomsFloorFinishConstructions.dwg");
            return System.IO.Directory.CreateDirectory(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, type.ToString())).FullName + System.IO.Path.DirectorySeparatorChar;
        }

        /// <summary>Opens the help topic id; the stand-in application prints which topic was asked for.</summary>
        public static void CallHelp(string id, IntPtr parent)
        {
            Console.WriteLine("Help: " + id);
        }

        public static void CallHelp(string id)
        {
            CallHelp(id, IntPtr.Zero);
        }

        /// <summary>The application's toolbar icons; the stand-in has none, so the list is empty.</summary>
        public static ImageList GetImageList(bool enabled)
        {
            return new ImageList();
        }
    }
}
