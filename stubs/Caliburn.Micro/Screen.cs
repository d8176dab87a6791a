// Stands in for Caliburn.Micro's Screen (Caliburn.Micro is not served by any registry; only
// Caliburn.Micro.Core 5 is, whose async API is not what this code calls).
namespace Caliburn.Micro
{
    using System.Windows;

    /// <summary>
    /// A view model with a display name that is activated when its window opens and can close
    /// that window.
    /// </summary>
    public class Screen : PropertyChangedBase
    {
        #region Fields

        private string _DisplayName;

        /// <summary>
        /// The window WindowManager shows this screen in, while it is open.
        /// </summary>
        internal Window _Window;

        /// <summary>
        /// Whether _Window was shown modally (only then does it take a dialog result).
        /// </summary>
        internal bool _IsDialog;

        #endregion

        #region Constructors

        public Screen()
        {
            _DisplayName = GetType().FullName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name shown as the window title.
        /// </summary>
        public virtual string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                _DisplayName = value;
                NotifyOfPropertyChange("DisplayName");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Closes the window this screen is shown in; a modal one returns dialogResult from
        /// ShowDialog.
        /// </summary>
        public virtual void TryClose(bool? dialogResult = null)
        {
            Execute.OnUIThread(() =>
            {
                Window window = _Window;
                if (window == null)
                {
                    return;
                }
                if (_IsDialog && dialogResult != null)
                {
                    // Setting DialogResult closes a modal window.
                    window.DialogResult = dialogResult;
                }
                else
                {
                    window.Close();
                }
            });
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Called by WindowManager when the screen's window opens.
        /// </summary>
        internal void Activate()
        {
            OnActivate();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when the screen's window opens.
        /// </summary>
        protected virtual void OnActivate()
        {
        }

        #endregion
    }
}
