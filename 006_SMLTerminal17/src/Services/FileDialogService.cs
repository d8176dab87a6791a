/*
 * Wraps the WPF folder browser and the Win32 open and save dialogs behind IFileDialogService,
 * exported for MEF composition. Each method configures a dialog, shows it modally and returns the
 * chosen path. It returns an empty string when the user cancels or closes the dialog. The two
 * folder pickers differ in their fallback start folder, and the common one also resolves relative
 * start paths.
 */
namespace SMLTerminal17.Services
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;

    using Microsoft.Win32;

    using SMLTerminal17.Interfaces;

    using WPFFolderBrowser;

    [Export(typeof(IFileDialogService))]
    public class FileDialogService : IFileDialogService
    {
        #region IFileDialogService Members

        public string GetFolderName(string startPath, string title)
        {
            var folderBrowserDialog = new WPFFolderBrowserDialog();

            // Starts in the user's documents folder, which is replaced only when startPath names
            // an existing directory.
            folderBrowserDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Check Path
            if (!string.IsNullOrEmpty(startPath) && Directory.Exists(startPath))
            {
                folderBrowserDialog.InitialDirectory = startPath;
            }

            folderBrowserDialog.Title = title;

            // Show the WPFFolderBrowserDialog.
            var result = folderBrowserDialog.ShowDialog();

            // Show result
            if (result != null && result.Value)
            {
                return folderBrowserDialog.FileName;
            }

            return string.Empty;
        }

        public string GetCommonFolderName(string startPath, string title)
        {
            var folderBrowserDialog = new WPFFolderBrowserDialog();

            // Falls back to the shared documents folder used by all users.
            folderBrowserDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);

            // Check Path
            if (Path.IsPathRooted(startPath) && Directory.Exists(startPath))
            {
                // Path is set
                folderBrowserDialog.InitialDirectory = startPath;
            }
            else if (!string.IsNullOrEmpty(startPath))
            {
                // A relative start path is resolved against the shared documents folder: "Logs"
                // becomes that folder's Logs subfolder, and GetFullPath collapses ".." segments. A
                // rooted path that does not exist comes back unchanged from Combine and fails the
                // check below.
                var newStartPath = Path.GetFullPath(Path.Combine(folderBrowserDialog.InitialDirectory, startPath));

                if (Directory.Exists(newStartPath))
                {
                    folderBrowserDialog.InitialDirectory = newStartPath;
                }
            }

            folderBrowserDialog.Title = title;

            // Show the WPFFolderBrowserDialog.
            var result = folderBrowserDialog.ShowDialog();

            // Show result
            if (result != null && result.Value)
            {
                return folderBrowserDialog.FileName;
            }

            return string.Empty;
        }

        public string OpenFile(string initDirectory, string extension, string title)
        {
            var openFileDialog = new OpenFileDialog();

            // Passed on unchecked, unlike the folder pickers, which verify that the directory
            // exists.
            openFileDialog.InitialDirectory = initDirectory;
            openFileDialog.DefaultExt = extension;
            openFileDialog.ValidateNames = true;
            openFileDialog.Title = title;
            // The first filter shows files ending in the extension, which is expected with its
            // dot: ".xml" gives "*.xml". The second filter shows all files.
            openFileDialog.Filter = "Files|*" + extension + "|*|*.*";

            var result = openFileDialog.ShowDialog();

            // Show result
            if (result != null && result.Value)
            {
                return openFileDialog.FileName;
            }

            return string.Empty;
        }

        public string SaveFile(string initDirectory, string extension, string title)
        {
            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.InitialDirectory = initDirectory;
            saveFileDialog.DefaultExt = extension;
            saveFileDialog.ValidateNames = true;
            saveFileDialog.Title = title;
            // Appends DefaultExt when the typed name has no extension.
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "Files|*" + extension + "|*|*.*";

            var result = saveFileDialog.ShowDialog();

            // Show result
            if (result != null && result.Value)
            {
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        #endregion
    }
}
