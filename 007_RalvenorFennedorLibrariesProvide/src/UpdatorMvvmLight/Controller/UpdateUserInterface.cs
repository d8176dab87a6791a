/*
 * Builds the WPF controls for the update dialogs and seeds their view models from the shared
 * UpdateData. The view models are taken from the SimpleIoc default container, the same instances
 * the views' locator resolves. VersionCheckView is created before GetInstance, because its
 * constructor creates the ViewModelLocator that registers the view models.
 */
using System.Windows.Controls;
using GalaSoft.MvvmLight.Ioc;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller
{
    public class UpdateUserInterface
    {
        private UpdateData _commonData;

        public UpdateUserInterface(UpdateData data)
        {
            _commonData = data;
        }

        public UserControl GetVersionCheckUserControl()
        {
            var usercontrol = new Views.VersionCheckView();

            var vm = SimpleIoc.Default.GetInstance<ViewModels.VersionCheckViewModel>();
            vm.Model.CurrentVersion = _commonData.CheckedVersion;
            vm.Model.AvailableVersion = _commonData.NewVersion.ToString();
            vm.Model.CanUpdate = _commonData.UpdateAvailable;
            // When no update is available, the history text is replaced by a fixed message.
            vm.Model.ChangeHistory = _commonData.UpdateAvailable ? _commonData.ChangeHistoryText : "Application is up to date!";

            return usercontrol;
        }

        public UserControl GetDownloadProgressUserControl(UpdateDownloader downloader)
        {
            var usercontrol = new Views.DownloadProgressView();

            var vm = SimpleIoc.Default.GetInstance<ViewModels.DownloadProgressViewModel>();
            vm.Model.CopyUrl = _commonData.DownloadFilePath;
            // The view model needs this downloader before its download or cancel command runs.
            vm.Downloader = downloader;

            return usercontrol;
        }
    }
}
