/*
 * Models one period entry as a five-member sequence: object name, unit, scaler, value and an
 * optional signature, held both in typed fields and in the inherited _SeqArray in that order.
 * Property setters and the full constructor pass through private setters that replace a member via
 * SetMember and rewrite its slot. This keeps each field and its array slot pointing at the same
 * object.
 */
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_PeriodEntry : SMLSequence
    {
        public const string ConstSMLObjName = "SML_PeriodEntry";

        private OctetString _objName;
        private SML_Unit _unit;
        private Integer8 _scaler;
        private SML_Value _value;
        private SML_Signature _valueSignature;

        public OctetString ObjName
        {
            get { return _objName; }
            set { SetObjName(value); }
        }
        public SML_Unit Unit
        {
            get { return _unit; }
            set { SetUnit(value); }
        }

        public Integer8 Scaler
        {
            get { return _scaler; }
            set { SetScaler(value); }
        }

        public SML_Value Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        public SML_Signature ValueSignature
        {
            get { return _valueSignature; }
            set { SetValueSignature(value); }
        }

        public SML_PeriodEntry()
            : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        internal SML_PeriodEntry(string xmlElemNames, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional); CreateMembers();
        }

        /// <summary>
        /// CreateMembers must run first because the setters write into _SeqArray slots 0–4, which
        /// exist only after it.
        /// </summary>
        public SML_PeriodEntry(OctetString objName, SML_Unit unit, Integer8 scaler, SML_Value value, SML_Signature valueSignature)
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetObjName(objName);
            SetUnit(unit);
            SetScaler(scaler);
            SetValue(value);
            SetValueSignature(valueSignature);
        }

        private void SetObjName(OctetString objName)
        {
            // SetMember's result replaces the field, and the slot is rewritten with it so that the
            // sequence encodes the new member.
            _objName = SetMember(_objName, objName);
            _SeqArray[0] = _objName;
        }

        /// <summary>
        /// Slot numbers are fixed by the order in CreateMembers; changing that order means changing
        /// every index in these setters.
        /// </summary>
        private void SetUnit(SML_Unit unit)
        {
            _unit = SetMember(_unit, unit);
            _SeqArray[1] = _unit;
        }

        private void SetScaler(Integer8 scaler)
        {
            _scaler = SetMember(_scaler, scaler);
            _SeqArray[2] = _scaler;
        }

        private void SetValue(SML_Value value)
        {
            _value = SetMember(_value, value);
            _SeqArray[3] = _value;
        }

        private void SetValueSignature(SML_Signature valueSignature)
        {
            _valueSignature = SetMember(_valueSignature, valueSignature);
            _SeqArray[4] = _valueSignature;
        }

        /// <summary>
        /// Builds default members in wire order. Only valueSignature is created optional, and value
        /// takes ConstImplicit as its element name rather than a resource name.
        /// </summary>
        private void CreateMembers()
        {
            _objName = new OctetString(Resources.XML_EN_objName, "objName", false);
            _unit = new SML_Unit(Resources.XML_EN_unit, "unit", false);
            _scaler = new Integer8(Resources.XML_EN_scaler, "scaler", false);
            _value = new SML_Value(ConstImplicit, "value", false);
            _valueSignature = new SML_Signature(Resources.XML_EN_valueSignature, "valueSignature", true);
            _SeqArray = new SMLObject[] { _objName, _unit, _scaler, _value, _valueSignature };
        }
    }
}
