using System.Collections.Generic;
using System.Linq;
using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// SML_List type class
    /// <code>
    /// SML_List ::= SEQUENCE (SIZE(1..255)) OF  SML_ListEntry
    /// </code>
    /// </summary>
    public sealed class SML_List : SMLSequenceOf 
    {
        #region Constant and Fields

        /// <summary>
        /// Represents the ASN class name.
        /// </summary>
        public const string ConstSMLObjName = "SML_List";
        /// <summary>
        /// This array backs _SeqArray, so reading the entries and encoding them see the same
        /// objects.
        /// </summary>
        private SML_ListEntry[] _valListEntry;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of list entries.
        /// </summary>
        /// <value>The list of entries.</value>
        public List<SML_ListEntry> ListEntries
        {
            get 
            {
                // Returns a new List on each call. Adding to or removing from it leaves this
                // SML_List unchanged.
                return _valListEntry.ToList();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="SML_List" /> class.
        /// </summary>
        public SML_List()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        /// <summary>
        /// This constructor is used when the list is nested as a member. No entries exist until
        /// values are set or decoded.
        /// </summary>
        internal SML_List(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }


        /// <summary>
        /// Creates an instance of <see cref="SML_List" /> class.
        /// </summary>
        /// <param name="listEntries">The list of list entries.</param>
        public SML_List(List<SML_ListEntry> listEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(listEntries);
        }

        /// <summary>
        /// Names each entry by its position, then fixes the array, so the encoded order follows the
        /// order of the given list.
        /// </summary>
        private void SetValue(List<SML_ListEntry> listEntries)
        {
            int n = 0;

            foreach (SML_ListEntry e in listEntries)
            {
                // Entry names are built from their zero-based index, so the first entry gets index
                // 0, the same as in the decode path.
                e.SetMetaData(Resources.XML_EN_valListEntry, BuildVarName(Resources.XML_EN_valListEntry, n++));
            }

            _valListEntry = listEntries.ToArray();
            _SeqArray = _valListEntry;
            // IsAnyValueSet is set to true even when the given list is empty.
            IsAnyValueSet = true;
        }



		/// <summary>
		/// Creates an instance of <see cref="SML_List" /> class.
		/// </summary>
		/// <param name="stream">The incomming data stream.</param>
        public SML_List(System.IO.MemoryStream stream)
        {
            // Builds the list straight from encoded data. The entries come from Decode, not from a
            // constructor argument.
            SetMetaObjName(ConstSMLObjName);
            Decode(stream);
        }
        #endregion

        #region DecodeAndCreate

        /// <summary>
        /// Called during decode with the element count read from the stream. It makes one empty
        /// entry per element, with the same naming as SetValue.
        /// </summary>
        protected override void createElements(int length)
        {
            _valListEntry = new SML_ListEntry[length];

            for (int i = 0; i < length; ++i)
            {
                _valListEntry[i] = new SML_ListEntry(Resources.XML_EN_valListEntry, BuildVarName(Resources.XML_EN_valListEntry, i), false);
            }

            _SeqArray = _valListEntry;
        }

        /// <summary>
        /// Makes a single empty entry for position n. The name uses the same index scheme as the
        /// other paths.
        /// </summary>
        protected override SMLObject CreateElement(int n)
        {
            return new SML_ListEntry(Resources.XML_EN_valListEntry, BuildVarName(Resources.XML_EN_valListEntry, n), false);
        }

        /// <summary>
        /// Rebuilds the typed array from _SeqArray after decoding. An element that isn't an
        /// SML_ListEntry becomes null through the as cast.
        /// </summary>
        protected override void CreateList()
        {
            _valListEntry = new SML_ListEntry[_SeqArray.Length];

            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                _valListEntry[i] = _SeqArray[i] as SML_ListEntry;
            }

            // IsAnyValueSet depends only on whether any elements were decoded. An empty list
            // leaves the value unset.
            if (_SeqArray.Length > 0)
            {
                IsAnyValueSet = true;
            }
            else
            {
                IsAnyValueSet = false;
            }
        }
        #endregion

        public override string ToString()
        {
            return formatString();
        }


    } // end class
} // end namespace
