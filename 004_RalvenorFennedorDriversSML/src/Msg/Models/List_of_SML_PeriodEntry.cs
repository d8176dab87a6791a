/*
 * Wraps a sequence of SML_PeriodEntry items, with the typed array period_List_Entry and the base
 * _SeqArray sharing the same elements. A caller's list enters through SetValue, which names each
 * entry by its position. Decoding instead uses createElements or CreateElement to make blank named
 * entries, and CreateList to rebuild the typed array from whatever _SeqArray holds.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = List_of_SML_PeriodEntry;
    ///   SML_typeID = 0106;
    ///   SML_typeTL  = 0106;
    /// </summary>
    public sealed class List_of_SML_PeriodEntry : SMLSequenceOf
    {
        #region Constants
        public const string ConstSMLObjName = "List_of_SML_PeriodEntry";
        #endregion

        #region Properties

        public List<SML_PeriodEntry> PeriodListEntries
        {
            get
            {
                // Each call returns a fresh List copy, so changes to it do not reach the sequence.
                // The result is null before any entries exist.
                return period_List_Entry?.ToList(); ;
            }
        }

        private SML_PeriodEntry[] period_List_Entry { get; set; }

        #endregion

        #region Constructors

        public List_of_SML_PeriodEntry() 
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal List_of_SML_PeriodEntry(string xmlElemName, string varName, bool isOptional) 
        {
            // Element name, variable name and optionality come from the caller, but no entries are
            // created yet.
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        public List_of_SML_PeriodEntry(List<SML_PeriodEntry> periodListEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(periodListEntries);
        }

        #endregion

        #region Private Methods
        private void SetValue(List<SML_PeriodEntry> periodListEntries)
        {
            int itemNo = 0;
            // Each entry's variable name is rebuilt from its position, overwriting whatever
            // metadata it had. A null list throws in the foreach, and an empty list still marks
            // the value as set.
            foreach (var entry in periodListEntries)
            {
                entry.SetMetaData(Properties.Resources.XML_EN_period_List_Entry, BuildVarName(Properties.Resources.XML_EN_period_List_Entry, itemNo++));
            }
            period_List_Entry = periodListEntries.ToArray();
            // Sharing one array keeps period_List_Entry and the base sequence pointing at the same
            // entries.
            _SeqArray = period_List_Entry;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Get the newly created MemberArray with Members
        /// </summary>
        protected override void createElements(int length)
        {
            // Creates length empty, non-optional entries, for example indices 0 to 4 for a length
            // of 5, and makes them the base sequence.
            period_List_Entry = new SML_PeriodEntry[length];
            for (int i = 0; i < length; ++i)
            {
                period_List_Entry[i] = new SML_PeriodEntry(Properties.Resources.XML_EN_period_List_Entry, BuildVarName(Properties.Resources.XML_EN_period_List_Entry, i), false);
            }
            _SeqArray = period_List_Entry;
        }

        protected override SMLObject CreateElement(int n)
        {
            return new SML_PeriodEntry(Properties.Resources.XML_EN_period_List_Entry, BuildVarName(Properties.Resources.XML_EN_period_List_Entry, n), false);
        }

        protected override void CreateList()
        {
            period_List_Entry = new SML_PeriodEntry[_SeqArray.Length];
            // The as-cast turns any element of another type into null. IsAnyValueSet becomes true
            // only when at least one element exists.
            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                period_List_Entry[i] = _SeqArray[i] as SML_PeriodEntry;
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
