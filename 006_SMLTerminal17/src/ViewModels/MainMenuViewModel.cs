/*
 * Backs the main menu and toolbar toggles, working in two directions over the event aggregator.
 * Menu actions publish an AppMenuMessage on the UI thread for other subscribers to act on, or
 * resolve a view model from the container and show it as a modal dialog. Enabled states arrive the
 * other way, as AppMenuRefreshMessage events that Handle copies into the Can... guard properties,
 * so bound menu items enable or disable. Toolbar flags start from the saved settings. Each change
 * is written back to that settings object and announced with a ToolbarVisibillity message.
 */
using Caliburn.Micro;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;

using SMLTerminal17.Interfaces;
using SMLTerminal17.Messages;
using SMLTerminal17.Properties;

using Ralvenor.Fennedor.Libraries.Providers.Updator;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// Exported under IMainMenu, so importers receive this instance through the interface rather
    /// than the concrete type.
    /// </summary>
    [Export(typeof(IMainMenu))]
    public class MainMenuViewModel : AppBaseViewModel, IMainMenu, IHandle<AppMenuRefreshMessage>
    {
        private IWindowManager _WindowManager;
        private IMessageBoxService _MessageService;
        private IFileDialogService _DialogService;
        private IFolderService _FolderService;
        private IEventAggregator _EventAggregator;
        /// <summary>
        /// Shared settings object: the constructor reads the toolbar flags from it, and every
        /// toolbar setter writes its flag back into it.
        /// </summary>
        private Settings _Settings = Settings.Default;

        /// <summary>
        /// Backing fields for the guard properties. They default to false, so every communication
        /// item stays disabled until a CommunicationMenu refresh enables it.
        /// </summary>
        private bool _CanOpenXmlRequest;
        private bool _CanSaveXmlRequest;
        private bool _CanSaveXmlRequestAs;
        private bool _CanCommCommandRead;
        private bool _CanCommCommandWrite;
        private bool _CanCommCommandAction;
        private bool _CanCommCommandReadGrp;
        private bool _CanCommCommandWriteGrp;
        private bool _CanCommCommandActionGrp;
        private bool _CanCommCommandContReadStart;
        private bool _CanCommCommandContReadStop;

        [ImportingConstructor]
        public MainMenuViewModel(IAppStatus appStatus, IWindowManager windowManager,
                                 IMessageBoxService messageService, IFileDialogService dialogService, IFolderService folderService, 
                                 IEventAggregator eventAggregator) : base(appStatus)
        {
            _WindowManager = windowManager;
            _MessageService = messageService;
            _DialogService = dialogService;
            _FolderService = folderService;
            _EventAggregator = eventAggregator;

            // Without this subscription Handle is never called, and the menu's enabled states
            // would never change after construction.
            _EventAggregator.Subscribe(this);

            // Toolbar Default Settings
            //
            _ToolbarChannelChecked = _Settings.ToolbarChannelVisibility;
            // These lines and the one above assign backing fields, not properties. Construction
            // therefore writes no settings, raises no change notifications and publishes no
            // ToolbarVisibillity messages.
            _ToolbarSerialChecked = _Settings.ToolbarComCOMVisibility;
            _ToolbarComUSBChecked = _Settings.ToolbarComUSBVisibility;
            _ToolbarEthernetChecked = _Settings.ToolbarEthernetVisibility;
            _ToolbarProtocolChecked = _Settings.ToolbarProtocolVisibility;
            _ToolbarCommandChecked = _Settings.ToolbarCommandVisibillity;

            // Starting file-menu state: open and save-as are enabled, and plain save stays
            // disabled until a FileMenu refresh says otherwise.
            _CanOpenXmlRequest = true;
            _CanSaveXmlRequest = false;
            _CanSaveXmlRequestAs = true;
        }

        /// <summary>
        /// Reads CanExecutes by position, and the meaning of each position depends on RefreshEvent.
        /// For example, a FileMenu refresh with {true, false, true} enables open, disables save and
        /// enables save-as. Any other RefreshEvent value is ignored.
        /// </summary>
        public void Handle(AppMenuRefreshMessage message)
        {
            if (message.RefreshEvent == AppMenuRefreshMessage.RefreshEvents.FileMenu)
            {
                CanOpenXmlRequest = message.CanExecutes[0];
                CanSaveXmlRequest = message.CanExecutes[1];
                CanSaveXmlRequestAs = message.CanExecutes[2];
            }
            else if (message.RefreshEvent == AppMenuRefreshMessage.RefreshEvents.ViewMenu)
            {
                // Goes through the property setters, so each changed flag is also saved and a
                // ToolbarVisibillity message is published. These setters return early on an
                // unchanged value, so a refresh that matches the current state publishes nothing.
                ToolbarSerialChecked = message.CanExecutes[0];
                ToolbarComUSBChecked = message.CanExecutes[1];
                ToolbarEthernetChecked = message.CanExecutes[2];
            }
            else if (message.RefreshEvent == AppMenuRefreshMessage.RefreshEvents.CommunicationMenu)
            {
                // This branch needs at least eight entries, in this order: read, write, action,
                // the three group variants, then continuous-read start and stop. A shorter array
                // throws IndexOutOfRangeException partway through and leaves the earlier guards
                // already updated.
                CanCommCommandRead = message.CanExecutes[0];
                CanCommCommandWrite = message.CanExecutes[1];
                CanCommCommandAction = message.CanExecutes[2];
                CanCommCommandReadGrp = message.CanExecutes[3];
                CanCommCommandWriteGrp = message.CanExecutes[4];
                CanCommCommandActionGrp = message.CanExecutes[5];
                CanCommCommandContReadStart = message.CanExecutes[6];
                CanCommCommandContReadStop = message.CanExecutes[7];
            }
        }

        /// <summary>
        /// Tries up to four candidates and keeps the first that exists: configured name in the user
        /// folder, default name in the user folder, configured name in the default folder, then
        /// default name in the default folder. If none exists, nothing is published and nothing is
        /// reported.
        /// </summary>
        public void LoadDefaultCommandList()
        {
            // Load default Command File
            string fileName = string.Empty;
            fileName = Path.Combine(_FolderService.CommandListFolder, Settings.Default.AppCommandListFileName);
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(_FolderService.CommandListFolder, Settings.Default.AppCommandListFileNameDefault);
            }
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(_FolderService.CommandListFolderDefault, Settings.Default.AppCommandListFileName);
            }
            if (!File.Exists(fileName))
            {
                fileName = Path.Combine(_FolderService.CommandListFolderDefault, Settings.Default.AppCommandListFileNameDefault);
            }

            // Checked again because the last fallback may also be missing, and a load message
            // should carry only an existing path.
            if (File.Exists(fileName))
            {
                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.LoadCommandFile,
                    Parameter = fileName
                });
            }
        }

        /// <summary>
        /// Ends the whole application, not only this view.
        /// </summary>
        public void CloseApplication()
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Opens a file dialog in the command-list folder, filtered to .xml. A null or empty result
        /// means nothing was chosen, and no load message goes out.
        /// </summary>
        public void LoadCommadFile()
        {
            string fileName = _DialogService.OpenFile(_FolderService.CommandListFolder, ".xml", Resources.MainMenuViewModel_LoadCommandListHeader);

            if (!string.IsNullOrEmpty(fileName))
            {
                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.LoadCommandFile,
                    Parameter = fileName
                });
            }
        }

        /// <summary>
        /// The PreOpenXmlRequestFile message is published before the dialog opens. Subscribers
        /// receive it even when the user then cancels and no OpenXmlRequestFile follows.
        /// </summary>
        public void OpenXmlRequest()
        {
            // Closing File, if necessary
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.PreOpenXmlRequestFile,
                Parameter = null
            });

            // Open File
            string fileName = _DialogService.OpenFile(_FolderService.XmlRequestFolder, ".xml", Resources.MainMenuViewModel_OpenXmlRequestHeader);

            // Process File; a cancelled dialog gives an empty name and keeps the current document
            if (!string.IsNullOrEmpty(fileName))
            {
                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.OpenXmlRequestFile,
                    Parameter = fileName
                });
            }
        }

        /// <summary>
        /// Following Caliburn.Micro's Can-prefix convention, this property is the guard for the
        /// OpenXmlRequest action. The change notification makes bound controls re-query it, so a
        /// FileMenu refresh takes effect immediately.
        /// </summary>
        public bool CanOpenXmlRequest
        {
            get
            {
                return _CanOpenXmlRequest;
            }
            set
            {
                _CanOpenXmlRequest = value;
                NotifyOfPropertyChange(() => CanOpenXmlRequest);
            }
        }

        /// <summary>
        /// Publishes the save request without a file name; only SaveXmlRequestAs supplies one.
        /// </summary>
        public void SaveXmlRequest()
        {
            // Save File
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.SaveXmlRequestFile,
                Parameter = null
            });
        }

        public bool CanSaveXmlRequest
        {
            get
            {
                return _CanSaveXmlRequest;
            }
            set
            {
                _CanSaveXmlRequest = value;
                NotifyOfPropertyChange(() => CanSaveXmlRequest);
            }
        }

        /// <summary>
        /// Asks for a target name in the request folder, filtered to .xml, and passes it as the
        /// message parameter.
        /// </summary>
        public void SaveXmlRequestAs()
        {
            string fileName = _DialogService.SaveFile(_FolderService.XmlRequestFolder, ".xml", Resources.MainMenuViewModel_SaveAsXmlRequestHeader);

            // Save File under a new Name; a cancelled dialog gives an empty name and saves nothing
            if (!string.IsNullOrEmpty(fileName))
            {
                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.SaveXmlRequestFileAs,
                    Parameter = fileName
                });
            }
        }

        public bool CanSaveXmlRequestAs
        {
            get
            {
                return _CanSaveXmlRequestAs;
            }
            set
            {
                _CanSaveXmlRequestAs = value;
                NotifyOfPropertyChange(() => CanSaveXmlRequestAs);
            }
        }

        /// <summary>
        /// Resolves this dialog and the two below from the IoC container by concrete type and shows
        /// each modally through the window manager. The cast assumes the container returns that
        /// exact type.
        /// </summary>
        public void E320FwUpdateExecute()
        {
            E320FwUpdateViewModel fwUpdateViewModel = (E320FwUpdateViewModel)IoC.GetInstance(typeof(E320FwUpdateViewModel), null);
            _WindowManager.ShowDialog(fwUpdateViewModel);
        }

        public void AppSetupExecute()
        {
            AppSetupViewModel appSetupModel = (AppSetupViewModel)IoC.GetInstance(typeof(AppSetupViewModel), null);
            _WindowManager.ShowDialog(appSetupModel);
        }

        public void AppAboutExecute()
        {
            AppAboutViewModel appAbout = (AppAboutViewModel)IoC.GetInstance(typeof(AppAboutViewModel), null);
            _WindowManager.ShowDialog(appAbout);
        }

        /// <summary>
        /// Creates a new updater bound to the window manager for each call and asks it to open its
        /// web page.
        /// </summary>
        public void AppAboutOnWeb()
        {
            var updater = new RalvenorAppUpdator(_WindowManager);
            updater.OpenWeb();
        }

        /// <summary>
        /// Each communication action follows this pattern: it publishes its own MenuEvent with no
        /// parameter, and its guard is set from one position of a CommunicationMenu refresh.
        /// </summary>
        public void CommCommandRead()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandRead,
            });
        }

        /// <summary>
        /// Guard for CommCommandRead, taken from position 0 of a CommunicationMenu refresh.
        /// </summary>
        public bool CanCommCommandRead
        {
            get
            {
                return _CanCommCommandRead;
            }
            set
            {
                _CanCommCommandRead = value;
                NotifyOfPropertyChange(() => CanCommCommandRead);
            }
        }


        public void CommCommandWrite()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandWrite,
            });
        }

        /// <summary>
        /// Guard for CommCommandWrite, taken from position 1.
        /// </summary>
        public bool CanCommCommandWrite
        {
            get
            {
                return _CanCommCommandWrite;
            }
            set
            {
                _CanCommCommandWrite = value;
                NotifyOfPropertyChange(() => CanCommCommandWrite);
            }
        }

        public void CommCommandAction()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandAction,
            });
        }

        /// <summary>
        /// Guard for CommCommandAction, taken from position 2.
        /// </summary>
        public bool CanCommCommandAction
        {
            get
            {
                return _CanCommCommandAction;
            }
            set
            {
                _CanCommCommandAction = value;
                NotifyOfPropertyChange(() => CanCommCommandAction);
            }
        }

        public void CommCommandReadGrp()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandReadGrp,
            });
        }

        /// <summary>
        /// Guard for CommCommandReadGrp, taken from position 3.
        /// </summary>
        public bool CanCommCommandReadGrp
        {
            get
            {
                return _CanCommCommandReadGrp;
            }
            set
            {
                _CanCommCommandReadGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandReadGrp);
            }
        }


        public void CommCommandWriteGrp()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandWriteGrp,
            });
        }

        /// <summary>
        /// Guard for CommCommandWriteGrp, taken from position 4.
        /// </summary>
        public bool CanCommCommandWriteGrp
        {
            get
            {
                return _CanCommCommandWriteGrp;
            }
            set
            {
                _CanCommCommandWriteGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandWriteGrp);
            }
        }

        public void CommCommandActionGrp()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandActionGrp,
            });
        }

        /// <summary>
        /// Guard for CommCommandActionGrp, taken from position 5.
        /// </summary>
        public bool CanCommCommandActionGrp
        {
            get
            {
                return _CanCommCommandActionGrp;
            }
            set
            {
                _CanCommCommandActionGrp = value;
                NotifyOfPropertyChange(() => CanCommCommandActionGrp);
            }
        }


        public void CommCommandContReadStart()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandContReadStart,
            });
        }

        /// <summary>
        /// Guard for CommCommandContReadStart, taken from position 6.
        /// </summary>
        public bool CanCommCommandContReadStart
        {
            get
            {
                return _CanCommCommandContReadStart;
            }
            set
            {
                _CanCommCommandContReadStart = value;
                NotifyOfPropertyChange(() => CanCommCommandContReadStart);
            }
        }

        public void CommCommandContReadStop()
        {
            _EventAggregator.PublishOnUIThread(new AppMenuMessage
            {
                MenuEvent = AppMenuMessage.MenuEvents.CommCommandContReadStop,
            });
        }

        /// <summary>
        /// Guard for CommCommandContReadStop, taken from position 7.
        /// </summary>
        public bool CanCommCommandContReadStop
        {
            get
            {
                return _CanCommCommandContReadStop;
            }
            set
            {
                _CanCommCommandContReadStop = value;
                NotifyOfPropertyChange(() => CanCommCommandContReadStop);
            }
        }

        /// <summary>
        /// This setter has no equality check, unlike the serial, USB and Ethernet ones. Every
        /// assignment, even of the current value, notifies, saves the setting and publishes a
        /// ToolbarVisibillity message.
        /// </summary>
        public bool _ToolbarChannelChecked;
        public bool ToolbarChannelChecked
        {
            get
            {
                return _ToolbarChannelChecked;
            }
            set
            {
                _ToolbarChannelChecked = value;
                NotifyOfPropertyChange(() => ToolbarChannelChecked);
                _Settings.ToolbarChannelVisibility = value;

                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.ToolbarVisibillity
                });
            }
        }

        /// <summary>
        /// This setter returns early when the value is unchanged. Only a real change notifies,
        /// stores ToolbarComCOMVisibility and publishes the message.
        /// </summary>
        public bool _ToolbarSerialChecked;
        public bool ToolbarSerialChecked
        {
            get
            {
                return _ToolbarSerialChecked;
            }
            set
            {
                if (_ToolbarSerialChecked == value)
                {
                    return;
                }
                _ToolbarSerialChecked = value;
                NotifyOfPropertyChange(() => ToolbarSerialChecked);
                _Settings.ToolbarComCOMVisibility = value;

                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.ToolbarVisibillity
                });
            }
        }

        /// <summary>
        /// Same early return on an unchanged value; a real change stores ToolbarComUSBVisibility.
        /// </summary>
        public bool _ToolbarComUSBChecked;
        public bool ToolbarComUSBChecked
        {
            get
            {
                return _ToolbarComUSBChecked;
            }
            set
            {
                if (_ToolbarComUSBChecked == value)
                {
                    return;
                }
                _ToolbarComUSBChecked = value;
                NotifyOfPropertyChange(() => ToolbarComUSBChecked);
                _Settings.ToolbarComUSBVisibility = value;

                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.ToolbarVisibillity
                });
            }
        }

        /// <summary>
        /// Same early return on an unchanged value; a real change stores ToolbarEthernetVisibility.
        /// </summary>
        public bool _ToolbarEthernetChecked;
        public bool ToolbarEthernetChecked
        {
            get
            {
                return _ToolbarEthernetChecked;
            }
            set
            {
                if (_ToolbarEthernetChecked == value)
                {
                    return;
                }
                _ToolbarEthernetChecked = value;
                NotifyOfPropertyChange(() => ToolbarEthernetChecked);
                _Settings.ToolbarEthernetVisibility = value;

                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.ToolbarVisibillity
                });
            }
        }

        /// <summary>
        /// No equality check here: every assignment saves ToolbarProtocolVisibility and publishes
        /// the message.
        /// </summary>
        public bool _ToolbarProtocolChecked;
        public bool ToolbarProtocolChecked
        {
            get
            {
                return _ToolbarProtocolChecked;
            }
            set
            {
                _ToolbarProtocolChecked = value;
                NotifyOfPropertyChange(() => ToolbarProtocolChecked);
                _Settings.ToolbarProtocolVisibility = value;

                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.ToolbarVisibillity
                });
            }
        }

        /// <summary>
        /// No equality check here: every assignment saves ToolbarCommandVisibillity and publishes
        /// the message.
        /// </summary>
        public bool _ToolbarCommandChecked;
        public bool ToolbarCommandChecked
        {
            get
            {
                return _ToolbarCommandChecked;
            }
            set
            {
                _ToolbarCommandChecked = value;
                NotifyOfPropertyChange(() => ToolbarCommandChecked);
                _Settings.ToolbarCommandVisibillity = value;

                _EventAggregator.PublishOnUIThread(new AppMenuMessage
                {
                    MenuEvent = AppMenuMessage.MenuEvents.ToolbarVisibillity
                });
            }
        }

        /// <summary>
        /// Maps numbers 1 to 6 to the six toolbars and flips the matching flag through its setter,
        /// so saving and publishing follow. For example, toolbarNo 3 turns a shown USB toolbar off.
        /// Any other number does nothing.
        /// </summary>
        public void ToolbarVisibillity(int toolbarNo)
        {
            if (toolbarNo == 1)
            {
                ToolbarChannelChecked = !ToolbarChannelChecked;
            }
            else if (toolbarNo == 2)
            {
                ToolbarSerialChecked = !ToolbarSerialChecked;
            }
            else if (toolbarNo == 3)
            {
                ToolbarComUSBChecked = !ToolbarComUSBChecked;
            }
            else if (toolbarNo == 4)
            {
                ToolbarEthernetChecked = !ToolbarEthernetChecked;
            }
            else if (toolbarNo == 5)
            {
                ToolbarProtocolChecked = !ToolbarProtocolChecked;
            }
            else if (toolbarNo == 6)
            {
                ToolbarCommandChecked = !ToolbarCommandChecked;
            }
        }

        /// <summary>
        /// Flow: resolve AppLicense, let the updater process update info for that license, and
        /// compare only if that step returns true. A result of false or null from the comparison
        /// leaves the application running.
        /// </summary>
        public async void AppCheckForUpdate()
        {
            var updater = new RalvenorAppUpdator(_WindowManager);

            AppLicense appLicense = (AppLicense)IoC.GetInstance(typeof(AppLicense), null);

            try
            {
                if (updater.ProcessUpdateInfoDefault(appLicense.License, false) == true)
                {
                    bool? doUpdate = updater.CompareToNewVersion(Assembly.GetExecutingAssembly());

                    // Update available
                    if (doUpdate.HasValue && doUpdate.Value == true)
                    {
                        // Awaits the download, starts the returned path as a new process, then
                        // shuts this application down, so the started process keeps running on its
                        // own.
                        System.Diagnostics.Process.Start(await updater.Download(null));
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
            catch (Exception ex)
            {
                // Builds one line per exception along the InnerException chain, outermost first.
                // An exception wrapping one inner exception gives two lines in the error box.
                var msg = new StringBuilder();
                var inner = ex;
                msg.AppendFormat("{0}\n", inner.Message);
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                    msg.AppendFormat("{0}\n", inner.Message);
                }
                _MessageService.ShowErrorBox(msg.ToString(),
                                            "SMLTerminal17 Update");
            }
        }
    }
}
