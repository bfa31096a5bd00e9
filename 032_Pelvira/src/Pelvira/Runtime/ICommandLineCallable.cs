namespace Pelvira.Runtime
{
    using System;

#pragma warning disable CS1591
    /// <summary>
    /// Registration data for one command: its names, flags, group and help.
    /// </summary>
    public interface ICommandLineCallable
    {
        /// <summary>
        /// A Type object rather than an instance.
        /// </summary>
        Type ContextMenuExtensionType { get; }
        /// <summary>
        /// Combine CommandFlags values with |, since that enum is marked Flags.
        /// </summary>
        CommandFlags Flags { get; }
        /// <summary>
        /// The command Global name is unique.
        /// The Global name is accessible only through the command line and macros.
        /// </summary>
        string GlobalName { get; }
        /// <summary>
        /// The command Local name is non-unique and must be a valid Windows resource identifier.
        /// The Local name is accessible only through the user interface.
        /// </summary>
        string LocalizedNameId { get; }
        /// <summary>
        /// A new command group can be defined by proceeding the command Global name with the new "group name".
        /// The new command ThreeDIsoView in the ProGroup group can be invoked with "-ProGroup→ThreeDIsoView"
        /// </summary>
        string GroupName { get; }
        /// <summary>
        /// Name of the main help file for the command.
        /// </summary>
        string HelpFileName { get; }
        /// <summary>
        /// Name of the topic to view when the user presses F1.
        /// </summary>
        string HelpTopic { get; }
    }
#pragma warning restore CS1591
}
