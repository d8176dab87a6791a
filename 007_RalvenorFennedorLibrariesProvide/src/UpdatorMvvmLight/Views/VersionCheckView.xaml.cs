/*
 * Code-behind of the version-check control. It adds a ViewModelLocator as the "Locator" resource
 * before InitializeComponent, so bindings to that resource resolve. Its buttons close a hosting
 * window with DialogResult true for update and false for cancel. They do nothing unless the
 * control is the window's direct content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Views
{
    /// <summary>
    /// Interaction logic for VersionCheckView.xaml
    /// </summary>
    public partial class VersionCheckView : UserControl
    {
        public VersionCheckView()
        {
            this.Resources.Add("Locator", new ViewModels.ViewModelLocator());
            InitializeComponent();
        }


        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            var win = this.Parent as Window;
            if (win != null)
            {
                win.DialogResult = true;
                win.Close();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            var win = this.Parent as Window;
            if (win != null)
            {
                win.DialogResult = false;
                win.Close();
            }
        }
    }
}
