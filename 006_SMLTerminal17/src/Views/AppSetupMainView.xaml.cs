/*
 * Code-behind of the main setup view; its constructor loads the controls defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppSetupMainView.xaml
    /// </summary>
    public partial class AppSetupMainView : UserControl
    {
        public AppSetupMainView()
        {
            InitializeComponent();
        }
    }
}
