/*
 * Code-behind for the version check window; InitializeComponent loads its layout from its XAML.
 */
using System.Windows;

namespace Ralvenor.Fennedor.Libraries.Providers.Updator.Views
{
    /// <summary>
    /// Interaktionslogik für VersionCheckView.xaml
    /// </summary>
    public partial class VersionCheckView : Window
    {
        public VersionCheckView()
        {
            this.InitializeComponent();
        }
    }
}
