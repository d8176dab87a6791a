/*
 * XML-serializable model of a tuple entry. It holds a server id, an SMLTime index, a status and
 * six measured values, each stored as a raw integer with its own scaler and unit code. Two
 * signature byte arrays sit alongside, named after the pA/R1/R4 and mA/R2/R3 groups. The plain
 * properties are what XmlSerializer writes, and each setter raises a change notification. The NVal
 * properties in the region turn these fields into labelled text for display, combining value,
 * scaler and unit through the base class's GetScaledValue and formatting signatures with
 * GetSignatureStr.
 */
using System;
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Utilities;


namespace Ralvenor.Fennedor.Drivers.SML.Data.Models

{
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot(ElementName = "SML_TupelEntry")]
    public class SMLTupelEntry : SMLDataBase
    {
        private byte[] _serverId;
        private SMLTime _secIndex;
        private ulong? _status;
        /// <summary>
        /// Each measurement is a triple of unit_…, scaler_… and value_… fields that only the
        /// matching NVal property brings together. All three are nullable, so any one may be
        /// missing without the others.
        /// </summary>
        private byte? _unit_pA;
        private sbyte? _scaler_pA;
        /// <summary>
        /// The raw reading as a long; its scaler and unit are applied only when it is displayed.
        /// </summary>
        private long? _value_pA;
        private byte? _unit_R1;
        private sbyte? _scaler_R1;
        private long? _value_R1;
        private byte? _unit_R4;
        private sbyte? _scaler_R4;
        private long? _value_R4;
        /// <summary>
        /// Signature bytes are written as hexBinary and are only formatted for display here, not
        /// checked.
        /// </summary>
        private byte[] _signature_pA_R1_R4;
        private byte? _unit_mA;
        private sbyte? _scaler_mA;
        private long? _value_mA;
        private byte? _unit_R2;
        private sbyte? _scaler_R2;
        private long? _value_R2;
        private byte? _unit_R3;
        private sbyte? _scaler_R3;
        private long? _value_R3;
        private byte[] _signature_mA_R2_R3;

        /// <summary>
        /// hexBinary makes XmlSerializer write the id as hex digit text.
        /// </summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] serverId
        {
            get { return _serverId; }
            set
            {
                _serverId = value;
                NotifyOfPropertyChange("serverId");
            }
        }

        /// <summary>
        /// Written as a nested SMLTime element; a null index is left out of the XML.
        /// </summary>
        public SMLTime secIndex
        {
            get { return _secIndex; }
            set
            {
                _secIndex = value;
                NotifyOfPropertyChange("secIndex");
            }
        }

        /// <summary>
        /// Unlike the status choice in SMLTimestampedValue, this is a single ulong field.
        /// </summary>
        public ulong? status
        {
            get { return _status; }
            set
            {
                _status = value;
                NotifyOfPropertyChange("status");
            }
        }

        public byte? unit_pA
        {
            get { return _unit_pA; }
            set
            {
                _unit_pA = value;
                NotifyOfPropertyChange("unit_pA");
            }
        }

        public sbyte? scaler_pA
        {
            get { return _scaler_pA; }
            set
            {
                _scaler_pA = value;
                NotifyOfPropertyChange("scaler_pA");
            }
        }

        public long? value_pA
        {
            get { return _value_pA; }
            set
            {
                _value_pA = value;
                NotifyOfPropertyChange("value_pA");
            }
        }

        public byte? unit_R1
        {
            get { return _unit_R1; }
            set
            {
                _unit_R1 = value;
                NotifyOfPropertyChange("unit_R1");
            }
        }

        public sbyte? scaler_R1
        {
            get { return _scaler_R1; }
            set
            {
                _scaler_R1 = value;
                NotifyOfPropertyChange("scaler_R1");
            }
        }

        public long? value_R1
        {
            get { return _value_R1; }
            set
            {
                _value_R1 = value;
                NotifyOfPropertyChange("value_R1");
            }
        }

        public byte? unit_R4
        {
            get { return _unit_R4; }
            set
            {
                _unit_R4 = value;
                NotifyOfPropertyChange("unit_R4");
            }
        }

        public sbyte? scaler_R4
        {
            get { return _scaler_R4; }
            set
            {
                _scaler_R4 = value;
                NotifyOfPropertyChange("scaler_R4");
            }
        }

        public long? value_R4
        {
            get { return _value_R4; }
            set
            {
                _value_R4 = value;
                NotifyOfPropertyChange("value_R4");
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] signature_pA_R1_R4
        {
            get { return _signature_pA_R1_R4; }
            set
            {
                _signature_pA_R1_R4 = value;
                NotifyOfPropertyChange("signature_pA_R1_R4");
            }
        }

        public byte? unit_mA
        {
            get { return _unit_mA; }
            set
            {
                _unit_mA = value;
                NotifyOfPropertyChange("unit_mA");
            }
        }

        public sbyte? scaler_mA
        {
            get { return _scaler_mA; }
            set
            {
                _scaler_mA = value;
                NotifyOfPropertyChange("scaler_mA");
            }
        }

        public long? value_mA
        {
            get { return _value_mA; }
            set
            {
                _value_mA = value;
                NotifyOfPropertyChange("value_mA");
            }
        }

        public byte? unit_R2
        {
            get { return _unit_R2; }
            set
            {
                _unit_R2 = value;
                NotifyOfPropertyChange("unit_R2");
            }
        }

        public sbyte? scaler_R2
        {
            get { return _scaler_R2; }
            set
            {
                _scaler_R2 = value;
                NotifyOfPropertyChange("scaler_R2");
            }
        }

        public long? value_R2
        {
            get { return _value_R2; }
            set
            {
                _value_R2 = value;
                NotifyOfPropertyChange("value_R2");
            }
        }

        public byte? unit_R3
        {
            get { return _unit_R3; }
            set
            {
                _unit_R3 = value;
                NotifyOfPropertyChange("unit_R3");
            }
        }

        public sbyte? scaler_R3
        {
            get { return _scaler_R3; }
            set
            {
                _scaler_R3 = value;
                NotifyOfPropertyChange("scaler_R3");
            }
        }

        public long? value_R3
        {
            get { return _value_R3; }
            set
            {
                _value_R3 = value;
                NotifyOfPropertyChange("value_R3");
            }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] signature_mA_R2_R3
        {
            get { return _signature_mA_R2_R3; }
            set
            {
                _signature_mA_R2_R3 = value;
                NotifyOfPropertyChange("signature_mA_R2_R3");
            }
        }

        #region Additional structures

        public NamedValue NValServerId
        {
            get
            {
                // The label is "ServerId", not the property name serverId. Code that looks these
                // pairs up by label must use the strings given here.
                return new NamedValue("ServerId",
                    EncodedStr(this.serverId));
            }
        }

        public NamedValue NValSecIndex
        {
            get
            {
                // A null secIndex shows ConstNA instead of throwing on ToString.
                return new NamedValue("secIndex",
                    this.secIndex != null ? this.secIndex.ToString() : ConstNA);
            }
        }

        public NamedValue NValStatus
        {
            get
            {
                // The nullable status goes to FormattedStatus as it is, including when null.
                return new NamedValue("Status",
                    FormattedStatus(this.status));
            }
        }

        public NamedValue NValValue_pA
        {
            get
            {
                // Value, scaler and unit are passed together so GetScaledValue can produce both
                // the scaled number text and the unit text.
                var scaledValue = GetScaledValue(
                    this.value_pA,
                    this.scaler_pA,
                    this.unit_pA);
                // The text is joined as value, space, unit, so an empty unit leaves a trailing
                // space.
                return new NamedValue("value_pA", 
                    scaledValue.Value + " " + scaledValue.Unit);
            }
        }

        public NamedValue NValValue_R1
        {
            get
            {
                // The same pattern as NValValue_pA, applied to the R1 triple.
                var scaledValue = GetScaledValue(
                    this.value_R1,
                    this.scaler_R1,
                    this.unit_R1);
                return new NamedValue("value_R1",
                    scaledValue.Value + " " + scaledValue.Unit);
            }
        }

        public NamedValue NValValue_R4
        {
            get
            {
                // The same pattern as NValValue_pA, applied to the R4 triple.
                var scaledValue = GetScaledValue(
                    this.value_R4,
                    this.scaler_R4,
                    this.unit_R4);
                return new NamedValue("value_R4",
                    scaledValue.Value + " " + scaledValue.Unit);
            }
        }

        public NamedValue NValValue_mA
        {
            get
            {
                // The same pattern as NValValue_pA, applied to the mA triple.
                var scaledValue = GetScaledValue(
                    this.value_mA,
                    this.scaler_mA,
                    this.unit_mA);
                return new NamedValue("value_mA",
                    scaledValue.Value + " " + scaledValue.Unit);
            }
        }

        public NamedValue NValValue_R2
        {
            get
            {
                // The same pattern as NValValue_pA, applied to the R2 triple.
                var scaledValue = GetScaledValue(
                    this.value_R2,
                    this.scaler_R2,
                    this.unit_R2);
                return new NamedValue("value_R2",
                    scaledValue.Value + " " + scaledValue.Unit);
            }
        }

        public NamedValue NValValue_R3
        {
            get
            {
                // The same pattern as NValValue_pA, applied to the R3 triple.
                var scaledValue = GetScaledValue(
                    this.value_R3,
                    this.scaler_R3,
                    this.unit_R3);
                return new NamedValue("value_R3",
                    scaledValue.Value + " " + scaledValue.Unit);
            }
        }

        public NamedValue NValSignature_pA_R1_R4
        {
            get
            {
                // Only formats the signature bytes for display; no verification happens here.
                return new NamedValue("signature_pA_R1_R4",
                    GetSignatureStr(this.signature_pA_R1_R4));
            }
        }

        public NamedValue NValSignature_mA_R2_R3
        {
            get
            {
                // Same as NValSignature_pA_R1_R4, for the second signature field.
                return new NamedValue("signature_mA_R2_R3",
                    GetSignatureStr(this.signature_mA_R2_R3));
            }
        }
        #endregion
    }
}
