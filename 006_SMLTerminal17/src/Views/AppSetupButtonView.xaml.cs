/*
 * Code-behind of the setup button view; its constructor loads the controls defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppSetupButtonView.xaml
    /// </summary>
    public partial class AppSetupButtonView : UserControl
    {
        public AppSetupButtonView()
        {
            InitializeComponent();
        }
    }
}
