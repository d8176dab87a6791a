/*
 * Shows an AvalonEdit XML editor with a search panel, which a menu item opens.
 */
using System.Windows;
using System.Windows.Controls;

using ICSharpCode.AvalonEdit.Search;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for ProgressXmlView.xaml
    /// </summary>
    public partial class ProgressXmlView : UserControl
    {
        private SearchPanel _SearchPanel;

        public ProgressXmlView()
        {
            InitializeComponent();

            // Installed after InitializeComponent so XmlEditor exists before any menu click opens
            // the panel.
            _SearchPanel = SearchPanel.Install(XmlEditor);
        }

        private void MenuItemSearch_Click(object sender, RoutedEventArgs e)
        {
            _SearchPanel.Open();
        }
    }
}
