using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for E320FwUpdateView.xaml
    /// </summary>
    public partial class E320FwUpdateView : UserControl
    {
        public E320FwUpdateView()
        {
            InitializeComponent();
        }
    }
}
