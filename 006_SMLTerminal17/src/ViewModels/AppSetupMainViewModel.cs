/*
 * Holds the general settings page as a working copy: command list and XML request folders, log
 * folder and file name, a continuous read interval and two log levels. Load with null data calls
 * OnCancel, which copies the stored values from Properties.Settings.Default into the bound
 * properties, and each setter raises a change notification so the view follows. OnOk writes the
 * working copy back, creates the user folders, reconfigures the tracer and publishes
 * CommandChanged. OnDefault refills the working copy from the default settings and applies the
 * default log setup to the tracer at once. The folder commands open a picker and take only a
 * non-empty answer.
 */
using System;
using System.Windows;
using System.ComponentModel.Composition;

using Caliburn.Micro;

using Ralvenor.Fennedor;
using Ralvenor.Fennedor.Drivers.SML.Data;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

using SMLTerminal17.Messages;
using SMLTerminal17.Interfaces;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// One tab page of the setup dialog; AppSetupViewModel creates it and calls Load, OnDefault,
    /// OnOk and OnCancel on it.
    /// </summary>
    public class AppSetupMainViewModel : AppSetupBaseViewModel
    {
        #region Fields
        /// <summary>
        /// Built on first read of the matching property and kept for the life of the page.
        /// </summary>
        Tuple<string,int>[] _LogLevelList;
        Tuple<string,int>[] _LogLevelListFile;

        /// <summary>
        /// The value is used both as a combo box index and as a log level; this works because entry
        /// n of LogLevelList carries level n.
        /// </summary>
        int _SelectedLogLevel; // store index
        int _SelectedLogLevelFile; // store index

        string _AppCommandListFolder;
        string _AppCommandListFileName;

        string _AppXmlRequestFolder;
        string _AppXmlRequestDefault;

        string _AppLogFileFolder;
        string _AppLogFileName;

        int _AppContinuousReadIntervalMs;

        /// <summary>
        /// Properties.Settings.Default is one shared instance, so values assigned here are seen at
        /// once by every other reader of the settings, including the other setup pages.
        /// </summary>
        Properties.Settings settings = Properties.Settings.Default;
        #endregion Fields

        public AppSetupMainViewModel(ISysCapability sysCapability, IMessageBoxService messageBoxService, IFileDialogService filedialogService, IFolderService folderService, IIOTracer tracer, IEventAggregator eventAggregator ) : 
            base(sysCapability, messageBoxService, filedialogService, folderService, tracer, eventAggregator )
        {
        }

        /// <summary>
        /// With null data the page resets to the stored settings. Any other value, such as the tab
        /// index string from AppSetupViewModel.LoadSelectedTab, leaves unsaved edits as they are.
        /// </summary>
        public override void Load(object data)
        {
            if( data == null )
            {
                OnCancel(this, new EventArgs());
            }
        }

        #region Properties
        /// <summary>
        /// Six entries with resource labels and levels 0 to 5 in order. For example, selecting
        /// index 3 stores 3, and 3 reaches the tracer as the level.
        /// </summary>
        public Tuple<string, int>[] LogLevelList
        {
            get
            {
                if (_LogLevelList == null)
                {
                    _LogLevelList = new Tuple<string, int>[]
                    {
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_0, 0),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_1, 1),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_2, 2),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_3, 3),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_4, 4),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_5, 5),
                    };
                }
                return _LogLevelList;
            }
        }
        /// <summary>
        /// Same labels and levels as LogLevelList, in a separate array, so the file log level
        /// selector has its own item instances.
        /// </summary>
        public Tuple<string, int>[] LogLevelListFile
        {
            get
            {
                if (_LogLevelListFile == null)
                {
                    _LogLevelListFile = new Tuple<string, int>[]
                    {
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_0, 0),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_1, 1),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_2, 2),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_3, 3),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_4, 4),
                        new Tuple<string,int>(Properties.Resources.AppSetupMainViewModel_LogLevelList_5, 5),
                    };
                }
                return _LogLevelListFile;
            }
        }


        /// <summary>
        /// Every read builds a fresh instance, so nothing set on one instance is seen by the next
        /// read.
        /// </summary>
        public HexStringViewModel HexStringVM
        {
            get { return new HexStringViewModel(); }
        }

        public int SelectedLogLevel
        {
            get { return _SelectedLogLevel; }
            set
            {
                _SelectedLogLevel = value;
                NotifyOfPropertyChange(nameof(SelectedLogLevel));
            }
        }
        public int SelectedLogLevelFile
        {
            get { return _SelectedLogLevelFile; }
            set
            {
                _SelectedLogLevelFile = value;
                NotifyOfPropertyChange(nameof(SelectedLogLevelFile));
            }
        }

        public string AppCommandFileListFolder
        {
            get { return _AppCommandListFolder; }
            set
            {
                _AppCommandListFolder = value;
                NotifyOfPropertyChange(nameof(AppCommandFileListFolder));
            }
        }
        public string AppCommandListDefault
        {
            get { return _AppCommandListFileName; }
            set
            {
                _AppCommandListFileName = value;
                NotifyOfPropertyChange(nameof(AppCommandListDefault));
            }
        }

        public string AppXmlRequestFolder
        {
            get { return _AppXmlRequestFolder; }
            set
            {
                _AppXmlRequestFolder = value;
                NotifyOfPropertyChange(nameof(AppXmlRequestFolder));
            }
        }
        public string AppXmlRequestDefault
        {
            get { return _AppXmlRequestDefault; }
            set
            {
                _AppXmlRequestDefault = value;
                NotifyOfPropertyChange(nameof(AppXmlRequestDefault));
            }
        }

        public string AppLogFileFolder
        {
            get { return _AppLogFileFolder; }
            set
            {
                _AppLogFileFolder = value;
                NotifyOfPropertyChange(nameof(AppLogFileFolder));
            }
        }
        public string AppLogFileName
        {
            get { return _AppLogFileName; }
            set
            {
                _AppLogFileName = value;
                NotifyOfPropertyChange(nameof(AppLogFileName));
            }
        }

        /// <summary>
        /// No range check is done here; the value is copied to settings unchanged on OK.
        /// </summary>
        public int AppContinuousReadIntervalMs
        {
            get { return _AppContinuousReadIntervalMs; }
            set
            {
                _AppContinuousReadIntervalMs = value;
                NotifyOfPropertyChange(nameof(AppContinuousReadIntervalMs));
            }
        }
        #endregion Properties

        #region Overrides
        /// <summary>
        /// Overwrites only the working copy; the stored settings stay unchanged until OnOk runs.
        /// </summary>
        public override void OnDefault(object sender, EventArgs e)
        {
            AppCommandFileListFolder = settings.AppCommandListFileFolderDefault;
            AppXmlRequestFolder = settings.AppXmlRequestFolderDefault;
            AppContinuousReadIntervalMs = settings.AppContinuousReadIntervalMsDefault;

            AppLogFileFolder = settings.AppLogFileFolderDefault;
            AppLogFileName = settings.AppLogFileNameDefault;
            AppCommandListDefault = settings.AppCommandListFileNameDefault;

            // The defaults are indexes into LogLevelList and LogLevelListFile, so they must lie
            // within 0 to 5 for the selectors to show them.
            SelectedLogLevel = settings.AppLogLevelDefault;
            SelectedLogLevelFile = settings.AppLogLevelFileDefault ;

            // Defaults reach the tracer at once, without waiting for OK.
            _Tracer.Setup(_FolderService.LoggingFolderDefault, settings.AppLogFileNameDefault, settings.AppLogLevelDefault, settings.AppLogLevelFileDefault);

        }
        /// <summary>
        /// AppSetupViewModel calls this on every page when OK is pressed, including pages that were
        /// never viewed.
        /// </summary>
        public override void OnOk(object sender, EventArgs e)
        {
            // Settings are assigned before the tracer call below, because that call reads the log
            // file name and levels back from settings.
            settings.AppCommandListFileFolder = AppCommandFileListFolder;
            settings.AppCommandListFileName = AppCommandListDefault;

            settings.AppXmlRequestFolder = AppXmlRequestFolder;
            settings.AppContinuousReadIntervalMs = AppContinuousReadIntervalMs;

            settings.AppLogFileFolder = AppLogFileFolder;
            settings.AppLogFileName = AppLogFileName;

            settings.AppLogLevel = SelectedLogLevel;
            settings.AppLogLevelFile = SelectedLogLevelFile;

            // check if logging folder exists, if not, create one
            _FolderService.CreateUserCommandListFolder(true);
            _FolderService.CreateUserXmlRequestFolder(true);
            _FolderService.CreateUserLoggingFolder(true);

            // The folder comes from the folder service, not from AppLogFileFolder directly.
            _Tracer.Setup(_FolderService.LoggingFolder, settings.AppLogFileName, settings.AppLogLevel, settings.AppLogLevelFile);

            // reload
            _EventAggregator.PublishOnUIThread(new AppSetupMessage { SetupEvent = AppSetupMessage.SetupEvents.CommandChanged });
        }
        /// <summary>
        /// Discards edits by copying the stored settings back through the property setters, so
        /// every bound control is notified. Load(null) also goes through here when the dialog is
        /// activated.
        /// </summary>
        public override void OnCancel(object sender, EventArgs e)
        {
            AppCommandFileListFolder = settings.AppCommandListFileFolder;
            AppXmlRequestFolder = settings.AppXmlRequestFolder;
            AppContinuousReadIntervalMs = settings.AppContinuousReadIntervalMs;

            AppLogFileFolder = settings.AppLogFileFolder;
            AppLogFileName = settings.AppLogFileName;
            SelectedLogLevel = settings.AppLogLevel;
            SelectedLogLevelFile = settings.AppLogLevelFile;

            AppCommandListDefault = settings.AppCommandListFileName;
        }
        #endregion Overrides

        #region Commands
        /// <summary>
        /// Called in Xaml
        /// </summary>
        public void CommandListFolderExecute()
        {
            // The picker starts at the stored folder, not the unsaved working value. A null or
            // empty answer leaves AppCommandFileListFolder unchanged.
            string selectedFolder = _FiledialogService.GetFolderName( settings.AppCommandListFileFolder, Properties.Resources.AppSetupMainViewModel_AppCommandFileListFolder_SelectFolder );
            if (!string.IsNullOrEmpty(selectedFolder))
            {
                AppCommandFileListFolder = selectedFolder;
            }
        }
        /// <summary>
        /// Called in Xaml
        /// </summary>
        public void XmlRequestFolderExecute()
        {
            // Same pattern as CommandListFolderExecute: the picker starts at the stored XML
            // request folder, and only a non-empty answer is taken.
            string selectedFolder = _FiledialogService.GetFolderName( settings.AppXmlRequestFolder, Properties.Resources.AppSetupMainViewModel_AppXmlRequestFolder_SelectFolder );
            if (!string.IsNullOrEmpty(selectedFolder))
            {
                AppXmlRequestFolder = selectedFolder;
            }
        }
        /// <summary>
        /// Called in Xaml
        /// </summary>
        public void LoggingFolderExecute()
        {
            // Same pattern again: the picker starts at the stored log folder, and only a non-empty
            // answer changes AppLogFileFolder.
            string selectedFolder = _FiledialogService.GetFolderName( settings.AppLogFileFolder, Properties.Resources.AppSetupMainViewModel_AppLoggingFolder_SelectFolder );
            if (!string.IsNullOrEmpty(selectedFolder))
            {
                AppLogFileFolder = selectedFolder;
            }
        }
        #endregion Commands
    }
}
