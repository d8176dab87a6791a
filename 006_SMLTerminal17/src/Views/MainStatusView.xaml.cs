using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for MainStatusView.xaml
    /// </summary>
    public partial class MainStatusView : UserControl
    {
        public MainStatusView()
        {
            InitializeComponent();
        }
    }
}
