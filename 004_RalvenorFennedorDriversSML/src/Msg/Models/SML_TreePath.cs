/*
 * Models an SML tree path as a sequence of octet strings of any length, one per path step. The
 * entries are kept in _path_Entry, and that same array serves as _SeqArray. A path is filled
 * either from a caller's list through SetValue, or through the three protected overrides. Those
 * overrides build entries with index-based names and collect them back into the typed array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_TreePath : SMLSequenceOf
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_TreePath";

        #endregion

        #region private und protected Felder

        private OctetString[] _path_Entry; 

        #endregion

        #region public Properties

        /// <summary>
        /// Returns a new list copied from the array, so adding to it does not change the path.
        /// Before any entries exist, _path_Entry is null and ToList throws ArgumentNullException.
        /// </summary>
        public List<OctetString> PathEntries
        {
            get { return _path_Entry.ToList(); }
        }
        #endregion

        #region public Methoden

        public SML_TreePath()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal SML_TreePath(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        #region Konstruktoren

        public SML_TreePath(List<OctetString> pathEntries)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(pathEntries);
        }

        /// <summary>
        /// Names each entry with the path_Entry element name and a variable name that BuildVarName
        /// makes from the index, counting 0, 1, 2 in list order. An empty list still marks the path
        /// as set.
        /// </summary>
        private void SetValue(List<OctetString> pathEntries)
        {
            int i = 0;
            foreach (var pathEntry in pathEntries)
            {
                pathEntry.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_path_Entry, BuildVarName(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_path_Entry, i++));
            }
            _path_Entry = pathEntries.ToArray();
            // _SeqArray and _path_Entry are the same array, so a change through one shows in the
            // other. Because it is an OctetString[], storing any other SMLObject through _SeqArray
            // throws ArrayTypeMismatchException.
            _SeqArray = _path_Entry;

            IsAnyValueSet = true;
        }

        #endregion

        #endregion

        #region abstract und protected Methoden

        /// <summary>
        /// erzeugt die einzelnen Elemente des Arrays
        /// </summary>
        /// <param name="length">Anzahl der Elemente</param>
        protected override void createElements(int length)
        {
            // Builds length empty required entries, each named by its index, and shares the array
            // as _SeqArray; a length of zero gives an empty path.
            _path_Entry = new OctetString[length];
            for (int i = 0; i < length; i++)
            {
                _path_Entry[i] = new OctetString(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_path_Entry, BuildVarName(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_path_Entry, i), false);
            }
            _SeqArray = _path_Entry;
        }

        /// <summary>
        /// erzeugt ein einzelnes Element für die Liste
        /// </summary>
        /// <param name="n">Index des Listen-Eintrags</param>
        /// <returns>erzeugtes Sequence Element</returns>
        protected override SMLObject CreateElement(int n)
        {
            // Builds one entry named by index n and returns it without storing it anywhere.
            return new OctetString(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_path_Entry, BuildVarName(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_path_Entry, n), false);
        }

        /// <summary>
        /// überprüft die Elemente der Liste, ob sie den erwarteten Typ haben
        /// </summary>
        protected override void CreateList()
        {
            // Copies _SeqArray into a typed array; any element that is not an OctetString becomes
            // null through the as cast. Unlike SetValue, the path counts as set only when it has
            // at least one entry.
            _path_Entry = new OctetString[_SeqArray.Length];

            for (int i = 0; i < _SeqArray.Length; i++)
            {
                _path_Entry[i] = _SeqArray[i] as OctetString;
            }

            IsAnyValueSet = _SeqArray.Length != 0;
        }
        #endregion

        #region Methoden, die von object geerbt wurden

        public override string ToString()
        {
            return formatString();
        }
        #endregion
    }
}
