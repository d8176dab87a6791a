using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for MainTraceView.xaml
    /// </summary>
    public partial class MainTraceView : UserControl
    {
        public MainTraceView()
        {
            InitializeComponent();
        }
    }
}
