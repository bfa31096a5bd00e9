// Stand-in for the CAD application's command line and its table of system variables (native engine
// state that HostMgd reads through the editor and Application.Get/SetSystemVariable).
// The host program (stubs/Host) sets In/Out; by default they are the process console.
using System;
using System.Collections.Generic;
using System.IO;

namespace HostMgd.Native
{
    public static class HostConsole
    {
        /// <summary>
        /// Where editor prompts read their answers, one line per answer: by default the console, read as the
        /// application's message loop does (open windows answer while a prompt waits); Console.In is this
        /// reader too, for the prompts that read it.
        /// </summary>
        public static TextReader In = new PaletteSetWindow.MessageLoopReader(Console.In);

        static HostConsole() => Console.SetIn(In);

        /// <summary>Where prompts and messages are written.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>The application's system variables: name (any case) to value; read-only names listed apart.</summary>
        public static readonly SortedDictionary<string, object> SystemVariables = new SortedDictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "ANGBASE", 0.0 }, { "ANGDIR", (short)0 }, { "AUNITS", (short)0 }, { "AUPREC", (short)0 },
            { "CLAYER", "0" }, { "CMLSTYLE", "Standard" }, { "DBMOD", (short)0 }, { "FILEDIA", (short)1 },
            { "HIDEPRECISION", (short)0 }, { "LUNITS", (short)2 }, { "LUPREC", (short)4 }, { "MEASUREMENT", (short)1 },
            { "PICKFIRST", (short)1 }, { "TEXTSIZE", 2.5 },
        };

        public static readonly HashSet<string> ReadOnlyVariables = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "DBMOD" };
    }
}
