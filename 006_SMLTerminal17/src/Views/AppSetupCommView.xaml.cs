/*
 * Code-behind of the communication setup view; its constructor loads the controls defined in the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppSetupCommView.xaml
    /// </summary>
    public partial class AppSetupCommView : UserControl
    {
        public AppSetupCommView()
        {
            InitializeComponent();
        }
    }
}
