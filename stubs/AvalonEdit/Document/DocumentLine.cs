// Stands in for AvalonEdit's ICSharpCode.AvalonEdit.Document.DocumentLine (AvalonEdit is not
// served by any registry here).
namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// One line of a TextDocument, as it was when the document's line list was read.
    /// </summary>
    public sealed class DocumentLine
    {
        #region Constructors and Destructors

        internal DocumentLine(int offset, int totalLength)
        {
            this.Offset = offset;
            this.TotalLength = totalLength;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Offset of the line's first character in the document.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Length of the line including its line delimiter ("\r\n", "\n" or "\r"; none after the
        /// last line).
        /// </summary>
        public int TotalLength { get; private set; }

        #endregion
    }
}
