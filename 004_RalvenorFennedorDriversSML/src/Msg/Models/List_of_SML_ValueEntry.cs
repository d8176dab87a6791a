/*
 * Wraps a sequence of SML_ValueEntry items in two views over one array: value_List_Entry and the
 * base _SeqArray. SetValue accepts a caller's list and names each entry by its position. For
 * decoding, createElements or CreateElement build blank named entries, and CreateList rebuilds
 * value_List_Entry from what _SeqArray contains.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = List_of_SML_ValueEntry;
    ///   SML_typeID = 0108;
    ///   SML_typeTL  = 0108;
    /// </summary>
    public sealed class List_of_SML_ValueEntry : SMLSequenceOf
    {
        #region Constants
        public const string ConstSMLObjName = "List_of_SML_ValueEntry";
        #endregion

        #region Properties

        public List<SML_ValueEntry> ValueListEntries
        {
            get
            {
                // Hands out a new List copy per call, so the sequence is not changed through it.
                // It is null until entries are set or created.
                return value_List_Entry?.ToList(); ;
            }
        }

        private SML_ValueEntry[] value_List_Entry { get; set; }

        #endregion

        #region Constructors

        public List_of_SML_ValueEntry() 
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal List_of_SML_ValueEntry(string xmlElemName, string varName, bool isOptional) 
        {
            // Stores the caller's element name, variable name and optionality. Entries come later.
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        public List_of_SML_ValueEntry(List<SML_ValueEntry> valueListEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(valueListEntries);
        }

        #endregion

        #region Private Methods
        private void SetValue(List<SML_ValueEntry> valueListEntries)
        {
            int itemNo = 0;
            // Every entry gets a variable name from its index, replacing earlier metadata. A null
            // list throws, and even an empty list marks the value as set.
            foreach (var entry in valueListEntries)
            {
                entry.SetMetaData(Properties.Resources.XML_EN_value_List_Entry, BuildVarName(Properties.Resources.XML_EN_value_List_Entry, itemNo++));
            }
            value_List_Entry = valueListEntries.ToArray();
            // Assigning one array to both fields keeps the typed list and the base sequence in
            // agreement.
            _SeqArray = value_List_Entry;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Get the newly created MemberArray with Members
        /// </summary>
        protected override void createElements(int length)
        {
            // Creates length blank, non-optional entries, for example entries 0 and 1 for a length
            // of 2, and exposes them as _SeqArray.
            value_List_Entry = new SML_ValueEntry[length];
            for (int i = 0; i < length; ++i)
            {
                value_List_Entry[i] = new SML_ValueEntry(Properties.Resources.XML_EN_value_List_Entry, BuildVarName(Properties.Resources.XML_EN_value_List_Entry, i), false);
            }
            _SeqArray = value_List_Entry;
        }

        protected override SMLObject CreateElement(int n)
        {
            return new SML_ValueEntry(Properties.Resources.XML_EN_value_List_Entry, BuildVarName(Properties.Resources.XML_EN_value_List_Entry, n), false);
        }

        protected override void CreateList()
        {
            value_List_Entry = new SML_ValueEntry[_SeqArray.Length];
            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                // Any element of another type is stored as null by the as-cast. The value is set
                // only if the sequence is non-empty.
                value_List_Entry[i] = _SeqArray[i] as SML_ValueEntry;
            }
            IsAnyValueSet = _SeqArray.Length > 0;
        }
        #endregion

        public override string ToString()
        {
            return formatString();
        }

    }
}
