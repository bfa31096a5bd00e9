/*
 * Abstract base for symbols derived from MbLegend. Subclasses must answer whether a symbol is on
 * or under an MbPlacement3D or inside an MbFaceShell, must implement IncludeGab for an MbCube, and
 * must add symbols to a caller-supplied collection through GetPointsSymbols. Disposal is forwarded
 * unchanged to MbLegend.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace BelneNor
{
    public abstract class MbSymbol : MbLegend
    {
        public MbSymbol(MbRefItemPtr ptr) : base(ptr) { }
        public abstract void IncludeGab(MbCube gab);

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsSymbolOnPlace(MbPlacement3D place);

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsSymbolUnderPlace(MbPlacement3D place);

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsSymbolInShell(MbFaceShell shell);

        public abstract void GetPointsSymbols(ICollection<MbSymbol> symbols);

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(false);
            }
            else
            {
                base.Dispose(true);
            }
        }

        public enum StateCalc : int
        {
            st_strong = 0,
            st_loose = 1
        }
    }
}
