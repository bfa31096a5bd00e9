using VelleVel.DependencyInjection;
using VelleVel.Dialogs.DialogConfiguration;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Mc3D;
using Pelvira.Runtime;

using BelneNor;

using System.Threading;




namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Класс - инициализатор сборки.
    /// </summary>
    public class Initializator : IExtensionApplication
    {
        /// <summary>
        /// Метод вызывается при загрузке сборки.
        /// </summary>
        public void Initialize()
        {
            //default PelviRa culture info
            var pelviRaCulture = McContext.GetCulture();
            // The UI culture is taken from PelviRa before anything else runs, so resource strings
            // loaded on this thread match the host's language.
            Thread.CurrentThread.CurrentUICulture = pelviRaCulture;

            // This runs before the commands are registered. A failure is only logged, and loading
            // still continues.
            CheckC3DCore();

            // This must stay before the DI container setup, since the command handlers are bound
            // here by name.
            RegisterCommands();// Регистрация команд в окружении PelviRa


            //setup DI container

            ServiceProvider.SetUp<DIModule>();

            
            // теги контролов не локализовываются в одном файле с макросами.
            DialogConfiguration.IsVisible = true;

            // The option is read from the Nano3d section. Any nonzero value turns grips on, and a
            // missing option gives 0, which leaves them off.
            SmGlobals.GRIP_POINTS_ON_FEATURES = McContext.GetIntOption("GripPointsOnFeatures", 0, "Nano3d") != 0;
        }

        /// <summary>
        /// Метод вызывается при выгрузке сборки.
        /// </summary>
        public void Terminate() { }

        /// <summary>
        /// Проверяет работоспособность NetC3D внутри сборки, т.е. доступ между сборкой и ядром
        /// </summary>
        private static void CheckC3DCore()
        {

            // Stays false unless the test box comes back with exactly the requested sizes.
            bool isOk = false;
            try
            {
                // A 300 x 200 x 100 box built through NetC3D shows whether calls across the
                // assembly and kernel boundary work.
                MbSolid box = SmTests.MakeBox(300, 200, 100);

                if (box != null)
                {
                    MbCube cube = box.cube;
                    // The bounding cube must report exactly 300, 200 and 100 for the kernel to
                    // count as working.
                    if (cube.lengthX == 300 && cube.lengthY == 200 && cube.lengthZ == 100)
                    {
                        isOk = true;
                    }
                }
            }
            catch
            {
                // Any exception, including a failure to load the native kernel, counts as a failed
                // check and is not rethrown.
                isOk = false;
            }

            if (isOk)
            {
                McContext.DebugOutputMessage("NetC3D OK");

            }
            else
            {
                // Only this message reports the failure.
                McContext.DebugOutputMessage("NetC3D ERR", McContext.DebugMessageTypeEnum.Error, true);
            }
        }

        /// <summary>
        /// Регистрация команд в окружении PelviRa
        /// </summary>
        private static void RegisterCommands()
        {
            // Every command is registered with the same flags. The first argument is the name the
            // user types.
            var flags = CommandFlags.None;
   

            //1
            McContext.RegisterCommand("smbead", SmCommands.CreateBead, flags);
            //2
            McContext.RegisterCommand("smbend", SmCommands.CreateBend, flags);
            //3
            McContext.RegisterCommand("smcorner", SmCommands.CreateCloseCorner, flags);
            //4
            McContext.RegisterCommand("smcreate", SmCommands.CreateSheetSolid, flags);
            //5
            McContext.RegisterCommand("smedge", SmCommands.CreateBendByEdge, flags);
            //6
            McContext.RegisterCommand("smhole", SmCommands.CreateHole, flags);
            //7
            McContext.RegisterCommand("smjalousie", SmCommands.CreateJalousie, flags);
            //8
            McContext.RegisterCommand("smjog", SmCommands.CreateJog, flags);
            //9
            McContext.RegisterCommand("smjointbend", SmCommands.CreateJointBend, flags);
            //10
            McContext.RegisterCommand("smoverseg", SmCommands.CreateBendOverSegment, flags);
            //11
            McContext.RegisterCommand("smplate", SmCommands.CreatePlate, flags);
            //12
            McContext.RegisterCommand("smflatten", SmCommands.CreateReamer, flags);
            //13
            McContext.RegisterCommand("smrib", SmCommands.CreateRib, flags);
            //14
            McContext.RegisterCommand("smshell", SmCommands.CreateRuledSolid, flags);
                //А14
            McContext.RegisterCommand("smruledshell", SmCommands.CreateRuledLineSolid, flags);
            //15
            McContext.RegisterCommand("smstamp", SmCommands.CreateStamp, flags);
            //16
            McContext.RegisterCommand("smunbend", SmCommands.CreateUnbend, flags);
            //17
            McContext.RegisterCommand("smflanging", SmCommands.CreateBendByEdges, flags);
            //18
            McContext.RegisterCommand("smcurling", SmCommands.CreateCurling, flags);
            //19
            McContext.RegisterCommand("smjumper", SmCommands.CreateJumper, flags);
        }
    }
}
