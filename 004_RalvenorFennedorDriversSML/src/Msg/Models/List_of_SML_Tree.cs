/*
 * Wraps a sequence of SML_Tree nodes, keeping tree_Entry and the base _SeqArray on the same array.
 * SetValue adopts a caller's list and names each node by its index. Decoding goes through
 * createElements or CreateElement for blank named nodes, then CreateList copies _SeqArray back
 * into tree_Entry.
 */
using System.Collections.Generic;
using System.Linq;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = List_of_SML_Tree;
    ///   SML_typeID = 0107;
    ///   SML_typeTL  = 0107;
    /// </summary>
    public sealed class List_of_SML_Tree : SMLSequenceOf
    {
        #region Constants
        public const string ConstSMLObjName = "List_of_SML_Tree";
        #endregion

        #region Properties

        public List<SML_Tree> TreeEntries
        {
            get
            {
                // A new List is returned each call, so changes to it do not alter the sequence.
                // Null is returned while no nodes exist.
                if (tree_Entry != null)
                {
                    return tree_Entry.ToList();
                }
                return null;
            }
        }

        private SML_Tree[] tree_Entry { get; set; }

        #endregion

        #region Constructors

        public List_of_SML_Tree() 
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal List_of_SML_Tree(string xmlElemNames, string varName, bool isOptional) 
        {
            // Uses the caller's element name, variable name and optionality, and leaves the node
            // list empty.
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }

        public List_of_SML_Tree(List<SML_Tree> treeEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(treeEntries);
        }

        #endregion

        #region Private Methods
        private void SetValue(List<SML_Tree> treeEntries)
        {
            int itemNo = 0;
            // Each node is renamed by its position. A null list throws in the foreach, and an
            // empty list is still flagged as set.
            foreach (var entry in treeEntries)
            {
                entry.SetMetaData(Properties.Resources.XML_EN_tree_Entry, BuildVarName(Properties.Resources.XML_EN_tree_Entry, itemNo++));
            }
            tree_Entry = treeEntries.ToArray();
            // Sharing the array keeps tree_Entry and the base sequence identical.
            _SeqArray = tree_Entry;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Get the newly created MemberArray with Members
        /// </summary>
        protected override void createElements(int length)
        {
            // Builds length blank, non-optional nodes, so a length of 4 gives nodes numbered 0 to
            // 3.
            tree_Entry = new SML_Tree[length];
            for (int i = 0; i < length; ++i)
            {
                tree_Entry[i] = new SML_Tree(Properties.Resources.XML_EN_tree_Entry, BuildVarName(Properties.Resources.XML_EN_tree_Entry, i), false);
            }
            _SeqArray = tree_Entry;
        }

        protected override SMLObject CreateElement(int n)
        {
            return new SML_Tree(Properties.Resources.XML_EN_tree_Entry, BuildVarName(Properties.Resources.XML_EN_tree_Entry, n), false);
        }

        protected override void CreateList()
        {
            tree_Entry = new SML_Tree[_SeqArray.Length];
            // Nodes of another type become null through the as-cast. The value counts as set only
            // when at least one node exists.
            for (int i = 0; i < _SeqArray.Length; ++i)
            {
                tree_Entry[i] = _SeqArray[i] as SML_Tree;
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
