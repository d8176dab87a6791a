/*
 * Bindable state of the version-check dialog: installed and available versions, change history and
 * whether an update can be started. The "??" placeholders and the false CanUpdate remain until
 * UpdateUserInterface fills them. Set raises PropertyChanged only on a real change.
 */
using GalaSoft.MvvmLight;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Model
{
    public class VersionCheckModel : ObservableObject
    {
        private string _currentVersion = "??";
        private string _availableVersion = "??";
        private string _changeHistory = "??";
        private bool _canUpdate = false;

        public string CurrentVersion
        {
            get { return _currentVersion; }
            set { this.Set(() => this.CurrentVersion, ref _currentVersion, value); }
        }

        public string AvailableVersion
        {
            get { return _availableVersion; }
            set { this.Set(() => this.AvailableVersion, ref _availableVersion, value); }
        }

        public string ChangeHistory
        {
            get { return _changeHistory; }
            set { this.Set(() => this.ChangeHistory, ref _changeHistory, value); }
        }

        public bool CanUpdate
        {
            get { return _canUpdate; }
            set { this.Set(() => this.CanUpdate, ref _canUpdate, value); }
        }
    }
}
