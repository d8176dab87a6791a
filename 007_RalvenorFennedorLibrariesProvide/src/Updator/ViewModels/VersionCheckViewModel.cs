/*
 * Caliburn.Micro dialog screen that compares the running version with an available one. A caller
 * sets VersionCompareResult and the version texts, a negative result enables the update action,
 * and the two actions close the dialog with true for update or false for cancel.
 */
using Caliburn.Micro;


namespace Ralvenor.Fennedor.Libraries.Providers.Updator.ViewModels
{
    public class VersionCheckViewModel : Screen
    {

        public VersionCheckViewModel()
        {
            DisplayName = "Application Version Check";
        }

        private int _VersionCompareResult;
        public int VersionCompareResult
        {
            get { return _VersionCompareResult; }
            set
            {
                _VersionCompareResult = value;
                NotifyOfPropertyChange(() => VersionCompareResult);
                // Zero or positive means no newer version; a result of -1 instead leaves
                // ChangedText unchanged and makes CanUpdateExecute true.
                if (VersionCompareResult >= 0)
                {
                    ChangedText = "Application is up to date!";
                }
            }
        }

        private string _CurrentVersionInfo;
        public string CurrentVersionInfo
        {
            get { return _CurrentVersionInfo; }
            set
            {
                _CurrentVersionInfo = value;
                NotifyOfPropertyChange(() => CurrentVersionInfo);
            }
        }

        private string _NewVersionInfo;
        public string NewVersionInfo
        {
            get { return _NewVersionInfo; }
            set
            {
                _NewVersionInfo = value;
                NotifyOfPropertyChange(() => NewVersionInfo);
            }
        }

        private string _ChangedText;
        public string ChangedText
        {
            get { return _ChangedText; }
            set
            {
                _ChangedText = value;
                NotifyOfPropertyChange(() => ChangedText);
            }
        }

        public void UpdateExecute()
        {
            // True becomes the dialog result when the screen is shown as a dialog.
            TryClose(true);
        }
        /// <summary>
        /// Guard paired with UpdateExecute through Caliburn's Can-prefix naming rule.
        /// </summary>
        public bool CanUpdateExecute
        {
            get { return VersionCompareResult < 0; }
        }

        public void CancelExecute()
        {
            TryClose(false);
        }

    }
}
