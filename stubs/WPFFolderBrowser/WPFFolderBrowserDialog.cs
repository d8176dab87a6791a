// Stands in for WPFFolderBrowser's WPFFolderBrowserDialog (not served by any registry here); the
// dialog itself is WPF's Microsoft.Win32.OpenFolderDialog.
namespace WPFFolderBrowser
{
    using Microsoft.Win32;

    /// <summary>
    /// Lets the user pick a folder; after ShowDialog returned true, FileName holds its full path.
    /// </summary>
    public class WPFFolderBrowserDialog
    {
        #region Public Properties

        /// <summary>
        /// Folder the dialog opens in.
        /// </summary>
        public string InitialDirectory { get; set; }

        /// <summary>
        /// Title of the dialog window.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Full path of the chosen folder.
        /// </summary>
        public string FileName { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Shows the dialog; true when the user chose a folder, false or null otherwise.
        /// </summary>
        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog
            {
                InitialDirectory = this.InitialDirectory,
                Title = this.Title,
            };

            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                this.FileName = dialog.FolderName;
            }

            return result;
        }

        #endregion
    }
}
