using System;
using HostMgd.ApplicationServices;
using System.Reflection;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

/// <summary>
/// Gives palette handlers the configuration section to write persisted data into.
/// </summary>
public sealed class PalettePersistEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on Persist event.</summary>
	/// <param name="configurationSection">Place where to write persisted data</param>
	public PalettePersistEventArgs(IConfigurationSection configurationSection)
	{
		m_ConfigurationSection = configurationSection;
	}

	public IConfigurationSection ConfigurationSection
	{
		get
		{
			// Records the use, then returns the section passed to the constructor, which may be
			// null.
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return m_ConfigurationSection;
		}
	}

	private IConfigurationSection m_ConfigurationSection;
}
