/*
 * Prepares the plug-in when it is loaded. Initialize first sets the thread's UI culture, then
 * test-builds a box in the C3D kernel and logs the result, then registers the sheet-metal command
 * names, and finally sets up dependency injection and marks the dialog configuration visible. The
 * steps run in that fixed order, so commands are registered before the service provider is set up.
 * Terminate does nothing.
 */
using VelleVel.DependencyInjection;
using VelleVel.Properties;
using VelleVel.Resources;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using BelneNor;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using static Pelvira.AplicationServices.McContext;

namespace VelleVel
{
    public class Initializator : IExtensionApplication
    {
       
        public void Initialize()
        {
            CultureInfo cl = GetCulture();
            // The culture is applied to the current thread before anything else, so resource
            // strings looked up later on this thread are resolved for that culture.
            Thread.CurrentThread.CurrentUICulture = cl;

            // A failed kernel check only logs an error; command registration and the rest of
            // initialization still go ahead.
            CheckC3DCore();
            RegisterCommands();

            // SetUp<DIModule> configures the shared service provider from the registrations in
            // DIModule.
            ServiceProvider.SetUp<DIModule>();

            VelleVel.Properties.DialogConfiguration.IsVisible = true;
        }

        public void Terminate()
        {

        }

        private static void CheckC3DCore()
        {
            // Stays false unless the box is built and reports the expected sizes.
            bool bWorked = false;

            try
            {
                // Builds a 300 x 200 x 100 box and compares its cube's three lengths with those
                // sizes; a null solid, any mismatch or any exception leads to the "NetC3D ERR"
                // message.
                MbSolid sol = SmTests.MakeBox(300, 200, 100);
                if (null != sol)
                {
                    MbCube cube = sol.cube;
                    if (cube.lengthX == 300 && cube.lengthY == 200 && cube.lengthZ == 100)
                    {
                        bWorked = true;
                    }
                    
                }
            }
            catch
            {
                bWorked = false;
            }

            if (bWorked)
                DebugOutputMessage("NetC3D OK", DebugMessageTypeEnum.Debug, true);
            else
            {
                DebugOutputMessage("NetC3D ERR", DebugMessageTypeEnum.Error, true);
            }
        }

        private static void RegisterCommands()
        {
            // Every command is registered with the same flags, CommandFlags.None.
            CommandFlags nCommandFlags = CommandFlags.None;

            // Each call binds a command name typed by the user to a static handler in SmCommands;
            // names do not always mirror the handler, e.g. "smflatten" runs CreateReamer and
            // "smshell" runs CreateRuledSolid.
            RegisterCommand("smbead", SmCommands.CreateBead, nCommandFlags);
            RegisterCommand("smbend", SmCommands.CreateBend, nCommandFlags);
            RegisterCommand("smcorner", SmCommands.CreateCloseCorner, nCommandFlags);
            RegisterCommand("smcreate", SmCommands.CreateSheetSolid, nCommandFlags);
            RegisterCommand("smedge", SmCommands.CreateBendByEdge, nCommandFlags);
            RegisterCommand("smhole", SmCommands.CreateHole, nCommandFlags);
            RegisterCommand("smjalousie", SmCommands.CreateJalousie, nCommandFlags);
            RegisterCommand("smjog", SmCommands.CreateJog, nCommandFlags);
            RegisterCommand("smjointbend", SmCommands.CreateJointBend, nCommandFlags);
            RegisterCommand("smoverseg", SmCommands.CreateBendOverSegment, nCommandFlags);
            RegisterCommand("smplate", SmCommands.CreatePlate, nCommandFlags);
            RegisterCommand("smflatten", SmCommands.CreateReamer, nCommandFlags);
            RegisterCommand("smrib", SmCommands.CreateRib, nCommandFlags);
            RegisterCommand("smshell", SmCommands.CreateRuledSolid, nCommandFlags);
            RegisterCommand("smruledshell", SmCommands.CreateRuledLineSolid, nCommandFlags);
            RegisterCommand("smstamp", SmCommands.CreateStamp, nCommandFlags);
            RegisterCommand("smunbend", SmCommands.CreateUnbend, nCommandFlags);
            RegisterCommand("smflanging", SmCommands.CreateBendByEdges, nCommandFlags);
            RegisterCommand("smcurling", SmCommands.CreateCurling, nCommandFlags);
            RegisterCommand("smjumper", SmCommands.CreateJumper, nCommandFlags);
        }
    }
}
