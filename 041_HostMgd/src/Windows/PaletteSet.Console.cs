using System;

namespace HostMgd.Windows
{
	/// <summary>
	/// Creating palette sets and adding palettes. The set's native object is the host's stand-in
	/// (stubs/Native/041/PaletteSetWindow.cs): it keeps the palettes' controls and shows the set's window.
	/// </summary>
	public partial class PaletteSet
	{
		public unsafe PaletteSet(string name, string cmd, Guid toolID) : base(PaletteSetWindow.New(), false)
		{
			Name = name;
			PaletteSetWindow.Of(GetImpObj()).Owner = this;
		}

		public PaletteSet(string name, Guid toolID) : this(name, null, toolID)
		{
		}

		public PaletteSet(string name) : this(name, null, Guid.Empty)
		{
		}

		public string Name { get; set; }

		public unsafe Palette Add(string name, System.Windows.Forms.Control control)
		{
			PaletteSetWindow.Of(GetImpObj()).Add(name, control);
			return new Palette(this, Count - 1);
		}
	}
}
