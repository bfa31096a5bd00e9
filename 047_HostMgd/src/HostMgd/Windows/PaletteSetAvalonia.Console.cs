using System;

namespace HostMgd.Windows
{
    /// <summary>
    /// Creating palette sets and adding palettes, and the settings 029's palette sets pass on. The
    /// console host shows no palettes: a set wraps no native palette set and keeps its settings.
    /// </summary>
    public partial class PaletteSetAvalonia
    {
        private int m_added;

        public PaletteSetAvalonia(string name, string cmd, Guid toolID) : base(IntPtr.Zero, false)
        {
            Name = name;
        }

        public PaletteSetAvalonia(string name, Guid toolID) : this(name, null, toolID)
        {
        }

        public PaletteSetAvalonia(string name) : this(name, null, Guid.Empty)
        {
        }

        public string Name { get; set; }

        public DockSidesAvalonia DockEnabled { get; set; }

        public PaletteSetHostMgdStylesAvalonia HostMgdStyle { get; set; }

        public bool KeepFocus { get; set; }

        public System.Drawing.Size MinimumSize { get; set; }

        /// <summary>Adds a palette over the native window of an Avalonia control.</summary>
        public unsafe PaletteAvalonia AddPaletteAvalonia(string name, void* hwnd)
        {
            return new PaletteAvalonia(this, m_added++) { Name = name };
        }
    }

    public partial class WindowAvalonia
    {
        /// <summary>Closes the native window: the console host shows none.</summary>
        public virtual void Close()
        {
        }

        /// <summary>Focuses the native window: the console host shows none.</summary>
        public virtual void Focus()
        {
        }

        public System.Drawing.Point Location { get; set; }

        public string Text { get; set; }
    }
}
