/*
 * Wraps a sequence of SML_ProfObjPeriodEntry items, holding them both in the typed array
 * period_List_Entry and in the base _SeqArray. SetValue adopts a caller's list and renames each
 * entry by its position. During decoding, createElements or CreateElement supply blank named
 * entries, and CreateList rebuilds the typed array from _SeqArray.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = List_of_SML_ProfObjPeriodEntry;
    ///   SML_typeID = 0106;
    ///   SML_typeTL  = 0106;
    /// </summary>
    public sealed class List_of_SML_ProfObjPeriodEntry : SMLSequenceOf
    {
        #region Constants
        public const string ConstSMLObjName = "List_of_SML_ProfObjPeriodEntry";
        #endregion

        #region Properties

        public List<SML_ProfObjPeriodEntry> ProfObjPeriodEntries
        {
            get
            {
                // Copies the array into a new List on every call, so edits to the result do not
                // change the sequence. It is null before entries exist.
                return period_List_Entry?.ToList(); ;
            }
        }

        private SML_ProfObjPeriodEntry[] period_List_Entry { get; set; }

        #endregion

        #region Constructors

        public List_of_SML_ProfObjPeriodEntry()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal List_of_SML_ProfObjPeriodEntry(string xmlElemNames, string varName, bool isOptional)
        {
            // Records the element name, variable name and optionality supplied by the caller,
            // without creating entries.
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }

        public List_of_SML_ProfObjPeriodEntry(List<SML_ProfObjPeriodEntry> profObjPeriodEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(profObjPeriodEntries);
        }

        #endregion

        #region Private Methods
        private void SetValue(List<SML_ProfObjPeriodEntry> profObjPeriodEntries)
        {
            int itemNo = 0;
            // The variable name of each entry is rebuilt from its position, replacing its previous
            // metadata. A null list throws, and an empty one still sets IsAnyValueSet.
            foreach (var entry in profObjPeriodEntries)
            {
                entry.SetMetaData(Properties.Resources.XML_EN_period_List_Entry, BuildVarName(Properties.Resources.XML_EN_period_List_Entry, itemNo++));
            }
            period_List_Entry = profObjPeriodEntries.ToArray();
            // Pointing _SeqArray at the same array makes the typed entries visible through the
            // base sequence.
            _SeqArray = period_List_Entry;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Get the newly created MemberArray with Members
        /// </summary>
        protected override void createElements(int length)
        {
            // Creates length non-optional entries with index-based names, for example entries 0, 1
            // and 2 for a length of 3.
            period_List_Entry = new SML_ProfObjPeriodEntry[length];
            for (int i = 0; i < length; ++i)
            {
                period_List_Entry[i] = new SML_ProfObjPeriodEntry(Properties.Resources.XML_EN_period_List_Entry, BuildVarName(Properties.Resources.XML_EN_period_List_Entry, i), false);
            }
            _SeqArray = period_List_Entry;
        }

        protected override SMLObject CreateElement(int n)
        {
            return new SML_ProfObjPeriodEntry(Properties.Resources.XML_EN_period_List_Entry, BuildVarName(Properties.Resources.XML_EN_period_List_Entry, n), false);
        }

        protected override void CreateList()
        {
            period_List_Entry = new SML_ProfObjPeriodEntry[_SeqArray.Length];
            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                // The as-cast yields null for any element of another type. An empty _SeqArray
                // leaves the value unset.
                period_List_Entry[i] = _SeqArray[i] as SML_ProfObjPeriodEntry;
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
