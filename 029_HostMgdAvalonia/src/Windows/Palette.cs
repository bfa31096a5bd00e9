/*
 * Thin wrapper over a native palette that tolerates a null native object: Name then reads as empty
 * and ignores writes, and PaletteSet is null.
 */
using System.Drawing;
using SizeF = Avalonia.Size;

namespace HostMgdAvalonia.Windows
{
    public sealed class Palette
    {
        private HostMgd.Windows.PaletteAvalonia _paletteNative;

        /// <summary>
        /// Each read builds a new PaletteSet wrapper with its own handler list.
        /// </summary>
        public PaletteSet PaletteSet => _paletteNative == null ? null : new PaletteSet(_paletteNative.PaletteSet);

        internal Palette(HostMgd.Windows.PaletteAvalonia paletteNative)
        {
            _paletteNative = paletteNative;
        }

        public string Name
        {
            get
            {
                if (_paletteNative != null)
                    return _paletteNative.Name;
                return string.Empty;
            }
            set
            {
                if (_paletteNative != null)
                    _paletteNative.Name = value;
            }
        }
    }
}
