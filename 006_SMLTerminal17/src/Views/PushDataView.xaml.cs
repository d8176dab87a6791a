using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for PushDataView.xaml
    /// </summary>
    public partial class PushDataView : UserControl
    {
        public PushDataView()
        {
            InitializeComponent();
        }
    }
}
