/*
 * Bindable state of the download dialog: the target path shown to the user and the progress
 * percentage. Set raises PropertyChanged only when a value actually changes.
 */
using GalaSoft.MvvmLight;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Model
{
    public class DownloadProgressModel : ObservableObject
    {
        private string _copyUrl = "???";
        private double _progressValue = 0;

        public string CopyUrl
        {
            get { return _copyUrl; }
            set { this.Set(() => this.CopyUrl, ref _copyUrl, value); }
        }

        public double ProgressValue
        {
            get { return _progressValue; }
            set { this.Set(() => this.ProgressValue, ref _progressValue, value); }
        }
    }
}
