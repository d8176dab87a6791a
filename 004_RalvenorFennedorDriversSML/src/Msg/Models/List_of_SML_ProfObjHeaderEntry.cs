/*
 * Wraps a sequence of SML_ProfObjHeaderEntry items, keeping the typed array header_List_Entry and
 * the base _SeqArray on the same elements. SetValue takes a caller's list and names each entry by
 * its index. For decoding, createElements or CreateElement produce blank named entries, and
 * CreateList copies _SeqArray back into the typed array.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = List_of_SML_ProfObjHeaderEntry;
    ///   SML_typeID = 0106;
    ///   SML_typeTL  = 0106;
    /// </summary>
    public sealed class List_of_SML_ProfObjHeaderEntry : SMLSequenceOf
    {
        #region Constants
        public const string ConstSMLObjName = "List_of_SML_ProfObjHeaderEntry";
        #endregion

        #region Properties

        public List<SML_ProfObjHeaderEntry> ProfObjHeaderEntries
        {
            get
            {
                // Returns a new List each call, so callers cannot change the sequence through it.
                // It is null while no entries exist.
                return header_List_Entry?.ToList(); ;
            }
        }

        private SML_ProfObjHeaderEntry[] header_List_Entry { get; set; }

        #endregion

        #region Constructors

        public List_of_SML_ProfObjHeaderEntry()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal List_of_SML_ProfObjHeaderEntry(string xmlElemNames, string varName, bool isOptional)
        {
            // Takes the element name, variable name and optionality from the caller. Entries are
            // added later.
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }

        public List_of_SML_ProfObjHeaderEntry(List<SML_ProfObjHeaderEntry> profObjHeaderEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(profObjHeaderEntries);
        }

        #endregion

        #region Private Methods
        private void SetValue(List<SML_ProfObjHeaderEntry> profObjHeaderEntries)
        {
            int itemNo = 0;
            // Overwrites each caller entry's element and variable names by position. A null list
            // throws here, and an empty list is still flagged as set.
            foreach (var entry in profObjHeaderEntries)
            {
                entry.SetMetaData(Properties.Resources.XML_EN_header_List_Entry, BuildVarName(Properties.Resources.XML_EN_header_List_Entry, itemNo++));
            }
            header_List_Entry = profObjHeaderEntries.ToArray();
            // The same array instance goes into _SeqArray, so the base sequence and
            // header_List_Entry cannot drift apart.
            _SeqArray = header_List_Entry;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Get the newly created MemberArray with Members
        /// </summary>
        protected override void createElements(int length)
        {
            // Builds length blank, non-optional headers named by index, so a length of 2 yields
            // entries 0 and 1.
            header_List_Entry = new SML_ProfObjHeaderEntry[length];
            for (int i = 0; i < length; ++i)
            {
                header_List_Entry[i] = new SML_ProfObjHeaderEntry(Properties.Resources.XML_EN_header_List_Entry, BuildVarName(Properties.Resources.XML_EN_header_List_Entry, i), false);
            }
            _SeqArray = header_List_Entry;
        }

        protected override SMLObject CreateElement(int n)
        {
            return new SML_ProfObjHeaderEntry(Properties.Resources.XML_EN_header_List_Entry, BuildVarName(Properties.Resources.XML_EN_header_List_Entry, n), false);
        }

        protected override void CreateList()
        {
            // Elements of a different type become null through the as-cast. The value counts as
            // set only for a non-empty sequence.
            header_List_Entry = new SML_ProfObjHeaderEntry[_SeqArray.Length];
            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                header_List_Entry[i] = _SeqArray[i] as SML_ProfObjHeaderEntry;
            }
            IsAnyValueSet = _SeqArray.Length > 0;
        }
        #endregion

        public override string ToString()
        {
            return formatString();
        }

        /// <summary>
        /// Produces names such as header_List_Entry[3] for n = 3, using a fixed prefix instead of
        /// the resource name.
        /// </summary>
        private string BuildVarName(int n)
        {
            return "header_List_Entry[" + n.ToString() + "]";
        }
    }
}
