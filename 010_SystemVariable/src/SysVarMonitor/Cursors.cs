using System;
using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>
    /// Provides extra cursors beyond what's available in System.Windows.Forms.Cursors
    /// </summary>
    public static class Cursors
    {
        private static object vSplitSource;
        private static object hSplitSource;

        private static T KeepSource<T>(ref object field, Func<T> create) where T : class
        {
            if (field == null)
                field = create();
            return (T)field;
        }

        public static Cursor VSplitDouble
        {
            // Each read creates a new Cursor from the resource's handle, so callers get a separate
            // instance every time.
            get { return new Cursor(KeepSource(ref vSplitSource, () => Resource1.VSplitCursorDouble).Handle); }
        }

        public static Cursor HSplitDouble
        {
            get { return new Cursor(KeepSource(ref hSplitSource, () => Resource1.HSplitCursorDouble).Handle); }
        }
    }
}
