/*
 * Code-behind of the protocol setup view; its constructor loads the controls defined in its XAML
 * file.
 */
using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppSetupProtocolView.xaml
    /// </summary>
    public partial class AppSetupProtocolView : UserControl
    {
        public AppSetupProtocolView()
        {
            InitializeComponent();
        }
    }
}
