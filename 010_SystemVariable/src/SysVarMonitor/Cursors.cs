using System.Windows.Forms;

namespace SysVarMonitor
{
    /// <summary>
    /// Provides extra cursors beyond what's available in System.Windows.Forms.Cursors
    /// </summary>
    public static class Cursors
    {
        // The resource cursors own the handles the new cursors wrap, so they are kept.
        private static Cursor vSplitSource;
        private static Cursor hSplitSource;

        public static Cursor VSplitDouble
        {
            // Each read creates a new Cursor from the resource's handle, so callers get a separate
            // instance every time.
            get { return new Cursor((vSplitSource ??= Resource1.VSplitCursorDouble).Handle); }
        }

        public static Cursor HSplitDouble
        {
            get { return new Cursor((hSplitSource ??= Resource1.HSplitCursorDouble).Handle); }
        }
    }
}
