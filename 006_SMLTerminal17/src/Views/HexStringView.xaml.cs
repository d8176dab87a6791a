using System.Windows.Controls;
using System.Windows.Input;

using SMLTerminal17.ViewModels;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for HexStringView.xaml
    /// </summary>
    public partial class HexStringView : UserControl
    {
        public HexStringView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// While the text box has the focus the view model is in edit mode, so a Setup from
        /// elsewhere does not overwrite what the user is typing.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is HexStringViewModel hexString)
            {
                hexString.IsInEditMode = true;
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (DataContext is HexStringViewModel hexString)
            {
                hexString.IsInEditMode = false;
            }
        }
    }
}
