/*
 * Shows the wait cursor from construction until Dispose, then restores whatever override cursor
 * was set before, so it fits a using block.
 */
using System;
using System.Windows.Input;

namespace SMLTerminal17.Utilities
{
    public class WaitCursor : IDisposable
    {
        private Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
