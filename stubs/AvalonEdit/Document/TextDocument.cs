// Stands in for AvalonEdit's ICSharpCode.AvalonEdit.Document.TextDocument (AvalonEdit is not
// served by any registry here).
namespace ICSharpCode.AvalonEdit.Document
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The text a TextEditor shows and edits. Every change raises TextChanged; the line list is
    /// built again from the text after each change.
    /// </summary>
    public sealed class TextDocument
    {
        #region Fields

        private readonly StringBuilder _Text = new StringBuilder();

        private List<DocumentLine> _Lines;

        #endregion

        #region Constructors and Destructors

        public TextDocument()
        {
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised after every change of the text.
        /// </summary>
        public event EventHandler TextChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// The whole text.
        /// </summary>
        public string Text
        {
            get { return this._Text.ToString(); }
        }

        public int TextLength
        {
            get { return this._Text.Length; }
        }

        /// <summary>
        /// Number of lines; an empty document has one (empty) line.
        /// </summary>
        public int LineCount
        {
            get { return this.Lines.Count; }
        }

        /// <summary>
        /// The lines, first line at index 0. Line delimiters are "\r\n", "\n" and "\r".
        /// </summary>
        public IList<DocumentLine> Lines
        {
            get
            {
                if (this._Lines == null)
                {
                    this._Lines = this.BuildLines();
                }

                return this._Lines.AsReadOnly();
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Inserts text at the offset (0 to TextLength).
        /// </summary>
        public void Insert(int offset, string text)
        {
            this.Replace(offset, 0, text);
        }

        /// <summary>
        /// Removes length characters starting at the offset.
        /// </summary>
        public void Remove(int offset, int length)
        {
            this.Replace(offset, length, string.Empty);
        }

        /// <summary>
        /// Replaces length characters starting at the offset by the text (also the editor's way
        /// of writing the user's edits back).
        /// </summary>
        internal void Replace(int offset, int length, string text)
        {
            if (offset < 0 || offset > this._Text.Length)
            {
                throw new ArgumentOutOfRangeException("offset", offset, "0 <= offset <= " + this._Text.Length);
            }

            if (length < 0 || offset + length > this._Text.Length)
            {
                throw new ArgumentOutOfRangeException("length", length, "0 <= length, offset + length <= " + this._Text.Length);
            }

            this._Text.Remove(offset, length);
            this._Text.Insert(offset, text ?? string.Empty);
            this._Lines = null;

            this.TextChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        private List<DocumentLine> BuildLines()
        {
            var lines = new List<DocumentLine>();
            int start = 0;
            int i = 0;

            while (i < this._Text.Length)
            {
                char c = this._Text[i];
                if (c == '\r' || c == '\n')
                {
                    int delimiterLength = (c == '\r' && i + 1 < this._Text.Length && this._Text[i + 1] == '\n') ? 2 : 1;
                    lines.Add(new DocumentLine(start, i + delimiterLength - start));
                    i += delimiterLength;
                    start = i;
                }
                else
                {
                    i++;
                }
            }

            lines.Add(new DocumentLine(start, this._Text.Length - start));
            return lines;
        }

        #endregion
    }
}
