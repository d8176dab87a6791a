/*
 * Keeps an editable XML request in an AvalonEdit TextDocument, tracks whether it has unsaved
 * edits, and loads, saves or sends it. Menu actions arrive as AppMenuMessage through the
 * Caliburn.Micro event aggregator, which the constructor subscribes to, and Handle branches on the
 * menu event. Each edit runs the TextChanged handler, which marks the document as changed and
 * publishes a menu refresh. The changed-flag setter publishes a file-menu refresh of its own.
 * Loading replaces the whole document and clears the flag only after the text is inserted, because
 * the insert itself raises TextChanged.
 */
namespace SMLTerminal17.ViewModels
{
    using System;
    using System.Windows;
    using System.Linq;
    using System.ComponentModel.Composition;
    using System.IO;
    using Caliburn.Micro;
    using ICSharpCode.AvalonEdit.Document;
    using Messages;
    using Models;
    using Properties;
    using Utilities;
    using Interfaces;

    /// <summary>Command View Model Implementation</summary>
    [Export(typeof(CommandXmlViewModel))]
    public class CommandXmlViewModel : PropertyChangedBase, IHandle<AppMenuMessage>, IHandle<AppStatusMessage>
    {
        #region Constructor

        private IMessageBoxService _MessageBoxService;
        private IMainMenu _MenuService;
        private IEventAggregator _EventAggregator;
        private ICommandService _CommandService;

        /// <summary>Constructor</summary>
        [ImportingConstructor]
        public CommandXmlViewModel(IAppStatus appStatus, IMessageBoxService messageBoxService, ICommandService commandService, IEventAggregator eventAggregator, IMainMenu menuService)
        {
            _MessageBoxService = messageBoxService;
            _CommandService = commandService;
            _MenuService = menuService;

            _EventAggregator = eventAggregator;
            // Subscribing here is what routes AppMenuMessage and AppStatusMessage instances to the
            // Handle overloads below.
            _EventAggregator.Subscribe(this);

            SmlXmlDocument = new TextDocument();
            // The handler has to be attached to every TextDocument this class creates, or its
            // edits would no longer set the changed flag or refresh the menus.
            SmlXmlDocument.TextChanged += SmlXmlDocumentTextChangedHandler;
        }

        #endregion

        #region Handled Events

        /// <summary>Application Status Message Handler </summary>
        /// <param name="message">The message.</param>
        public void Handle(AppStatusMessage message)
        {
        }

        /// <summary>Application Menu Message Handler</summary>
        /// <param name="message">The message.</param>
        public void Handle(AppMenuMessage message)
        {
            if (message.MenuEvent == AppMenuMessage.MenuEvents.PreOpenXmlRequestFile)
            {
                // Before another file is opened, unsaved edits are offered for saving; an
                // unchanged document skips the question entirely.
                if (XmlDocumentHasChanged)
                {
                    var ok = _MessageBoxService.ShowQuestionBox(string.Format(Resources.CommandXmlViewModel_MsgBox_FileChangedMessage, XmlDocumentName), 
                        Resources.CommandXmlViewModel_MsgBox_FileChangedTitle);
                    // ShowQuestionBox returns a nullable bool, so only an explicit true saves;
                    // false or null goes on without saving and the edits are lost when the open
                    // replaces the document.
                    if (ok.HasValue && ok.Value)
                    {
                        SaveXmlRequestCommand();
                    }
                }
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.OpenXmlRequestFile)
            {
                OpenXmlFile(message.Parameter.ToString());
                // The name is set after loading, and its setter also raises a change for the
                // file-name-only property.
                XmlDocumentName = message.Parameter.ToString();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.SaveXmlRequestFile)
            {
                SaveXmlRequestCommand();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.SaveXmlRequestFileAs)
            {
                SaveXmlFile(message.Parameter.ToString());
                XmlDocumentName = message.Parameter.ToString();
            }
            else if (message.MenuEvent == AppMenuMessage.MenuEvents.CommCommandXmlExec)
            {
                SendRequestCommand();
            }
        }

        #endregion

        #region Helper Methods

        private void SaveXmlFile(string filename)
        {
            if (string.IsNullOrEmpty(filename)) return;

            // A StreamWriter opened this way overwrites any existing file instead of appending to
            // it.
            using (TextWriter stream = new StreamWriter(filename)) 
            {
                stream.Write(SmlXmlDocument.Text.ToArray());
                XmlDocumentHasChanged = false;
            }
        }

        private void OpenXmlFile(string filename)
        {
            if (string.IsNullOrEmpty(filename)) return;

            // remove event
            SmlXmlDocument.TextChanged -= SmlXmlDocumentTextChangedHandler;
            // The old document is detached from the handler and replaced rather than cleared, so
            // the bound editor receives a fresh document through the property change notification.
            SmlXmlDocument = new TextDocument();
            SmlXmlDocument.TextChanged += SmlXmlDocumentTextChangedHandler;

            using (TextReader stream = new StreamReader(filename))
            {
                SmlXmlDocument.Insert(0, stream.ReadToEnd());
            }
            // Insert raises TextChanged and sets the flag to true, so it is reset here to make a
            // freshly loaded file count as unchanged.
            XmlDocumentHasChanged = false;
        }

        #endregion

        #region SML Xml Request

        private TextDocument _SmlXmlDocument;
        public TextDocument SmlXmlDocument
        {
            get { return _SmlXmlDocument; }
            set
            {
                _SmlXmlDocument = value;
                NotifyOfPropertyChange(() => SmlXmlDocument);
            }
        }

        private void SmlXmlDocumentTextChangedHandler(object sender, EventArgs e)
        {
            XmlDocumentHasChanged = true;
            // Send is enabled only while the text is non-empty, so every edit can switch it on or
            // off.
            NotifyOfPropertyChange(() => CanSendRequestCommand);
            _EventAggregator.PublishOnUIThread(new AppMenuRefreshMessage
            {
                RefreshEvent = AppMenuRefreshMessage.RefreshEvents.ProcessXmlRequest,
                CanExecutes = new[]{ CanSendRequestCommand }
            });
        }

        private bool _XmlDocumentHasChanged;
        public bool XmlDocumentHasChanged
        {
            get { return _XmlDocumentHasChanged; }
            set
            {
                _XmlDocumentHasChanged = value;
                NotifyOfPropertyChange(() => XmlDocumentHasChanged);
                NotifyOfPropertyChange(() => CanSaveXmlRequestCommand);
                // The middle entry of this three-value array follows the flag, while the other two
                // are always true.
                _EventAggregator.PublishOnUIThread(new AppMenuRefreshMessage
                {
                    RefreshEvent = AppMenuRefreshMessage.RefreshEvents.FileMenu,
                    CanExecutes = new[] { true, _XmlDocumentHasChanged, true }
                });
            }
        }

        private string _XmlDocumentName;
        public string XmlDocumentName
        {
            get { return _XmlDocumentName; }
            set
            {
                _XmlDocumentName = value;
                NotifyOfPropertyChange(() => XmlDocumentName);
                NotifyOfPropertyChange(() => XmlDocumentNameOnly);
            }
        }

        public string XmlDocumentNameOnly
        {
            // Path.GetFileName drops the directory part, so "C:\req\a.xml" becomes "a.xml".
            get {  return Path.GetFileName(XmlDocumentName); }
        }

        /// <summary>Opens XML Request File</summary>
        public void OpenXmlRequestCommand()
        {
            _MenuService.OpenXmlRequest();
        }

        /// <summary>Gets a value indicating whether [is open file enabled].</summary>
        public bool CanOpenXmlRequestCommand { get { return true; } }

        /// <summary>Saves XML Request File</summary>
        public void SaveXmlRequestCommand()
        {
            // A changed document that has never been named goes through the menu service's save-as
            // path instead. Otherwise it is written to the current name, and SaveXmlFile returns
            // early when that name is empty, so an unchanged, unnamed document is not written.
            if (XmlDocumentHasChanged && string.IsNullOrEmpty(XmlDocumentName))
            {
                _MenuService.SaveXmlRequestAs();
                return;
            }
            SaveXmlFile(XmlDocumentName);
        }

        /// <summary>Gets a value indicating whether [is save file enabled].</summary>
        public bool CanSaveXmlRequestCommand { get { return XmlDocumentHasChanged; } }

        /// <summary>Send Request</summary>
        public void SendRequestCommand()
        {
            // The current text is sent whether or not it has been saved.
            _CommandService.SendXmlRequest(SmlXmlDocument.Text);
        }

        /// <summary>Gets a value indicating whether [can send request command].</summary>
        public bool CanSendRequestCommand { get { return SmlXmlDocument.Text.Length > 0; } }

        #endregion
    }
}
