/*
 * Remembers the item selected in the command tree and, on double-click, copies a validation
 * entry's Id into its parent field. The double-click handler acts only on a selection already
 * stored by the selection-changed handler, so a double-click with nothing valid selected does
 * nothing.
 */
using ICSharpCode.AvalonEdit.Search;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralvenor;
using Ralvenor.Fennedor.Drivers.SML.Cosem;
using Ralvenor.Fennedor.Drivers.SML.Cosem.Models;

namespace SMLTerminal17.Views
{
    /// <summary>
    /// Interaction logic for CommandTreeView.xaml
    /// </summary>
    public partial class CommandTreeView : UserControl
    {
        /// <summary>
        /// Holds the selected item only when it is a CosemValidation, and null for any other
        /// selection.
        /// </summary>
        private CosemValidation _Validation;

        public CommandTreeView()
        {
            InitializeComponent();
        }

        public void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is CosemValidation)
            {
                _Validation = e.NewValue as CosemValidation;
            }
            else
            {
                _Validation = null;
            }
        }

        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_Validation != null && _Validation.Parent is CosemField)
            {
                CosemField fieldParent = _Validation.Parent as CosemField;
                if (fieldParent.Validation == FieldValidationTypes.list)
                {
                    // Only fields with list validation take the entry's Id as their value; the
                    // double-click is then marked handled so other handlers along the route skip
                    // it.
                    fieldParent.Value = _Validation.Id.ToString();
                    e.Handled = true;
                }
            }
        }
    }
}
