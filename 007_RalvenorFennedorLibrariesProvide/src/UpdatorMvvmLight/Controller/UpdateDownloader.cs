/*
 * Downloads the update file from UpdateUri to DownloadFilePath with a WebClient and relays its
 * progress percentage and completion as events. The client is held in a field while Download runs,
 * so CancelDownload can abort it from another call.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller
{
    /// <summary>
    /// NOT always run in main-thread!!
    /// </summary>
    public class UpdateDownloader
    {
        private UpdateData _commonData;

        private WebClient _webClient = null;

        public UpdateDownloader(UpdateData data)
        {
            _commonData = data;
        }

        public event EventHandler<int> DownloadProgressChanged;

        public event EventHandler<bool> DownloadCompleted;

        public async Task Download()
        {
            using (_webClient = new WebClient())
            {
                _webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                _webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;

                // When this await throws, because the download failed or was cancelled, the
                // unsubscribe lines below are skipped.
                await _webClient.DownloadFileTaskAsync(_commonData.UpdateUri, _commonData.DownloadFilePath);

                _webClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                _webClient.DownloadFileCompleted -= WebClient_DownloadFileCompleted;
            }
        }

        public void CancelDownload()
        {
            _webClient?.CancelAsync();
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The cancel flag is stored in the shared data so that other holders of UpdateData can
            // see it.
            _commonData.DownloadWasCancelled = e.Cancelled;
            // The bool is true whenever the download did not succeed, whether it was cancelled or
            // failed.
            this.DownloadCompleted?.Invoke(this, e.Cancelled || e.Error != null);
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.DownloadProgressChanged?.Invoke(this, e.ProgressPercentage);
        }
    }
}
