// Stands in for Caliburn.Micro's WindowManager (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Shows a view model's view in a window: a view that is a Window as it is, any other wrapped
    /// in a Window titled by the model's DisplayName. A Screen is activated and can close it.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        #region Public Methods

        public virtual bool? ShowDialog(object rootModel)
        {
            return CreateWindow(rootModel, true).ShowDialog();
        }

        public virtual void ShowWindow(object rootModel)
        {
            CreateWindow(rootModel, false).Show();
        }

        #endregion

        #region Protected Methods

        protected virtual Window CreateWindow(object rootModel, bool isDialog)
        {
            UIElement view = ViewLocator.LocateForModel(rootModel);
            Window window = view as Window;
            if (window == null)
            {
                window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            }

            Screen screen = rootModel as Screen;
            if (screen != null && string.IsNullOrEmpty(window.Title) && !BindingOperations.IsDataBound(window, Window.TitleProperty))
            {
                window.SetBinding(Window.TitleProperty, new Binding("DisplayName") { Source = screen, Mode = BindingMode.OneWay });
            }

            Window owner = InferOwnerOf(window);
            if (owner != null)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            if (screen != null)
            {
                screen._Window = window;
                screen._IsDialog = isDialog;
                window.Closed += (sender, e) =>
                {
                    if (screen._Window == window)
                    {
                        screen._Window = null;
                    }
                };
                screen.Activate();
            }
            return window;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The active window of the application (else its main window), unless that is the window
        /// itself.
        /// </summary>
        private static Window InferOwnerOf(Window window)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return null;
            }
            Window owner = application.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? application.MainWindow;
            return (owner == window || owner == null || !owner.IsVisible) ? null : owner;
        }

        #endregion
    }
}
