/*
 * Creates and tracks the application's folders. It covers the main and common app folders from the
 * folder provider, plus command list, XML request and logging subfolders. Each subfolder comes in
 * a default and a user-configured variant taken from settings. CreateDefaultFolders must run
 * before CreateUserFolders, because it points every working folder at its default.
 * CreateUserFolders then tries each user folder, keeping the default and resetting the setting on
 * failure. Failures are collected in Errors, and the boolean results report whether Errors stayed
 * empty.
 */
namespace SMLTerminal17.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using SMLTerminal17.Interfaces;

    using Ralvenor.Fennedor.Libraries.Providers.Folder;

    public class FolderService : IFolderService
    {
        private static string[] ComSubFolders = new[] { ".\\iec", ".\\dlms" };

        private static string[] LogSubFolders = new[] { ".\\main" };

        /// <summary>
        /// This is the shared Settings.Default instance, so the fallbacks written in the catch
        /// blocks change live settings seen by all code; nothing here saves them.
        /// </summary>
        private Properties.Settings settings = Properties.Settings.Default;

        public FolderService()
        {
            this.Errors = new List<string>();

            this.MainAppFolder = RalvenorAppFolder.BuildFullMainAppFolderName();
            this.CommonAppFolder = RalvenorAppFolder.BuildFullCommonAppFolderName();
        }

        public string MainAppFolder { get; private set; }

        public string CommonAppFolder { get; private set; }

        public string CommandListFolderDefault { get; private set; }

        public string CommandListFolder { get; private set; }

        public string XmlRequestFolderDefault { get; private set; }

        public string XmlRequestFolder { get; private set; }

        public string LoggingFolderDefault { get; private set; }

        public string LoggingFolder { get; private set; }

        public List<string> Errors { get; private set; }

        public bool CreateDefaultFolders()
        {
            // One try covers every step, so the first exception skips the rest and leaves the
            // later folder properties unchanged, null on a first call.
            this.Errors.Clear();

            try
            {
                RalvenorAppFolder.CreateMainAppFolder();
                this.CommandListFolderDefault = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppCommandListFileFolderDefault);
                // CommandListFolder, XmlRequestFolder and LoggingFolder start out on the default
                // setting; the user-setting folders are applied later by CreateUserFolders.
                this.CommandListFolder = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppCommandListFileFolderDefault);
                this.XmlRequestFolderDefault = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppXmlRequestFolderDefault);
                this.XmlRequestFolder = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppXmlRequestFolderDefault);
                this.LoggingFolderDefault = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppLogFileFolderDefault);
                this.LoggingFolder = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppLogFileFolderDefault);

                RalvenorAppFolder.CreateCommonAppFolder();
            }
            catch (Exception e)
            {
                this.Errors.Add(e.Message);
            }

            return this.Errors.Count == 0;
        }

        public bool CreateUserFolders()
        {
            this.Errors.Clear();

            // false lets errors from all three attempts accumulate: two failures leave two
            // messages and a false result.
            this.CreateUserCommandListFolder(false);
            this.CreateUserXmlRequestFolder(false);
            this.CreateUserLoggingFolder(false);

            return this.Errors.Count == 0;
        }

        public bool CreateUserCommandListFolder(bool clearErrors = true)
        {
            if (clearErrors)
            {
                this.Errors.Clear();
            }

            try
            {
                this.CommandListFolder = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppCommandListFileFolder);
            }
            catch (Exception e)
            {
                this.Errors.Add(GetUserFolderMsg(this.settings.AppCommandListFileFolder, e.Message));
                // The setting falls back to its default, while CommandListFolder keeps its
                // previous value, which is the default if CreateDefaultFolders has run.
                this.settings.AppCommandListFileFolder = this.settings.AppCommandListFileFolderDefault;
            }

            return this.Errors.Count == 0;
        }

        public bool CreateUserXmlRequestFolder(bool clearErrors = true)
        {
            if (clearErrors)
            {
                this.Errors.Clear();
            }

            try
            {
                this.XmlRequestFolder = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppXmlRequestFolder);
            }
            catch (Exception e)
            {
                this.Errors.Add(GetUserFolderMsg(this.settings.AppXmlRequestFolder, e.Message));
                this.settings.AppXmlRequestFolder = this.settings.AppXmlRequestFolderDefault;
            }

            return this.Errors.Count == 0;
        }

        public bool CreateUserLoggingFolder(bool clearErrors = true)
        {
            if (clearErrors)
            {
                this.Errors.Clear();
            }

            try
            {
                this.LoggingFolder = RalvenorAppFolder.CreateMainSubFolder(this.settings.AppLogFileFolder);
            }
            catch (Exception e)
            {
                this.Errors.Add(GetUserFolderMsg(this.settings.AppLogFileFolder, e.Message));
                this.settings.AppLogFileFolder = this.settings.AppLogFileFolderDefault;
            }

            return this.Errors.Count == 0;
        }

        /// <summary>
        /// Probes whether a subfolder could be created and returns null on success or the exception
        /// message. An existing folder returns null without a write test. For a new one, the folder
        /// is created, a random file is written and deleted, and the folder is removed again. A
        /// failure midway can leave the folder behind.
        /// </summary>
        public string CheckCreateFolder(string path)
        {
            string error = null;
            var fullPath = string.Empty;
            try
            {
                fullPath = RalvenorAppFolder.BuildFullMainSubFolderName(path);
                if (Directory.Exists(fullPath) == false)
                {
                    // Try to create the directory.
                    Directory.CreateDirectory(fullPath);

                    // Try to create random file
                    var file = Path.Combine(fullPath, Path.GetRandomFileName());
                    // Dispose closes the writer so the file is not held open when it is deleted.
                    File.CreateText(file).Dispose();
                    File.Delete(file);

                    // Try to delete directory
                    Directory.Delete(fullPath);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return error;
        }

        private static string GetUserFolderMsg(string folder, string msg)
        {
            // The message names the folder as written in the settings, not the full path that was
            // attempted.
            return string.Format("Can't create folder {0} ({1})", folder, msg);
        }
    }
}
