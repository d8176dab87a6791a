using System;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel.Composition;

using Caliburn.Micro;

using ICSharpCode.AvalonEdit.Document;

using SMLTerminal17.Interfaces;
using SMLTerminal17.Models;

using SMLTerminal17.Properties;

namespace SMLTerminal17.ViewModels
{
    /// <summary>
    /// Live pane that lists the exchanged XML messages in an AvalonEdit document, trimmed to
    /// AppXmlWindowLinesMax lines.
    /// </summary>
    [Export(typeof(ProgressXmlViewModel))]
    public class ProgressXmlViewModel : PropertyChangedBase
    {
        ICommandService _CommandService;
        TextDocument _SmlXmlDocument;

        [ImportingConstructor]
        public ProgressXmlViewModel(ICommandService commandService)
        {
            _CommandService = commandService;
            _CommandService.CommandXmlDataEvent += new EventHandler<CommandServiceEventArgs>(CommandXmlDataHandler);
            SmlXmlDocument = new TextDocument();
        }

        private delegate void UpdateSmlXmlDocumentDelegate(CommandServiceEventArgs e);

        #region EventHandlers
        private void CommandXmlDataHandler(object sender, CommandServiceEventArgs e)
        {
            // The document is only modified on the dispatcher thread, at Render priority, whatever
            // thread raised the event.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Render,
                new Action(
                                () =>
                                {
                                    UpdateSmlXmlDocument(e);
                                    return;
                                }
                                )
            );
        }
        #endregion EventHandlers

        #region Methods
        private void UpdateSmlXmlDocument(CommandServiceEventArgs e)
        {
            // addedLineCount is the number of lines the new entry adds: one per line feed in the XML, plus
            // the header line and the two trailing line feeds. With a maximum of 100, 98 lines
            // present and 2 line feeds in the XML, addedLineCount is 5 and i becomes 3, so the first 3
            // lines are removed before appending.
            int addedLineCount = 3;
            int i;
            for (i = 0; i < e.XmlText.Length; i++)
            {
                if (e.XmlText[i] == (char)0x0A)
                    addedLineCount++;
            }
            i = Math.Min(SmlXmlDocument.LineCount -  Settings.Default.AppXmlWindowLinesMax + addedLineCount, SmlXmlDocument.LineCount);
            if (i > 0)
            {
                // The offset ends after line i, including its delimiter, so only whole lines are
                // removed from the start.
                int offset = SmlXmlDocument.Lines[i - 1].Offset + SmlXmlDocument.Lines[i - 1].TotalLength;

                SmlXmlDocument.Remove(0, offset);
            }

            // insert a string at the end of the document
            if (e.RunIdRange[0] == e.RunIdRange[1])
            {
                SmlXmlDocument.Insert(SmlXmlDocument.TextLength, string.Format("{0} {1}:\n", (e.IsRequest ? "Request" : "Response"), e.RunIdRange[0]));
            }
            else
            {
                SmlXmlDocument.Insert(SmlXmlDocument.TextLength, string.Format("{0} {1} - {2}:\n", (e.IsRequest ? "Request" : "Response"), e.RunIdRange[0], e.RunIdRange[1]));
            }
            // insert a string at the end of the document
            SmlXmlDocument.Insert(SmlXmlDocument.TextLength, e.XmlText);
            // insert a string at the end of the document
            SmlXmlDocument.Insert(SmlXmlDocument.TextLength, "\n\n");
        }
        #endregion Methods

        #region Properties
        public TextDocument SmlXmlDocument
        {
            get { return _SmlXmlDocument; }
            set
            {
                _SmlXmlDocument = value;
                NotifyOfPropertyChange(nameof(SmlXmlDocument));
            }
        }
        #endregion Properties

        #region Command
        /// <summary>
        /// Sends the document as an XML request; no view or code calls it at present.
        /// </summary>
        public void SendRequestCommand()
        {
            // Sends the whole document text, including the headers and earlier entries.
            _CommandService.SendXmlRequest(SmlXmlDocument.Text);
        }
        #endregion Command
    }
}
