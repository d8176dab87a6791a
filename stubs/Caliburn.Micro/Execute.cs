// Stands in for Caliburn.Micro's Execute (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Runs actions on the UI thread of the running application.
    /// </summary>
    public static class Execute
    {
        #region Public Methods

        /// <summary>
        /// Runs the action on the UI thread and waits for it; runs it directly when already there
        /// or when no application runs.
        /// </summary>
        public static void OnUIThread(this Action action)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Queues the action on the UI thread without waiting; runs it directly when no
        /// application runs.
        /// </summary>
        public static void BeginOnUIThread(this Action action)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }

        #endregion
    }
}
