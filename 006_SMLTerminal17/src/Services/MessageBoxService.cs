/*
 * MEF-exported IMessageBoxService that shows standard WPF message boxes for information,
 * yes/no/cancel questions and errors.
 */
namespace SMLTerminal17.Services
{
    using System.ComponentModel.Composition;
    using System.Windows;

    using SMLTerminal17.Interfaces;

    [Export(typeof(IMessageBoxService))]
    public class MessageBoxService : IMessageBoxService
    {
        #region IMessageBoxService Members

        public void ShowInformationBox(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButton.OK,
                            MessageBoxImage.Information, MessageBoxResult.OK);
        }

        public bool? ShowQuestionBox(string msg, string caption)
        {
            // Cancel is the default result, which is also what Escape or closing the box returns.
            var result = MessageBox.Show(msg, caption, MessageBoxButton.YesNoCancel,
                                     MessageBoxImage.Question, MessageBoxResult.Cancel);

            // Maps Cancel to null and No to false; any other result, which is Yes, becomes true.
            if (result == MessageBoxResult.Cancel)
            {
                return null;
            }
            else if (result == MessageBoxResult.No)
            {
                return false;
            }

            return true;
        }
        
        public void ShowErrorBox(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButton.OK, 
                            MessageBoxImage.Error, MessageBoxResult.OK);
        }

        #endregion
    }
}
