/*
 * Wraps a sequence of SML_ObjReqEntry items, keeping a typed array and the base _SeqArray pointing
 * at the same elements. Entries come either from a caller's list through SetValue, which names
 * each entry by its index, or from decoding. During decoding, createElements or CreateElement make
 * blank named entries, and CreateList rebuilds the typed array from _SeqArray.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = List_of_SML_ObjReqEntry;
    ///   SML_typeID = 0105;
    ///   SML_typeTL  = 0105;
    /// </summary>
    public sealed class List_of_SML_ObjReqEntry : SMLSequenceOf
    {
        #region Constants
        public const string ConstSMLObjName = "List_of_SML_ObjReqEntry";
        #endregion

        #region Properties

        /// <summary>
        /// Returns a new List copied from the typed array on each call, so adding or removing items
        /// in it does not change the sequence. It is null until entries have been set or created.
        /// </summary>
        public List<SML_ObjReqEntry> ObjectListEntries
        {
            get
            {
                return object_List_Entry?.ToList(); ;
            }
        }

        private SML_ObjReqEntry[] object_List_Entry { get; set; }

        #endregion

        #region Constructors

        public List_of_SML_ObjReqEntry() 
        {
            // Sets only the object name, so no entries exist until SetValue or decoding fills
            // them.
            SetMetaObjName(ConstSMLObjName);
        }

        internal List_of_SML_ObjReqEntry(string xmlElemName, string varName, bool isOptional) 
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        public List_of_SML_ObjReqEntry(List<SML_ObjReqEntry> objectListEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(objectListEntries);
        }

        #endregion

        #region Private Methods
        private void SetValue(List<SML_ObjReqEntry> objectListEntries)
        {
            int itemNo = 0;
            // Renames every caller entry in place by its position, so the first entry gets index 0
            // in its variable name. A null list throws from the foreach, and the set flag is
            // raised even for an empty list.
            foreach (var entry in objectListEntries)
            {
                entry.SetMetaData(Properties.Resources.XML_EN_object_List_Entry, BuildVarName(Properties.Resources.XML_EN_object_List_Entry, itemNo++));
            }
            object_List_Entry = objectListEntries.ToArray();
            // Assigning the same array to _SeqArray keeps the typed view and the base sequence in
            // step.
            _SeqArray = object_List_Entry;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Get the newly created MemberArray with Members
        /// </summary>
        protected override void createElements(int length)
        {
            // Builds length blank, non-optional entries named by index, for example three entries
            // numbered 0 to 2 for a length of 3, and publishes them through _SeqArray.
            object_List_Entry = new SML_ObjReqEntry[length];
            for (int i = 0; i < length; ++i)
            {
                object_List_Entry[i] = new SML_ObjReqEntry(Properties.Resources.XML_EN_object_List_Entry, BuildVarName(Properties.Resources.XML_EN_object_List_Entry, i), false);
            }
            _SeqArray = object_List_Entry;
        }

        protected override SMLObject CreateElement(int n)
        {
            return new SML_ObjReqEntry(Properties.Resources.XML_EN_object_List_Entry, BuildVarName(Properties.Resources.XML_EN_object_List_Entry, n), false);
        }

        protected override void CreateList()
        {
            // Copies each _SeqArray element with an as-cast, so an element of another type ends up
            // as null. An empty sequence leaves the value marked unset.
            object_List_Entry = new SML_ObjReqEntry[_SeqArray.Length];
            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                object_List_Entry[i] = _SeqArray[i] as SML_ObjReqEntry;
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
