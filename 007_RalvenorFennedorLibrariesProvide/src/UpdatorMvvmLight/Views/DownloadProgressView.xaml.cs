/*
 * Hosts the download progress view model and closes its parent window when the download ends. The
 * constructor registers the view model locator and subscribes to DownloadFinished, loading starts
 * the download after a one-second delay, and the finish handler sets the window's dialog result
 * from the cancel flag before closing the window.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.ViewModels;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Views
{
    public partial class DownloadProgressView : UserControl
    {
        public DownloadProgressView()
        {
            // Registered before InitializeComponent so the XAML can resolve the Locator resource
            // while it loads.
            Resources.Add("Locator", new ViewModelLocator());

            InitializeComponent();

            (DataContext as DownloadProgressViewModel).DownloadFinished += ViewModel_DownloadFinished;
        }

        #region EventHandler

        private void ViewModel_DownloadFinished(object sender, bool canceled)
        {
            // RunDownload runs on a thread-pool continuation, so the window is touched only
            // through the UI dispatcher.
            Application.Current.Dispatcher.Invoke
            (
                () =>
                {
                    //Close parent window after execute download complete
                    if (Parent is Window parent)
                    {
                        TrySetDialogResult(canceled, parent);

                        parent.Close();
                    }
                }
            );
        }

        private static void TrySetDialogResult(bool canceled, Window parent)
        {
            // WPF throws when DialogResult is set on a window not shown with ShowDialog; the
            // failure is ignored so the window still closes.
            try
            {
                parent.DialogResult = !canceled;
            }
            catch (System.Exception)
            {

            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as DownloadProgressViewModel;

            //Start download shortly after the view is shown
            Task.Delay(1000).ContinueWith(t => viewModel.RunDownload());
        }

        #endregion
    }
}
