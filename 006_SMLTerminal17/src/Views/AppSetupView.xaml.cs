using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppSetupView.xaml
    /// </summary>
    public partial class AppSetupView : UserControl
    {
        public AppSetupView()
        {
            InitializeComponent();
        }
    }
}
