/*
 * Code-behind of the COSEM command progress view; its constructor loads the controls defined in
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for ProgressCosemCmdView.xaml
    /// </summary>
    public partial class ProgressCosemCmdView : UserControl
    {
        public ProgressCosemCmdView()
        {
            InitializeComponent();
        }
    }
}
