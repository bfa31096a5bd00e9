// Stand-in for the native half of HostMgd.Native.Utils (the application's services) that 017 and
// 028 call: the application's standard directories, the current user configuration files, help
// topics, translation of type names and #include conditions.
using System;
using System.Collections.Generic;

namespace HostMgd.Native
{
    public partial class Utils
    {
        /// <summary>
        /// Standard directories by name; AppDataDir is the user's application-data folder unless the
        /// host sets another.
        /// </summary>
        public static readonly Dictionary<string, string> StdDirs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["AppDataDir"] = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
        };

        /// <summary>The user's main interface configuration (.cfg) file, set by the host.</summary>
        public static string UserCfgName { get; set; }

        /// <summary>The user's command alias file, set by the host.</summary>
        public static string UserPgpName { get; set; }

        public static bool StdDirs_GetValue(string name, out string value) => StdDirs.TryGetValue(name, out value);

        /// <summary>No translation tables here: a name reads as itself.</summary>
        public static string Supp_Translate(string name) => name;

        /// <summary>No help system here: the topic is not shown.</summary>
        public static void Ev_TopicHelp(string topic)
        {
        }

        /// <summary>No expression engine here: every #include condition holds.</summary>
        public static bool EvaluateCondition(string condition) => true;
    }
}
