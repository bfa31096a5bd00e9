using System;

namespace Pelvira.Runtime
{
    /// <summary>
    /// Marks a method of a plug-in as a command of the application's command line. CNetLoader finds
    /// the marked methods of a loaded assembly and registers them under GlobalName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    public sealed class CommandMethodAttribute : Attribute, ICommandLineCallable
    {
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal)
        {
        }

        public CommandMethodAttribute(string globalName, CommandFlags flags)
        {
            GlobalName = globalName;
            Flags = flags;
        }

        public Type ContextMenuExtensionType { get; set; }
        public CommandFlags Flags { get; }
        public string GlobalName { get; }
        public string LocalizedNameId { get; set; }
        public string GroupName { get; set; }
        public string HelpFileName { get; set; }
        public string HelpTopic { get; set; }
    }
}
