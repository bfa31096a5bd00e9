/*
 * Registers a command that toggles one lazily created monitor palette set between shown and
 * hidden, and records the result in the current profile: a SysVarMonitor subsection under Startup
 * exists while the palette is shown. GetState reports the command's state flags from the same
 * shared palette.
 */
using HostMgd.ApplicationServices;
using SysVarMngr;
using Teigha.Runtime;
using Application = HostMgd.ApplicationServices.Application;

namespace SysVarMonitor;

// ReSharper disable InconsistentNaming
public class SysVarMonitor
{
	public const string PaletteName = "SysVarMonitor";

	public const string ProfileProp_ListColumnWidthPercents = "ListColumnWidthPercents";

	public SysVarMonitor()
	{
	}
}

public class SysVarMonitorCommand
{
	/// <summary>
	/// Null until the first command call creates it; it is then kept and reused for the rest of the
	/// session.
	/// </summary>
	static SysVarMonitorPaletteSet monitorPalette;
	const int CMDS_Disabled = 0;
	const int CMDS_Enabled = 1;
	const int CMDS_Checked = 2;
	const int CMDS_NotLoaded = 4;
	
	[CommandMethod("SysVarMonitor")]
	public static void showMonitor()
	{
		if (monitorPalette == null)
		{
			monitorPalette = new SysVarMonitorPaletteSet();
			monitorPalette.Visible = true;
		}
		else if (!monitorPalette.Visible)
		{
			monitorPalette.Visible = true;
		}
		else
		{
			monitorPalette.Visible = false;
		}

		// The profile entry follows the new visibility: it is created when shown and deleted when
		// hidden.
		if(monitorPalette.Visible)
			Application.UserConfigurationManager.OpenCurrentProfile().OpenSubsection("Startup").CreateSubsection("SysVarMonitor");
		else
			Application.UserConfigurationManager.OpenCurrentProfile().OpenSubsection("Startup").DeleteSubsection("SysVarMonitor");
	}
	
	public static int GetState()
	{
		// The command is always enabled; a visible palette adds the checked flag, so 1 | 2 gives
		// 3.
		int state = CMDS_Enabled;
		if (monitorPalette != null && monitorPalette.Visible)
		{
			state |= CMDS_Checked;
		}
		return state;
	}
}
