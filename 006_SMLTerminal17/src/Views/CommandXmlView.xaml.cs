using System.Windows;
using System.Windows.Controls;

using ICSharpCode.AvalonEdit.Search;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for CommandXmlView.xaml
    /// </summary>
    public partial class CommandXmlView : UserControl
    {
        private SearchPanel _SearchPanel;

        public CommandXmlView()
        {
            InitializeComponent();

            // The search panel needs the editor that InitializeComponent creates.
            _SearchPanel = SearchPanel.Install(XmlEditor);
        }

        private void MenuItemSearch_Click(object sender, RoutedEventArgs e)
        {
            _SearchPanel.Open();
        }
    }
}
