using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for AppAboutView.xaml
    /// </summary>
    public partial class AppAboutView : UserControl
    {
        public AppAboutView()
        {
            InitializeComponent();
        }
    }
}
