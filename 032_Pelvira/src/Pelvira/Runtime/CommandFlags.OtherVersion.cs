using System;
using System.Linq;

namespace Pelvira.Runtime
{
	/// <summary>
	/// Modal is 0, so it is the default when no other flag is set.
	/// </summary>
	[FlagsAttribute]
	public enum CommandFlags : uint
	{
		/// <summary>
		/// Modal command, previous command aborts if it was not deactivated
		/// </summary>
		Modal = 0x00000000,
		/// <summary>
		/// Transparent command. Any active command can be interrupted
		/// </summary>
		Transparent = 0x00000001,
		/// <summary>
		/// Command can use objects references
		/// </summary>
		UsePickSet = 0x00000002,
		/// <summary>
		/// Associated drawing will redraw after command completed
		/// </summary>
		Redraw = 0x00000004,
		/// <summary>
		/// Command can't run in layout view
		/// </summary>
		NoTileMode = 0x00000020,
		/// <summary>
		/// Command can't run in external view
		/// </summary>
		NoPaperSpace = 0x00000040,
		/// <summary>
		/// Temporary undefined property
		/// </summary>
		Undefined = 0x00000200,
		/// <summary>
		/// Command is executing
		/// </summary>
		InProgress = 0x00000400,
		/// <summary>
		/// Excludes command from command history and macros recording
		/// </summary>
		Session = 0x00200000,
		/// <summary>
		/// Command can run while editing object properties in GRID
		/// </summary>
		Properties = 0x00400000,
		/// <summary>
		/// Command can be interrupted. In this case function has to return MCadErrno.CmdAbortedByOther as return result
		/// </summary>
		Interruptible = 0x00400000,
		/// <summary>
		/// Exclude command from command histore
		/// </summary>
		NoHistory = 0x00800000,
		/// <summary>
		/// Prefix "$" should be placed before command name in command input strings
		/// </summary>
		NoPrefix = 0x00100000,
		/// <summary>
		/// Service command. Can't be executed by user
		/// </summary>
		Debug = 0x01000000,
		/// <summary>
		/// Exclude this command from checking - can it run or not
		/// </summary>
		NoCheck = 0x02000000,
		/// <summary>
		/// Internal platform command (from Pelvira Kernel, not from MDBX applications)
		/// </summary>
		Platform = 0x80000000,
	}
}
