/*
 * Exposes read-only command metadata: flags, global, group and localized names, help file and
 * topic, and the context-menu extension type.
 */
using System;
using Pelvira;

namespace Pelvira.Runtime
{
    public interface ICommandLineCallable
    {
		Type ContextMenuExtensionType { get; }

		CommandFlags Flags { get; }

		string GlobalName { get; }

		string GroupName { get; }

		string HelpFileName { get; }

		string HelpTopic { get; }

		string LocalizedNameId { get; }
    }
}
