/*
 * Defines the XML-serializable model classes for SML messages and their values. Each derives from
 * SMLDataBase and calls NotifyOfPropertyChange from every property setter so that bound views
 * refresh. Choice fields live in a single object Item, whose XmlElement attributes let
 * XmlSerializer pick the element name from the runtime type of the stored value and map each
 * element name back to a type when reading. Binary fields are byte arrays written as hexBinary.
 * Several classes add XmlIgnore'd string properties that convert to and from those arrays through
 * SMLStringEncoding, so the XML keeps only the byte form. SMLPeriodEntry instead keeps one
 * nullable field per value type and uses GetImplValueChoice and SetImplValueChoice to treat them
 * as one value, which its NamedValue properties scale and format for display.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel.Composition;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// Holds one list element value in Item. The three XmlElement attributes on Item are the types
    /// XmlSerializer maps there, and the element name it writes (smlCosemValue, smlTime or
    /// smlTimestampedValue) is chosen from the runtime type of the stored object.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_ListType")]
    public class SMLListType : SMLDataBase
    {
        private object _Item;

        /// <summary>
        /// Reading an smlCosemValue, smlTime or smlTimestampedValue element stores an object of the
        /// matching listed type here, through this setter, so deserializing also raises the Item
        /// notification.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("smlCosemValue", typeof(SMLCosemValue))]
        [System.Xml.Serialization.XmlElementAttribute("smlTime", typeof(SMLTime))]
        [System.Xml.Serialization.XmlElementAttribute("smlTimestampedValue", typeof(SMLTimestampedValue))]
        public object Item
        {
            get => _Item;
            set
            {
                _Item = value;
                // The notification uses the literal property name, so renaming Item without
                // changing this string leaves listeners watching a name that is never raised.
                this.NotifyOfPropertyChange("Item");
            }
        }



        #region Utils        
       

        /// <summary>
        /// Shows the stored value through its own ToString; an SMLTime held here prints its own
        /// Item in turn. With no Item set, the text is the ConstUnknown value from the base class.
        /// </summary>
        public override string ToString()
        {
            if (null != Item)
                return Item.ToString();

            return ConstUnknown;
        }

        #endregion utils

    }






    /// <summary>
    /// One SML message envelope: transaction id, group number, abort-on-error byte and a message
    /// body in Item, plus a CRC and an end marker that stay out of the XML.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_Message")]
    public class SMLMessage : SMLDataBase
    {
        private byte[] _transactionId;
        private byte? _groupNo;
        private byte? _abortOnError;
        private object _Item;
        private ushort _CRC;

        /// <summary>
        /// Written as hexBinary, so each byte appears in the XML as two hex digits; TransactionId
        /// below is the text view of the same array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "transactionId", DataType = "hexBinary")]
        public byte[] transactionId
        {
            get => _transactionId;
            set
            {
                _transactionId = value;
                this.NotifyOfPropertyChange("transactionId");
            }
        }

        public byte? groupNo
        {
            get => _groupNo;
            set
            {
                _groupNo = value;
                this.NotifyOfPropertyChange("groupNo");
            }
        }

        public byte? abortOnError
        {
            get => _abortOnError;
            set
            {
                _abortOnError = value;
                this.NotifyOfPropertyChange("abortOnError");
            }
        }

        /// <summary>
        /// The message body. Fourteen XmlElement attributes map each request or response class to
        /// its element name, so an SMLGetListReq stored here is written as GetListRequest and read
        /// back as SMLGetListReq. A type not listed here has no element name in this property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AttentionResponse", typeof(SMLAttentionRes))]
        [System.Xml.Serialization.XmlElementAttribute("CloseRequest", typeof(SMLPublicCloseReq))]
        [System.Xml.Serialization.XmlElementAttribute("CloseResponse", typeof(SMLPublicCloseRes))]
        [System.Xml.Serialization.XmlElementAttribute("GetListRequest", typeof(SMLGetListReq))]
        [System.Xml.Serialization.XmlElementAttribute("GetListResponse", typeof(SMLGetListRes))]
        [System.Xml.Serialization.XmlElementAttribute("GetProcParameterRequest", typeof(SMLGetProcParameterReq))]
        [System.Xml.Serialization.XmlElementAttribute("GetProcParameterResponse", typeof(SMLGetProcParameterRes))]
        [System.Xml.Serialization.XmlElementAttribute("GetProfileListRequest", typeof(SMLGetProfileListReq))]
        [System.Xml.Serialization.XmlElementAttribute("GetProfileListResponse", typeof(SMLGetProfileListRes))]
        [System.Xml.Serialization.XmlElementAttribute("GetProfilePackRequest", typeof(SMLGetProfilePackReq))]
        [System.Xml.Serialization.XmlElementAttribute("GetProfilePackResponse", typeof(SMLGetProfilePackRes))]
        [System.Xml.Serialization.XmlElementAttribute("OpenRequest", typeof(SMLPublicOpenReq))]
        [System.Xml.Serialization.XmlElementAttribute("OpenResponse", typeof(SMLPublicOpenRes))]
        [System.Xml.Serialization.XmlElementAttribute("SetProcParameterRequest", typeof(SMLSetProcParameterReq))]
        public object Item
        {
            get => _Item;
            set
            {
                _Item = value;
                this.NotifyOfPropertyChange("Item");
            }
        }

        /// <summary>
        /// Text form of transactionId, excluded from XML so the id is serialized once, in byte
        /// form. Reading decodes the current bytes on every access; nothing is cached.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string TransactionId
        {
            get => SMLStringEncoding.GetString(transactionId);
            set
            {
                // Assigning through the transactionId property rather than the field means both
                // the transactionId and the TransactionId notifications fire for one set.
                transactionId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("TransactionId");
            }
        }

        /// <summary>
        /// XmlIgnore keeps the checksum out of the XML, so it does not survive an XML round trip
        /// and is held only on the in-memory object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ushort Crc16
        {
            get => _CRC;
            set
            {
                _CRC = value;
                this.NotifyOfPropertyChange("Crc16");
            }
        }

        /// <summary>
        /// Read-only, with no backing field and no XML element; callers reading it always get 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public byte EndOfMessage
        {
            get
            {
                return (byte)(0);
            }
        }
    }




    /// <summary>
    /// A single period entry: an object name, unit and scaler, a value that GetImplValueChoice
    /// takes from the first set one of the val* fields or smlList, and an optional signature. The
    /// value fields are separate properties rather than one choice Item, so XmlSerializer writes
    /// each of them that is set.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_PeriodEntry")]
    public class SMLPeriodEntry : SMLDataBase
    {
        private byte[] _objName;
        private byte? _unit;
        private sbyte? _scaler;
        private bool? _valBoolean;
        private byte[] _valByteList;
        private sbyte? _valInteger8;
        private short? _valInteger16;
        private int? _valInteger32;
        private long? _valInteger64;
        private byte? _valUnsigned8;
        private ushort? _valUnsigned16;
        private uint? _valUnsigned32;
        private ulong? _valUnsigned64;
        private SMLListType _smlList;
        private byte[] _valueSignature;

        /// <summary>
        /// hexBinary, like valByteList and valueSignature; NValObjName passes these bytes through
        /// ToObis for display.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] objName
        {
            get => _objName;
            set
            {
                _objName = value;
                this.NotifyOfPropertyChange("objName");
            }
        }

        public byte? unit
        {
            get => _unit;
            set
            {
                _unit = value;
                this.NotifyOfPropertyChange("unit");
            }
        }

        public sbyte? scaler
        {
            get => _scaler;
            set
            {
                _scaler = value;
                this.NotifyOfPropertyChange("scaler");
            }
        }

        public bool? valBoolean
        {
            get => _valBoolean;
            set
            {
                _valBoolean = value;
                this.NotifyOfPropertyChange("valBoolean");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] valByteList
        {
            get => _valByteList;
            set
            {
                _valByteList = value;
                this.NotifyOfPropertyChange("valByteList");
            }
        }

        public sbyte? valInteger8
        {
            get => _valInteger8;
            set
            {
                _valInteger8 = value;
                this.NotifyOfPropertyChange("valInteger8");
            }
        }

        public short? valInteger16
        {
            get => _valInteger16;
            set
            {
                _valInteger16 = value;
                this.NotifyOfPropertyChange("valInteger16");
            }
        }

        public int? valInteger32
        {
            get => _valInteger32;
            set
            {
                _valInteger32 = value;
                this.NotifyOfPropertyChange("valInteger32");
            }
        }

        public long? valInteger64
        {
            get => _valInteger64;
            set
            {
                _valInteger64 = value;
                this.NotifyOfPropertyChange("valInteger64");
            }
        }

        public byte? valUnsigned8
        {
            get => _valUnsigned8;
            set
            {
                _valUnsigned8 = value;
                this.NotifyOfPropertyChange("valUnsigned8");
            }
        }

        public ushort? valUnsigned16
        {
            get => _valUnsigned16;
            set
            {
                _valUnsigned16 = value;
                this.NotifyOfPropertyChange("valUnsigned16");
            }
        }

        public uint? valUnsigned32
        {
            get => _valUnsigned32;
            set
            {
                _valUnsigned32 = value;
                this.NotifyOfPropertyChange("valUnsigned32");
            }
        }

        public ulong? valUnsigned64
        {
            get => _valUnsigned64;
            set
            {
                _valUnsigned64 = value;
                this.NotifyOfPropertyChange("valUnsigned64");
            }
        }

        public SMLListType smlList
        {
            get => _smlList;
            set
            {
                _smlList = value;
                this.NotifyOfPropertyChange("smlList");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] valueSignature
        {
            get => _valueSignature;
            set
            {
                _valueSignature = value;
                this.NotifyOfPropertyChange("valueSignature");
            }
        }

        #region Adaption
        /// <summary>
        /// Returns the first value field that is set, checked in a fixed order: boolean, byte list,
        /// signed 8 to 64 bit, unsigned 8 to 64 bit, then smlList; null when none is. Boxing a set
        /// nullable yields the plain value type, so callers get a bool, int, ulong and so on that
        /// they can test with is. For example, with valByteList an empty array and valInteger32 =
        /// 5, the byte list is skipped and a boxed int 5 is returned.
        /// </summary>
        public object GetImplValueChoice()
        {
            if (valBoolean != null)
                return valBoolean;
            else if (valByteList != null && valByteList.Length > 0)
                return valByteList;
            else if (valInteger8 != null)
                return valInteger8;
            else if (valInteger16 != null)
                return valInteger16;
            else if (valInteger32 != null)
                return valInteger32;
            else if (valInteger64 != null)
                return valInteger64;
            else if (valUnsigned8 != null)
                return valUnsigned8;
            else if (valUnsigned16 != null)
                return valUnsigned16;
            else if (valUnsigned32 != null)
                return valUnsigned32;
            else if (valUnsigned64 != null)
                return valUnsigned64;
            else if (smlList != null)
                return smlList;
            else
                return null;
        }


        /// <summary>
        /// Stores obj in the field matching its runtime type; null or any other type changes
        /// nothing. Other fields are not cleared, so a field earlier in GetImplValueChoice's order
        /// keeps winning: after valBoolean = true, SetImplValueChoice(5) sets valInteger32, but
        /// GetImplValueChoice still returns true.
        /// </summary>
        public void SetImplValueChoice(object obj)
        {
            // The type tests are exact, so a literal 5 (an int) lands in valInteger32 and (byte)5
            // in valUnsigned8; no value is widened or narrowed into another field.
            if (obj is bool)
                valBoolean = (bool)obj;
            else if (obj is byte[])
                valByteList = (byte[])obj;
            else if (obj is sbyte)
                valInteger8 = (sbyte)obj;
            else if (obj is short)
                valInteger16 = (short)obj;
            else if (obj is int)
                valInteger32 = (int)obj;
            else if (obj is long)
                valInteger64 = (long)obj;
            else if (obj is byte)
                valUnsigned8 = (byte)obj;
            else if (obj is ushort)
                valUnsigned16 = (ushort)obj;
            else if (obj is uint)
                valUnsigned32 = (uint)obj;
            else if (obj is ulong)
                valUnsigned64 = (ulong)obj;
            else if (obj is SMLListType)
                smlList = (SMLListType)obj;
        }

        #endregion

        #region ViewModel
        /// <summary>
        /// Display pair for the object name, built fresh on every read from the current objName.
        /// </summary>
        public NamedValue NValObjName
        {
            get
            {
                return new NamedValue("objName", ToObis(objName));
            }
        }

        /// <summary>
        /// Value text with its unit. GetScaledValue receives the chosen value together with scaler
        /// and unit, and the unit is appended after one space only when it is non-empty. If
        /// sv.Value is 123.4 and sv.Unit is Wh, the text is 123.4 Wh; with an empty unit it is just
        /// 123.4.
        /// </summary>
        public NamedValue NValValue
        {
            get
            {
                var sv = GetScaledValue(this.GetImplValueChoice(), scaler, unit);
                return new NamedValue("Value", sv.Value + (string.IsNullOrEmpty(sv.Unit) ? "" : " " + sv.Unit));
            }
        }

        /// <summary>
        /// Same scaled value as NValValue but without the unit. Each of these three properties
        /// calls GetScaledValue again, so their results match only while the entry is not changed
        /// between reads.
        /// </summary>
        public NamedValue NValVal
        {
            get
            {
                var sv = GetScaledValue(this.GetImplValueChoice(), scaler, unit);
                return new NamedValue("value", sv.Value );
            }
        }
        /// <summary>
        /// Unit part alone from its own GetScaledValue call; it may be empty or null in the cases
        /// where NValValue leaves the unit off.
        /// </summary>
        public NamedValue NValUnit
        {
            get
            {
                var sv = GetScaledValue(this.GetImplValueChoice(), scaler, unit);
                return new NamedValue("unit", sv.Unit );
            }
        }

        /// <summary>
        /// Signature text produced by GetSignatureStr from valueSignature, computed on each read
        /// like the other view properties.
        /// </summary>
        public NamedValue NValValueSignature
        {
            get
            {
                return new NamedValue("valueSignature", GetSignatureStr(valueSignature));
            }
        }

        #endregion



    }





    /// <summary>
    /// Process parameter value wrapper whose Item holds one of five kinds: list entry, period
    /// entry, time, tuple entry or plain value, each written under its own element name.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_ProcParValue")]
    public class SMLProcParValue : SMLDataBase
    {
        private object _Item;

        /// <summary>
        /// XmlSerializer picks smlListEntry, smlPeriodEntry, smlTime, smlTupelEntry or smlValue
        /// from the runtime type of Item. When reading, it sets Item through this property, so
        /// deserializing also raises the Item notification.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("smlListEntry", typeof(SMLListEntry))]
        [System.Xml.Serialization.XmlElementAttribute("smlPeriodEntry", typeof(SMLPeriodEntry))]
        [System.Xml.Serialization.XmlElementAttribute("smlTime", typeof(SMLTime))]
        [System.Xml.Serialization.XmlElementAttribute("smlTupelEntry", typeof(SMLTupelEntry))]
        [System.Xml.Serialization.XmlElementAttribute("smlValue", typeof(SMLProcParValueSmlValue))]
        public object Item
        {
            get => _Item;
            set
            {
                _Item = value;
                NotifyOfPropertyChange("Item");
            }
        }



        #region Constructors

        /// <summary>
        /// Parameterless constructor required by XmlSerializer, which creates the object empty and
        /// then fills Item.
        /// </summary>
        public SMLProcParValue()
        {
        }

        /// <summary>
        /// The typed constructors assign through Item, so each one raises the Item notification,
        /// and the overload chosen fixes which element the value is later written as.
        /// </summary>
        public SMLProcParValue(SMLListEntry listEntry)
        {
            Item = listEntry;
        }

        public SMLProcParValue(SMLPeriodEntry periodEntry)
        {
            Item = periodEntry;
        }

        public SMLProcParValue(SMLTime smlTime)
        {
            Item = smlTime;
        }

        public SMLProcParValue(SMLTupelEntry tupleEntry)
        {
            Item = tupleEntry;
        }

        public SMLProcParValue(SMLProcParValueSmlValue smlValue)
        {
            Item = smlValue;
        }


        #endregion constr


        #region Utils

        /// <summary>
        /// Delegates to the held object's ToString and falls back to ConstUnknown when Item is
        /// null.
        /// </summary>
        public override string ToString()
        {
            if (null != Item)
                return Item.ToString();

            return ConstUnknown;
        }



        #endregion utils

    }




    /// <summary>
    /// A bare SML value: Item holds a list, a boolean, a byte array, or a signed or unsigned
    /// integer of 8 to 64 bits. AnonymousType = true marks its XML type as anonymous in the schema.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org", AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_ProcParValueSmlValue")]
    public class SMLProcParValueSmlValue : SMLDataBase
    {
        private object _Item;

        /// <summary>
        /// Eleven element names map to eleven runtime types, so the CLR type of the value decides
        /// the element: a boxed short is written as valInteger16 and a ushort as valUnsigned16.
        /// Reading an element stores the matching CLR type, so after a round trip Item has the type
        /// it was written with.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("smlList", typeof(SMLListType))]
        [System.Xml.Serialization.XmlElementAttribute("valBoolean", typeof(bool))]
        [System.Xml.Serialization.XmlElementAttribute("valByteList", typeof(byte[]), DataType = "hexBinary")]
        [System.Xml.Serialization.XmlElementAttribute("valInteger16", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("valInteger32", typeof(int))]
        [System.Xml.Serialization.XmlElementAttribute("valInteger64", typeof(long))]
        [System.Xml.Serialization.XmlElementAttribute("valInteger8", typeof(sbyte))]
        [System.Xml.Serialization.XmlElementAttribute("valUnsigned16", typeof(ushort))]
        [System.Xml.Serialization.XmlElementAttribute("valUnsigned32", typeof(uint))]
        [System.Xml.Serialization.XmlElementAttribute("valUnsigned64", typeof(ulong))]
        [System.Xml.Serialization.XmlElementAttribute("valUnsigned8", typeof(byte))]
        public object Item
        {
            get => _Item;
            set
            {
                _Item = value;
                NotifyOfPropertyChange("Item");
            }
        }


        #region Construtors

        /// <summary>
        /// Needed by XmlSerializer; leaves Item null.
        /// </summary>
        public SMLProcParValueSmlValue()
        { 
        }

        /// <summary>
        /// Each constructor stores its argument boxed in Item through the property. The overload
        /// picked at compile time fixes the stored type: new SMLProcParValueSmlValue(5) takes the
        /// int overload and is written as valInteger32, while (ushort)5 gives valUnsigned16.
        /// </summary>
        public SMLProcParValueSmlValue(SMLListType listType)
        {
            Item = listType;
        }

        public SMLProcParValueSmlValue(bool valBoolean)
        {
            Item = valBoolean;
        }

        public SMLProcParValueSmlValue(byte[] valByteList)
        {
            Item = valByteList;
        }

        public SMLProcParValueSmlValue(sbyte valInteger8)
        {
            Item = valInteger8;
        }

        public SMLProcParValueSmlValue(short valInteger16)
        {
            Item = valInteger16;
        }

        public SMLProcParValueSmlValue(int valInteger32)
        {
            Item = valInteger32;
        }

        public SMLProcParValueSmlValue(long valInteger64)
        {
            Item = valInteger64;
        }

        public SMLProcParValueSmlValue(byte valUnsigned8)
        {
            Item = valUnsigned8;
        }

        public SMLProcParValueSmlValue(ushort valUnsigned16)
        {
            Item = valUnsigned16;
        }

        public SMLProcParValueSmlValue(uint valUnsigned32)
        {
            Item = valUnsigned32;
        }

        public SMLProcParValueSmlValue(ulong valUnsigned64)
        {
            Item = valUnsigned64;
        }


        #endregion constr


        #region View


        /// <summary>
        /// Display pair for Item, formatted by GetScaledValue with no scaler and no unit, since
        /// this type carries neither; only the value part is shown.
        /// </summary>
        public NamedValue NValSmlValue
        {
            get
            {
                var sv = GetScaledValue(Item, null, null);
                return new NamedValue("SmlValue", sv.Value);
            }
        }




        #endregion 
    }








    /// <summary>
    /// Header entry naming a profile object by objName, with its unit and scaler; it holds no value
    /// and adds no formatting helpers.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_ProfObjHeaderEntry")]
    public class SMLProfObjHeaderEntry : SMLDataBase
    {
        private byte[] _objName;
        private byte? _unit;
        private sbyte? _scaler;

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] objName
        {
            get => _objName;
            set
            {
                _objName = value;
                this.NotifyOfPropertyChange("objName");
            }
        }

        public byte? unit
        {
            get => _unit;
            set
            {
                _unit = value;
                this.NotifyOfPropertyChange("unit");
            }
        }

        public sbyte? scaler
        {
            get => _scaler;
            set
            {
                _scaler = value;
                this.NotifyOfPropertyChange("scaler");
            }
        }
    }






    /// <summary>
    /// One period of a profile: its time, a status word, the list of values and a period signature.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_ProfObjPeriodEntry")]
    public class SMLProfObjPeriodEntry : SMLDataBase
    {
        private SMLTime _valTime;
        private ulong? _status;
        private SMLValueEntry[] _value_List;
        private byte[] _periodSignature;

        public SMLTime valTime
        {
            get => _valTime;
            set
            {
                _valTime = value;
                this.NotifyOfPropertyChange("valTime");
            }
        }

        public ulong? status
        {
            get => _status;
            set
            {
                _status = value;
                this.NotifyOfPropertyChange("status");
            }
        }

        /// <summary>
        /// Serialized as a value_List wrapper element with one value_List_Entry child per array
        /// item, and read back into a new array.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("value_List_Entry", IsNullable = false)]
        public SMLValueEntry[] value_List
        {
            get => _value_List;
            set
            {
                _value_List = value;
                this.NotifyOfPropertyChange("value_List");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] periodSignature
        {
            get => _periodSignature;
            set
            {
                _periodSignature = value;
                this.NotifyOfPropertyChange("periodSignature");
            }
        }
    }






    /// <summary>
    /// Close request carrying an optional global signature; its XML type name differs from the root
    /// element name used when it is the document root.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "SML_PublicClose.Req", Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_PublicCloseReq")]
    public class SMLPublicCloseReq : SMLDataRequestBase
    {
        private byte[] _globalSignature;

        #region View
        /// <summary>
        /// Fixed label for the request view. As a get-only property it would not be written to XML
        /// anyway; XmlIgnore just makes that explicit.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override NamedValue NValRequest
        {
            get
            {
                return new NamedValue("Request", "SMLPublicCloseReq");
            }
        }
        #endregion

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] globalSignature
        {
            get => _globalSignature;
            set
            {
                _globalSignature = value;
                this.NotifyOfPropertyChange("globalSignature");
            }
        }
    }







    /// <summary>
    /// Close response with an optional global signature, the response-side counterpart of
    /// SMLPublicCloseReq.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "SML_PublicClose.Res", Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_PublicCloseRes")]
    public class SMLPublicCloseRes : SMLDataResponseBase
    {
        private byte[] _globalSignature;

        /// <summary>
        /// Fixed label for the response view; it is get-only, so XmlSerializer skips it even
        /// without XmlIgnore.
        /// </summary>
        public override NamedValue NValResponse
        {
            get
            {
                return new NamedValue("Response", "SMLPublicCloseRes");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] globalSignature
        {
            get => _globalSignature;
            set
            {
                _globalSignature = value;
                this.NotifyOfPropertyChange("globalSignature");
            }
        }
    }






    /// <summary>
    /// Open request: codepage, client id, requested file id, server id, username, password and an
    /// optional SML version. Each byte field is hexBinary in the XML and has a string view
    /// alongside it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "SML_PublicOpen.Req", Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_PublicOpenReq")]
    public class SMLPublicOpenReq : SMLDataRequest
    {
        private byte[] _codepage;
        private byte[] _clientId;
        private byte[] _reqFileId;
        private byte? _smlVersion;

        #region View

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override NamedValue NValRequest
        {
            get
            {
                return new NamedValue("Request", "SMLPublicOpenReq");
            }
        }

        #endregion 

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] codepage
        {
            get => _codepage;
            set
            {
                _codepage = value;
                this.NotifyOfPropertyChange("codepage");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] clientId
        {
            get => _clientId;
            set
            {
                _clientId = value;
                this.NotifyOfPropertyChange("clientId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] reqFileId
        {
            get => _reqFileId;
            set
            {
                _reqFileId = value;
                this.NotifyOfPropertyChange("reqFileId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] serverId
        {
            get => _serverId;
            set
            {
                _serverId = value;
                this.NotifyOfPropertyChange("serverId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] username
        {
            get => _username;
            set
            {
                _username = value;
                this.NotifyOfPropertyChange("username");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] password
        {
            get => _password;
            set
            {
                _password = value;
                this.NotifyOfPropertyChange("password");
            }
        }

        /// <summary>
        /// Follows the XmlSerializer Specified convention for smlVersion: because it mirrors
        /// HasValue, the smlVersion element is written only when a version is set. It has no
        /// setter, so after reading, whether a version was present is known from smlVersion itself.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool smlVersionSpecified
        {
            get
            {
                return this.smlVersion.HasValue;
            }
        }

        public byte? smlVersion
        {
            get => _smlVersion;
            set
            {
                _smlVersion = value;
                this.NotifyOfPropertyChange("smlVersion");
            }
        }


        /// <summary>
        /// The string views below are XmlIgnore'd and convert through SMLStringEncoding on every
        /// access. Each setter assigns the byte property, so both the lower-case and the
        /// capitalised notification fire.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Codepage
        {
            get => SMLStringEncoding.GetString(codepage);
            set
            {
                codepage = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("Codepage");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ClientId
        {
            get => SMLStringEncoding.GetString(clientId);
            set
            {
                clientId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ClientId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ReqFileId
        {
            get => SMLStringEncoding.GetString(reqFileId);
            set
            {
                reqFileId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ReqFileId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ServerId
        {
            get => SMLStringEncoding.GetString(serverId);
            set
            {
                serverId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ServerId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Username
        {
            get => SMLStringEncoding.GetString(username);
            set
            {
                username = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("Username");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Password
        {
            get => SMLStringEncoding.GetString(password);
            set
            {
                password = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("Password");
            }
        }

    }







    /// <summary>
    /// Open response: codepage, client id, requested file id, server id, reference time and
    /// optional SML version, without the username and password that the request carries.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "SML_PublicOpen.Res", Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_PublicOpenRes")]
    public class SMLPublicOpenRes : SMLDataResponse
    {
        private byte[] _codepage;
        private byte[] _clientId;
        private byte[] _reqFileId;
        private SMLTime _refTime;
        private byte? _smlVersion;

        #region View

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override NamedValue NValResponse
        {
            get
            {
                return new NamedValue("Response", "SMLPublicOpenRes");
            }
        }

        #endregion 

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] codepage
        {
            get => _codepage;
            set
            {
                _codepage = value;
                this.NotifyOfPropertyChange("codepage");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] clientId
        {
            get => _clientId;
            set
            {
                _clientId = value;
                this.NotifyOfPropertyChange("clientId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] reqFileId
        {
            get => _reqFileId;
            set
            {
                _reqFileId = value;
                this.NotifyOfPropertyChange("reqFileId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] serverId
        {
            get => _serverId;
            set
            {
                _serverId = value;
                this.NotifyOfPropertyChange("serverId");
            }
        }

        /// <summary>
        /// Reference time as an SMLTime, whose Item holds a second index, a timestamp or a local
        /// timestamp.
        /// </summary>
        public SMLTime refTime
        {
            get => _refTime;
            set
            {
                _refTime = value;
                this.NotifyOfPropertyChange("refTime");
            }
        }

        /// <summary>
        /// Same Specified pattern as in SMLPublicOpenReq: smlVersion is written only when it has a
        /// value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool smlVersionSpecified
        {
            get
            {
                return this.smlVersion.HasValue;
            }
        }

        public byte? smlVersion
        {
            get => _smlVersion;
            set
            {
                _smlVersion = value;
                this.NotifyOfPropertyChange("smlVersion");
            }
        }

        /// <summary>
        /// String views convert through SMLStringEncoding on each access and stay out of the XML;
        /// the setters update the byte properties, so both notifications are raised.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Codepage
        {
            get => SMLStringEncoding.GetString(codepage);
            set
            {
                codepage = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("Codepage");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ClientId
        {
            get => SMLStringEncoding.GetString(clientId);
            set
            {
                clientId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ClientId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ReqFileId
        {
            get => SMLStringEncoding.GetString(reqFileId);
            set
            {
                reqFileId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ReqFileId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ServerId
        {
            get => SMLStringEncoding.GetString(serverId);
            set
            {
                serverId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ServerId");
            }
        }
    }






    /// <summary>
    /// Request that sets a process parameter: server id and credentials, the path to the parameter
    /// as a list of byte-array entries, and the parameter tree itself.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "SML_SetProcParameter.Req", Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_SetProcParameterReq")]
    public class SMLSetProcParameterReq : SMLDataRequest
    {
        private byte[][] _parameterTreePath;
        private SMLTree _parameterTree;

        #region View
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public override NamedValue NValRequest
        {
            get
            {
                return new NamedValue("Request", "SMLSetProcParameterReq");
            }
        }
        #endregion

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] serverId
        {
            get => _serverId;
            set
            {
                _serverId = value;
                this.NotifyOfPropertyChange("serverId");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] username
        {
            get => _username;
            set
            {
                _username = value;
                this.NotifyOfPropertyChange("username");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "hexBinary")]
        public byte[] password
        {
            get => _password;
            set
            {
                _password = value;
                this.NotifyOfPropertyChange("password");
            }
        }

        /// <summary>
        /// Jagged array: each path_Entry element is one hexBinary byte array, kept in path order,
        /// and the entries are wrapped in a parameterTreePath element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("path_Entry", DataType = "hexBinary", IsNullable = false)]
        public byte[][] parameterTreePath
        {
            get => _parameterTreePath;
            set
            {
                _parameterTreePath = value;
                this.NotifyOfPropertyChange("parameterTreePath");
            }
        }

        public SMLTree parameterTree
        {
            get => _parameterTree;
            set
            {
                _parameterTree = value;
                this.NotifyOfPropertyChange("parameterTree");
            }
        }


        /// <summary>
        /// String views of the byte fields, converted through SMLStringEncoding and kept out of the
        /// XML; the path and the tree have no such view.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string ServerId
        {
            get => SMLStringEncoding.GetString(serverId);
            set
            {
                serverId = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("ServerId");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Username
        {
            get => SMLStringEncoding.GetString(username);
            set
            {
                username = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("Username");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Password
        {
            get => SMLStringEncoding.GetString(password);
            set
            {
                password = SMLStringEncoding.GetBytes(value);
                this.NotifyOfPropertyChange("Password");
            }
        }
    }






    /// <summary>
    /// Time value held in Item as a local timestamp, a uint second index or a DateTime, each mapped
    /// to its own XML element.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.sym2.org")]
    [System.Xml.Serialization.XmlRootAttribute(ElementName = "SML_Time")]
    public class SMLTime : SMLDataBase
    {
        private object _Item;


        #region Constructors

        /// <summary>
        /// For XmlSerializer; Item stays null, and ToString gives ConstUnknown until it is set.
        /// </summary>
        public SMLTime()
        {
        }

        /// <summary>
        /// Unlike the SMLProcParValue constructors, these write the backing field directly, so
        /// constructing raises no Item notification.
        /// </summary>
        public SMLTime(SMLTimestampLocal localTimestamp)
        {
            _Item = localTimestamp;
        }

        /// <summary>
        /// Because an int constant converts implicitly to uint, new SMLTime(5) compiles and picks
        /// this overload, storing a secIndex of 5; a DateTime argument picks the timestamp overload
        /// instead.
        /// </summary>
        public SMLTime(uint secIndex)
        {
            _Item = secIndex;
        }

        public SMLTime(DateTime timestamp)
        {
            _Item = timestamp;
        }



        #endregion


        /// <summary>
        /// The element written, localTimestamp, secIndex or timestamp, depends on whether Item
        /// holds an SMLTimestampLocal, a uint or a DateTime, and reading stores the matching type
        /// back.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("localTimestamp", typeof(SMLTimestampLocal))]
        [System.Xml.Serialization.XmlElementAttribute("secIndex", typeof(uint))]
        [System.Xml.Serialization.XmlElementAttribute("timestamp", typeof(System.DateTime))]
        public object Item
        {
            get => _Item;
            set
            {
                _Item = value;
                this.NotifyOfPropertyChange("Item");
            }
        }



        #region Utils

        /// <summary>
        /// Text of the held value, where a DateTime is formatted by its own ToString in the current
        /// culture; a null Item gives ConstUnknown.
        /// </summary>
        public override string ToString()
        {
            if (null != Item)
                return Item.ToString();

            return ConstUnknown;
        }

        #endregion utils
    }
}
