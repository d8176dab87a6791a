using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_ProfObjHeaderEntry Objects.
    /// </summary>
    public sealed class SML_ProfObjHeaderEntry : SMLSequence
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_ProfObjHeaderEntry";

        /// <summary>
        ///     Holds the object name
        /// </summary>
        private OctetString _objName;

        /// <summary>
        ///     Holds the Unit
        /// </summary>
        private SML_Unit _unit;

        /// <summary>
        ///     Holds the Scaler
        /// </summary>
        private Integer8 _scaler;

        /// <summary>
        ///     Sets/Returns the object name
        /// </summary>
        public OctetString ObjName
        {
            get => _objName;
            set => SetObjName(value);
        }

        /// <summary>
        ///     SML_Unit unit
        /// </summary>
        public SML_Unit Unit
        {
            get => _unit;
            set => SetUnit(value);
        }

        /// <summary>
        ///     Integer8 scaler
        /// </summary>
        public Integer8 Scaler
        {
            get => _scaler;
            set => SetScaler(value);
        }

        /// <summary>
        ///     Meta Object Name of SML_ProfObjHeaderEntry
        /// </summary>
        public SML_ProfObjHeaderEntry() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        internal SML_ProfObjHeaderEntry(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        ///     Full constructor
        /// </summary>
        /// <param name="objName">
        ///     OctetString objName
        /// </param>
        /// <param name="unit">
        ///     SML_Unit unit
        /// </param>
        /// <param name="scaler">
        ///     Integer8 scaler
        /// </param>
        public SML_ProfObjHeaderEntry(OctetString objName, SML_Unit unit, Integer8 scaler) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetObjName(objName);
            SetUnit(unit);
            SetScaler(scaler);
        }

        /// <summary>
        ///     Sets the object name member to a new value.
        /// </summary>
        /// <param name="objName">
        ///     OctetString objName
        /// </param>
        private void SetObjName(OctetString objName)
        {
            // SetMember may hand back a different instance than the argument, so the field takes
            // its result rather than the argument itself.
            _objName = SetMember(_objName, objName);
            // Slot 0 of _SeqArray is the objName position in the encoded sequence; the field and
            // the array slot must always point to the same object.
            _SeqArray[0] = _objName;
        }

        /// <summary>
        ///     Set the Unit member to a new value.
        /// </summary>
        /// <param name="unit">
        ///     SML_Unit unit
        /// </param>
        private void SetUnit(SML_Unit unit)
        {
            _unit = SetMember(_unit, unit);
            // Slot 1 holds the unit; the order objName, unit, scaler fixes the order on the wire.
            _SeqArray[1] = _unit;
        }

        /// <summary>
        ///     Set the Scaler member to a new value.
        /// </summary>
        /// <param name="scaler">
        ///     Integer8 scaler
        /// </param>
        private void SetScaler(Integer8 scaler)
        {
            _scaler = SetMember(_scaler, scaler);
            // Slot 2 holds the scaler.
            _SeqArray[2] = _scaler;
        }

        private void CreateMembers()
        {
            _objName = new OctetString(Resources.XML_EN_objName, "objName", false);
            _unit = new SML_Unit(Resources.XML_EN_unit, "unit", false);
            _scaler = new Integer8(Resources.XML_EN_scaler, "scaler", false);
            // The array order sets the order in which the fields are encoded and decoded, so it
            // must match the slot indices used by the setters. All three fields are mandatory.
            _SeqArray = new SMLObject[] {_objName, _unit, _scaler};
        }
    }
}
