/*
 * Carries the palette that gained activation and the one that lost it, both fixed at construction
 * and exposed read-only.
 */
using System;

namespace HostMgd.Windows;

public sealed class PaletteActivatedEventArgs : EventArgs
{
	public PaletteActivatedEventArgs(Palette activated, Palette deactivated)
	{
		m_Activated = activated;
		m_Deactivated = deactivated;
	}

	public Palette Activated => m_Activated;
	public Palette Deactivated => m_Deactivated;

	private Palette m_Activated;
	private Palette m_Deactivated;
}
