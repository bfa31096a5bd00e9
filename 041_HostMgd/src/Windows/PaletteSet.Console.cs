using System;

namespace HostMgd.Windows
{
	/// <summary>
	/// Creating palette sets and adding palettes. The console host shows no palettes: a set wraps
	/// no native palette set, and each added palette gets the next index.
	/// </summary>
	public partial class PaletteSet
	{
		private int m_added;

		public unsafe PaletteSet(string name, string cmd, Guid toolID) : base(null, false)
		{
			Name = name;
		}

		public PaletteSet(string name, Guid toolID) : this(name, null, toolID)
		{
		}

		public PaletteSet(string name) : this(name, null, Guid.Empty)
		{
		}

		public string Name { get; set; }

		public Palette Add(string name, System.Windows.Forms.Control control)
		{
			return new Palette(this, m_added++);
		}
	}
}
