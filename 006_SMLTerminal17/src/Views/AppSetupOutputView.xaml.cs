/*
 * Code-behind of the output setup view; its constructor loads the controls defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppSetupOutputView.xaml
    /// </summary>
    public partial class AppSetupOutputView : UserControl
    {
        public AppSetupOutputView()
        {
            InitializeComponent();
        }
    }
}
