using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for MainToolView.xaml
    /// </summary>
    public partial class MainToolView : UserControl
    {
        public MainToolView()
        {
            InitializeComponent();
        }
    }
}
