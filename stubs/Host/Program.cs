// Stand-in for the CAD application itself: the program that hosts the managed layer and its
// plug-ins. It starts the host layer (HostMgd Application with one document over the in-memory
// Teigha database, 045's system variables, the Pelvira document), loads the plug-ins named in
// plugins.txt (or on the command line) through the project's own loaders (039's for Teigha.Runtime
// plug-ins, 032's CNetLoader for Pelvira.Runtime ones), and runs the commands typed at its prompt. Prompts of a command read the
// next input lines; messages go to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HostMgd.ApplicationServices;
using HostMgd.Native;
using Teigha.Runtime;

namespace Host
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            TextWriter output = HostConsole.Out;
            Application.DocumentManager.Add("");
            // 045's collection of the application's system variables is built once, at the start.
            SysVarMngr.Variables variables = SysVarMngr.SysVarObjects.Variables;
            Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc();
            EngineCommands.Register();

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            IEnumerable<string> plugins = args.Length > 0 ? args.Select(Path.GetFullPath)
                : File.ReadAllLines(Path.Combine(dir, "plugins.txt"))
                    .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
                    .Select(l => Path.Combine(dir, l));
            foreach (string plugin in plugins)
                Load(plugin, output);
            SideBar.Create();

            while (true)
            {
                output.Write("Command: ");
                output.Flush();
                string line = HostConsole.In.ReadLine();
                if (line == null)
                    break;
                string name = line.Trim();
                if (name.Length == 0)
                    continue;
                if (string.Equals(name, "QUIT", StringComparison.OrdinalIgnoreCase))
                    break;
                Run(name, output);
            }
            output.WriteLine();
            return 0;
        }

        /// <summary>
        /// NETLOAD: the Teigha loader glue and CNetLoader each initialize the plug-in's extension
        /// applications of their API and register its commands.
        /// </summary>
        private static void Load(string path, TextWriter output)
        {
            try
            {
                CommandTable.Load(path);
                Pelvira.AssemblyManaging.gpNetLoader.LoadDLL(path, out System.Reflection.Assembly assembly);
            }
            catch (System.Exception e)
            {
                output.WriteLine("Cannot load \"{0}\": {1}", path, e);
            }
        }

        private static void Run(string name, TextWriter output)
        {
            try
            {
                if (!CommandTable.Run(name))
                    // McContext's command table answers an unknown name itself.
                    Pelvira.AplicationServices.McContext.ExecuteCommand(name.ToUpperInvariant(), false);
                output.WriteLine();
            }
            catch (System.Exception e)
            {
                output.WriteLine("; error: {0}", e.Message);
            }
        }
    }
}
