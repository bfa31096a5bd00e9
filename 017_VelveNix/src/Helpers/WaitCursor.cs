/*
 * Shows the wait cursor from construction until Dispose, then restores the earlier override, so
 * nested using blocks unwind in order.
 */
using System;
using System.Windows.Input;

namespace VelveNix.Helpers
{
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }

        #endregion
    }
}
