/*
 * Runs the update download for the progress dialog, copying the downloader's progress into the
 * model and passing its completion on as DownloadFinished. Downloader has to be set before
 * RunDownload or the cancel command is used, and UpdateUserInterface does this. The bool passed to
 * DownloadFinished is true when the download did not complete successfully.
 */
using GalaSoft.MvvmLight;
using Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller;
using Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Model;
using System;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.ViewModels
{
    public class DownloadProgressViewModel : ViewModelBase
    {
        private DownloadProgressModel _model = new DownloadProgressModel();
        private bool _canceled = false;

        public DownloadProgressViewModel()
        {
            this.CancelClickedCommand = new RelayCommand(CancelClickedCommandHandler);
        }

        public event EventHandler<bool> DownloadFinished;

        public ICommand CancelClickedCommand { get; private set; }

        public DownloadProgressModel Model
        {
            get { return this._model; }
            set { this._model = value; RaisePropertyChanged(() => this.Model); }
        }

        public UpdateDownloader Downloader { get; internal set; }

        public async void RunDownload()
        {
            try
            {
                // A cancel requested before the download started is reported as finished with
                // cancel, and nothing is downloaded.
                if (_canceled)
                {
                    _canceled = false;
                    DownloadFinished?.Invoke(this, true);
                    return;
                }

                Downloader.DownloadProgressChanged += Downloader_DownloadProgressChanged;
                Downloader.DownloadCompleted += Downloader_DownloadCompleted;

                await Downloader.Download();

                // This blocks the thread the await resumed on for one second after the download
                // ends.
                Thread.Sleep(1000);
            }
            catch (Exception)
            {
                // Exceptions end the method silently, including the one raised when a cancelled
                // download makes the await throw.
                return;
            }
            finally
            {
                // The flag is cleared and the handlers removed in every case, so a later
                // RunDownload on the same downloader does not get duplicate notifications.
                _canceled = false;
                Downloader.DownloadProgressChanged -= Downloader_DownloadProgressChanged;
                Downloader.DownloadCompleted -= Downloader_DownloadCompleted;
            }
        }

        private void Downloader_DownloadCompleted(object sender, bool canceled)
        {
            DownloadFinished?.Invoke(this, canceled);
        }

        private void Downloader_DownloadProgressChanged(object sender, int percentage)
        {
            this.Model.ProgressValue = percentage;
        }

        private void CancelClickedCommandHandler()
        {
            _canceled = true;
            Downloader.CancelDownload();
        }
    }
}
