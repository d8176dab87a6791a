// Stands in for Caliburn.Micro's IWindowManager (Caliburn.Micro is not served by any registry;
// only Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    /// <summary>
    /// Shows view models in windows.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Shows the view of the model as a modal dialog and returns its dialog result.
        /// </summary>
        bool? ShowDialog(object rootModel);

        /// <summary>
        /// Shows the view of the model in a non-modal window.
        /// </summary>
        void ShowWindow(object rootModel);
    }
}
