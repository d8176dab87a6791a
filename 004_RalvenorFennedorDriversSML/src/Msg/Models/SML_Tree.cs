/*
 * Models an SML tree node: a parameter name, an optional parameter value and an optional list of
 * child trees. The child list makes the structure recursive through List_of_SML_Tree. Each member
 * lives both in a typed field and at a fixed slot of _SeqArray. The setters, reached from the
 * properties and the full constructor, keep the two in step through SetMember.
 */
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_Tree : SMLSequence
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_Tree";
        #endregion

        #region private und protected Felder

        private OctetString   _parameterName;
        private SML_ProcParValue _parameterValue;
        private List_of_SML_Tree      _child_List;


        #endregion

        #region public Properties

        public OctetString ParameterName
        {
            get { return _parameterName; }
            set { SetParameterName(value); }
        }

        public SML_ProcParValue ParameterValue
        {
            get { return _parameterValue; }
            set { SetParameterValue(value); }
        }

        public List_of_SML_Tree Child_List
        {
            get { return _child_List; }
            set { SetChildList(value); }
        }

        #endregion

        #region Konstruktoren

        public SML_Tree()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }


        internal SML_Tree(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }
        #region Konstruktoren

        /// <summary>
        /// Default members are created first so the setters can write into _SeqArray; the passed
        /// objects then replace them slot by slot.
        /// </summary>
        public SML_Tree(OctetString parameterName, SML_ProcParValue parameterValue, List_of_SML_Tree childList)
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetParameterName(parameterName);
            SetParameterValue(parameterValue);
            SetChildList(childList);
        }

        private void SetParameterName(OctetString parameterName)
        {
            _parameterName = SetMember(_parameterName, parameterName);
            _SeqArray[0] = _parameterName;
        }

        private void SetParameterValue(SML_ProcParValue parameterValue)
        {
            _parameterValue = SetMember(_parameterValue, parameterValue);
            _SeqArray[1] = _parameterValue;
        }

        private void SetChildList(List_of_SML_Tree childList)
        {
            // Slot 2 holds the child list; each child is again an SML_Tree, so nesting depth is
            // bounded only by the data.
            _child_List = SetMember(_child_List, childList);
            _SeqArray[2] = _child_List;
        }
        #endregion

        #endregion

        #region private und protected Methoden

        private void CreateMembers()
        {
            _parameterName  = new OctetString(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_parameterName, "parameterName", false);
            // Only the parameter name is required; the value and the child list are created as
            // optional, so a node may carry neither.
            _parameterValue = new SML_ProcParValue(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_parameterValue, "parameterValue", true);
            _child_List     = new List_of_SML_Tree(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_child_List, "child_List", true);
            _SeqArray       = new SMLObject[]{_parameterName, _parameterValue, _child_List};
        }

        #endregion
    }
}
