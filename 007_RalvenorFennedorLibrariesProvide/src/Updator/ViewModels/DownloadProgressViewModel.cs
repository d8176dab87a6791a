/*
 * Caliburn.Micro screen that shows the progress of a WebClient file download. The constructor
 * hooks the client's progress and completion events, the progress handler copies the percentage
 * into ProgressValue for binding, and completion records whether the download was cancelled.
 * StartDownloadAsync runs the download and closes the screen if it fails.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Caliburn.Micro;


namespace Ralvenor.Fennedor.Libraries.Providers.Updator.ViewModels
{
    public class DownloadProgressViewModel : Screen
    {

        private WebClient _WebClient;

        /// <summary>
        /// Subscribes to the given client, so events from any download this client runs also update
        /// this screen.
        /// </summary>
        public DownloadProgressViewModel(WebClient webClient, string fileName)
        {
            _WebClient = webClient;
            _WebClient.DownloadProgressChanged += DownloadProgressChanged;
            _WebClient.DownloadFileCompleted += DownloadFileCompleted;
            CopyUrl = fileName;
            ProgressValue = 0;
        }

        public bool IsCancelled;

        private void DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Set only when the download completes; stays false until then.
            IsCancelled = e.Cancelled;
        }

        private string _CopyUrl;
        public string CopyUrl
        {
            get { return _CopyUrl; }
            set
            {
                _CopyUrl = value;
                NotifyOfPropertyChange(() => CopyUrl);
            }
        }

        private double _ProgressValue;
        public double ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                _ProgressValue = value;
                NotifyOfPropertyChange(() => ProgressValue);
            }
        }

        public async Task StartDownloadAsync(Uri address, string filename)
        {

            try
            {
                await _WebClient.DownloadFileTaskAsync(address, filename);
            }
            catch
            {
                // A failed or cancelled download faults the awaited task; the screen closes and
                // the exception is rethrown to the caller.
                TryClose();
                throw;
            }
        }

        public void CancelExecute()
        {
            _WebClient.CancelAsync();
        }

        public void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.ProgressValue = e.ProgressPercentage;
        }
    }
}
