/*
 * Models one typed field of a COSEM command for XML definition files and editing. Name, type,
 * size, validation and value are serialized as attributes, and the validation rules as repeated
 * elements. The type predicates are computed from FieldType and left out of the XML. Every setter
 * raises a property-change notification, and Value also raises ValueChangedEvent with the old and
 * new text when it actually changes.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Cosem.Models
{
    [Serializable()]
    [XmlType(Namespace = "http://tempuri.org/XMLSchema.xsd")]
    public class CosemField : CosemCmdBase
    {
        private CosemValidation[] _Validations;
        private string _Name;
        private SMLTypes _FieldType;
        private bool _IsComplex;
        private int _FieldSize;
        private string _Value;
        private FieldValidationTypes _Validation;

        /// <summary>
        /// Raised after the property-change notification, and only when Value changes.
        /// </summary>
        public event EventHandler<CosemFieldEventArgs> ValueChangedEvent;

        /// <summary>
        /// These defaults match the DefaultValue attributes on IsComplex and Value, so
        /// XmlSerializer leaves those attributes out while they stay unchanged. FieldSize -1 has no
        /// such attribute and is always written.
        /// </summary>
        public CosemField()
        {
            _IsComplex = true;
            _FieldSize = -1;
            _Value = "";
        }

        [XmlElement("Validations")]
        public CosemValidation[] Validations
        {
            get
            {
                return this._Validations;
            }
            set
            {
                this._Validations = value;
                NotifyOfPropertyChange("Validations");
            }
        }

        [XmlAttributeAttribute()]
        public string Name
        {
            get { return this._Name; }
            set
            {
                this._Name = value;
                NotifyOfPropertyChange("Name");
            }
        }

        [XmlAttributeAttribute()]
        public SMLTypes FieldType
        {
            get { return this._FieldType; }
            set
            {
                _FieldType = value;
                NotifyOfPropertyChange("FieldType");
            }
        }

        [XmlAttributeAttribute()]
        [DefaultValue(true)]
        public bool IsComplex
        {
            get { return this._IsComplex; }
            set
            {
                _IsComplex = value;
                NotifyOfPropertyChange("IsComplex");
            }
        }

        [XmlAttributeAttribute()]
        public int FieldSize
        {
            get { return this._FieldSize; }
            set
            {
                _FieldSize = value;
                NotifyOfPropertyChange("FieldSize");
            }
        }

        [XmlAttributeAttribute()]
        [DefaultValue("")]
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // Compares with string equality, so assigning the same text raises neither
                // notification. A change from "" to null still counts as a change.
                if (_Value == value)
                {
                    return;
                }

                // The old text is captured before the overwrite so the event can report both, for
                // example "5" to "7" together with the current FieldType.
                string oldValue = _Value;
                _Value = value;

                NotifyOfPropertyChange("Value");

                if (ValueChangedEvent != null)
                {
                    ValueChangedEvent(this, new CosemFieldEventArgs(FieldType, oldValue, value));
                }
            }
        }

        /// <summary>
        /// Serialized as an attribute and left out of the XML while it equals none.
        /// </summary>
        [XmlAttributeAttribute()]
        [DefaultValue(FieldValidationTypes.none)]
        public FieldValidationTypes Validation
        {
            get
            {
                return this._Validation;
            }
            set
            {
                _Validation = value;
                NotifyOfPropertyChange("Validation");
            }
        }

        /// <summary>
        /// Goes through the Value setter, so an unchanged string raises nothing, for byte lists and
        /// other types alike.
        /// </summary>
        public void UpdateValue(string strValue)
        {
            if (IsByteList)
            {
                this.Value = strValue;
            }
            else
            {
                this.Value = strValue;
            }
        }

        /// <summary>
        /// True only for the four signed integer types. Every other type, strings included, gives
        /// false.
        /// </summary>
        [XmlIgnore()]
        public bool IsSignedValue
        {
            get
            {
                if (FieldType == SMLTypes.valInteger8 ||
                    FieldType == SMLTypes.valInteger16 ||
                    FieldType == SMLTypes.valInteger32 ||
                    FieldType == SMLTypes.valInteger64)
                {
                    return true;
                }

                return false;
            }
        }

        [XmlIgnore()]
        public bool IsUnsignedValue
        {
            get
            {
                if (FieldType == SMLTypes.valUnsigned8 ||
                    FieldType == SMLTypes.valUnsigned16 ||
                    FieldType == SMLTypes.valUnsigned32 ||
                    FieldType == SMLTypes.valUnsigned64)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True for any of the eight integer types.
        /// </summary>
        [XmlIgnore()]
        public bool IsNumberValue
        {
            get { return IsSignedValue || IsUnsignedValue; }
        }

        /// <summary>
        /// Covers visible strings and byte lists, so IsByteList being true implies IsString is
        /// true.
        /// </summary>
        [XmlIgnore()]
        public bool IsString
        {
            get
            {
                if (FieldType == SMLTypes.valVisibleString || FieldType == SMLTypes.valByteList)
                {
                    return true;
                }

                return false;
            }
        }

        [XmlIgnore()]
        public bool IsByteList
        {
            get
            {
                if (FieldType == SMLTypes.valByteList)
                {
                    return true;
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Carries the field's type and its text before and after a Value change.
    /// </summary>
    public class CosemFieldEventArgs : EventArgs
    {
        public CosemFieldEventArgs()
        {
            // No default implementation
        }

        public CosemFieldEventArgs(SMLTypes fieldType, string oldValue, string newValue)
        {
            FieldType = fieldType;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public SMLTypes FieldType { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
