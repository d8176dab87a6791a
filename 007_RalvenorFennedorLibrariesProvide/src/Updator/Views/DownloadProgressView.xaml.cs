/*
 * Code-behind for the download progress window; InitializeComponent loads its layout from the
 * matching XAML.
 */
using System.Windows;

namespace Ralvenor.Fennedor.Libraries.Providers.Updator.Views
{
    /// <summary>
    /// Interaktionslogik für DownloadProgressView.xaml
    /// </summary>
    public partial class DownloadProgressView : Window
    {
        public DownloadProgressView()
        {
            this.InitializeComponent();
        }
    }
}
