using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// SML_ListEntry class
    /// <code>
    /// SML_ListEntry ::= SEQUENCE 
    /// {
    ///     objName                  OCTET STRING (SIZE(1..32)),
    ///     status                   SML_Status OPTIONAL,
    ///     valTime                  SML_Time OPTIONAL,
    ///     unit                     SML_Unit OPTIONAL,
    ///     scaler                   Integer8 OPTIONAL,
    ///     value                    SML_Value,
    ///     valueSignature           SML_Signature OPTIONAL
    /// } 
    /// </code>
    /// </summary>
    public sealed class SML_ListEntry : SMLSequence
    {
        /// <summary>
        /// Represents the ASN class name.
        /// </summary>
        public const string ConstSMLObjName = "SML_ListEntry";

        /// <summary>
        /// Each field below is held at a fixed slot in _SeqArray, from objName at 0 to
        /// valueSignature at 6.
        /// </summary>
        private OctetString _objName = null;
        
        private SML_Status _status = null;
        
        private SML_Time _valTime = null;
        
        private SML_Unit _unit = null;

        private Integer8 _scaler = null;

        private SML_Value _value = null;
        
        private SML_Signature _valueSignature = null;

        /// <summary>
        /// Gets or sets the obj name.
        /// </summary>
        /// <value>The obj name.</value>
        public OctetString ObjName
        {
            get
            {
                return _objName;
            }
            set
            {
                SetObjName(value);
            }
        }


        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public SML_Status Status
        {
            get
            {
                return _status;
            }
            set
            {
                SetStatus(value);
            }
        }


        /// <summary>
        /// Gets or sets the val time.
        /// </summary>
        /// <value>The val time.</value>
        public SML_Time ValTime
        {
            get
            {
                return _valTime;
            }
            set
            {
                SetValTime(value);
            }
        }


        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public SML_Unit Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                SetUnit(value);
            }
        }


        /// <summary>
        /// Gets or sets the scaler.
        /// </summary>
        /// <value>The scaler.</value>
        public Integer8 Scaler
        {
            get
            {
                return _scaler;
            }
            set
            {
                SetScaler(value);
            }
        }


        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public SML_Value Value
        {
            get
            {
                return _value;
            }
            set
            {
                SetValue(value);
            }
        }


        /// <summary>
        /// Gets or sets the value signature.
        /// </summary>
        /// <value>The value signature.</value>
        public SML_Signature ValueSignature
        {
            get
            {
                return _valueSignature;
            }
            set
            {
                SetValueSignature(value);
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_ListEntry" /> class.
        /// </summary>
        public SML_ListEntry()
        {
            // The members must exist before the constructor that takes values runs its setters
            // through this().
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// This constructor is used for entries built during decode or nested in an SML_List. It
        /// records the element name, variable name and optional flag.
        /// </summary>
        internal SML_ListEntry(string xmlElemName, string varName, bool isOptional) 
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }


        /// <summary>
        /// Creates an instance of <see cref="SML_ListEntry" /> class.
        /// </summary>
        /// <param name="objName">The obj name.</param>
        /// <param name="status">The status.</param>
        /// <param name="valTime">The val time.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="scaler">The scaler.</param>
        /// <param name="value">The value.</param>
        /// <param name="valueSignature">The value signature.</param>
        public SML_ListEntry(
                OctetString objName,
                SML_Status status,
                SML_Time valTime,
                SML_Unit unit,
                Integer8 scaler,
                SML_Value value,
                SML_Signature valueSignature)
                : this()
        {
            // The setters can run in any order, because each writes only its own slot.
            SetObjName(objName);
            SetStatus(status);
            SetValTime(valTime);
            SetUnit(unit);
            SetScaler(scaler);
            SetValue(value);
            SetValueSignature(valueSignature);
        }

        /// <summary>
        /// SetMember gets the current placeholder and the new value, and its result becomes the
        /// field. The same object is written to slot 0.
        /// </summary>
        private void SetObjName(OctetString objName)
        {
            _objName = SetMember(_objName, objName);
            _SeqArray[0] = _objName;
        }

        private void SetStatus(SML_Status status)
        {
            _status = SetMember(_status, status);
            // Slot 1 holds status.
            _SeqArray[1] = _status;
        }

        private void SetValTime(SML_Time valTime)
        {
            _valTime = SetMember(_valTime, valTime);
            // Slot 2 holds valTime.
            _SeqArray[2] = _valTime;
        }

        private void SetUnit(SML_Unit unit)
        {
            _unit = SetMember(_unit, unit);
            // Slot 3 holds unit.
            _SeqArray[3] = _unit;
        }

        private void SetScaler(Integer8 scaler)
        {
            _scaler = SetMember(_scaler, scaler);
            // Slot 4 holds scaler.
            _SeqArray[4] = _scaler;
        }

        private void SetValue(SML_Value value)
        {
            _value = SetMember(_value, value);
            // Slot 5 holds value, one of only two required members, along with objName.
            _SeqArray[5] = _value;
        }

        private void SetValueSignature(SML_Signature valueSignature)
        {
            _valueSignature = SetMember(_valueSignature, valueSignature);
            // Slot 6 holds valueSignature.
            _SeqArray[6] = _valueSignature;
        }

        /// <summary>
        /// Only objName and value are built as required. All other members are optional.
        /// </summary>
        private void CreateMembers()
        {	
            _objName = new OctetString(Resources.XML_EN_objName, "objName", false);
            _status = new SML_Status(Resources.XML_EN_status, "status", true);
            _valTime = new SML_Time(Resources.XML_EN_valTime, "valTime", true);
            _unit = new SML_Unit(Resources.XML_EN_unit, "unit", true);
            _scaler = new Integer8(Resources.XML_EN_scaler, "scaler", true);
            // value is built with ConstImplicit instead of a resource element name, unlike every
            // other member here.
            _value = new SML_Value(ConstImplicit, "value", false);
            _valueSignature = new SML_Signature(Resources.XML_EN_valueSignature, "valueSignature", true);

            // This array order sets the protocol order of the entry's seven fields. The setters'
            // indexes must match it.
            _SeqArray = new SMLObject[]{
                _objName
                ,_status
                ,_valTime
                ,_unit
                ,_scaler
                ,_value
                ,_valueSignature
            };

        }
    } // end class SML_ListEntry
} // end namespace
