/*
 * Enumerates a PaletteSet by walking the native set's enumerator and wrapping each element in a
 * new Palette; a null set, or a set without a native object, gives an empty sequence.
 */
using System.Collections;

namespace HostMgdAvalonia.Windows
{
    internal sealed class PaletteEnumerator : IEnumerator
    {
        private readonly IEnumerator _nativeEnumerator;

        internal PaletteEnumerator(PaletteSet paletteSet)
        {
            if (paletteSet == null || paletteSet._paletteSetNative == null)
            {
                _nativeEnumerator = null;
                return;
            }
            _nativeEnumerator = paletteSet._paletteSetNative.GetEnumerator();
        }

        public object Current
        {
            get
            {
                if (_nativeEnumerator == null)
                    return null;

                // Elements that are not native palettes come back as null rather than throwing,
                // and each read of Current creates a fresh Palette.
                var currentNative = _nativeEnumerator.Current as global::HostMgd.Windows.PaletteAvalonia;
                if (currentNative == null)
                    return null;

                return new Palette(currentNative);
            }
        }

        public bool MoveNext()
        {
            return _nativeEnumerator != null && _nativeEnumerator.MoveNext();
        }

        public void Reset()
        {
            _nativeEnumerator?.Reset();
        }
    }
}
