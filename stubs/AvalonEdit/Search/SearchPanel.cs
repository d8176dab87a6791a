// Stands in for AvalonEdit's ICSharpCode.AvalonEdit.Search.SearchPanel (AvalonEdit is not served
// by any registry here): a find box above the editor's text.
namespace ICSharpCode.AvalonEdit.Search
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Find box of a TextEditor: Enter (or the button) selects the next occurrence of the search
    /// text after the selection, ignoring case and starting again at the top after the last one;
    /// Escape (or the close button) hides the box.
    /// </summary>
    public class SearchPanel : DockPanel
    {
        #region Fields

        private readonly TextEditor _Editor;

        private readonly TextBox _SearchText;

        #endregion

        #region Constructors and Destructors

        private SearchPanel(TextEditor editor)
        {
            this._Editor = editor;
            this.Visibility = Visibility.Collapsed;
            this.Margin = new Thickness(0, 0, 0, 2);

            var closeButton = new Button { Content = "X", Padding = new Thickness(4, 0, 4, 0), ToolTip = "Close" };
            closeButton.Click += (s, e) => this.Close();
            DockPanel.SetDock(closeButton, Dock.Right);

            var findButton = new Button { Content = "Find next", Padding = new Thickness(4, 0, 4, 0), Margin = new Thickness(2, 0, 2, 0) };
            findButton.Click += (s, e) => this.FindNext();
            DockPanel.SetDock(findButton, Dock.Right);

            this._SearchText = new TextBox();
            this._SearchText.KeyDown += this.SearchTextKeyDownHandler;

            this.Children.Add(closeButton);
            this.Children.Add(findButton);
            this.Children.Add(this._SearchText);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Puts a (hidden) find box above the editor's text and returns it.
        /// </summary>
        public static SearchPanel Install(TextEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            var panel = new SearchPanel(editor);
            editor.SearchPanelHost.Child = panel;
            return panel;
        }

        /// <summary>
        /// Shows the find box and puts the keyboard focus into it.
        /// </summary>
        public void Open()
        {
            this.Visibility = Visibility.Visible;
            this._SearchText.Focus();
            this._SearchText.SelectAll();
        }

        #endregion

        #region Private Methods

        private void Close()
        {
            this.Visibility = Visibility.Collapsed;
            this._Editor.TextBox.Focus();
        }

        private void SearchTextKeyDownHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.FindNext();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selects the next occurrence; the search box turns red when there is none.
        /// </summary>
        private void FindNext()
        {
            string pattern = this._SearchText.Text;
            if (string.IsNullOrEmpty(pattern))
            {
                return;
            }

            TextBox textBox = this._Editor.TextBox;
            string text = textBox.Text;
            int start = Math.Min(textBox.SelectionStart + textBox.SelectionLength, text.Length);

            int index = text.IndexOf(pattern, start, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                index = text.IndexOf(pattern, 0, StringComparison.OrdinalIgnoreCase);
            }

            if (index < 0)
            {
                this._SearchText.Background = Brushes.MistyRose;
                return;
            }

            this._SearchText.ClearValue(Control.BackgroundProperty);
            textBox.Select(index, pattern.Length);
            textBox.ScrollToLine(textBox.GetLineIndexFromCharacterIndex(index));
        }

        #endregion
    }
}
