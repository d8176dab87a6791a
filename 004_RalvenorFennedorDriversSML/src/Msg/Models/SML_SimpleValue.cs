/*
 * Models an SML choice that holds one scalar: an octet string, a Boolean, or a signed or unsigned
 * integer of 8, 16, 32 or 64 bits. Each typed constructor calls a private setter, and every setter
 * does three things: it stamps the value with the element name for its kind and
 * ConstChoiceVarName, stores it as ChoiceObject, and flags the choice as set. For decoding,
 * CreateChoiceObject receives the type-length byte and picks the class from its type bits and
 * length nibble. It then creates an empty value of that class through the same setters. IsImplicit
 * is set in every constructor, and no separate tag object is kept, unlike SML_Time.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_SimpleValue : SMLChoiceTag8
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_SimpleValue";

        #endregion

        #region public Methoden

        /// <summary>
        /// Leaves ChoiceObject unassigned and IsAnyValueSet untouched, so a value must come from
        /// SetChoiceObject or from CreateChoiceObject.
        /// </summary>
        public SML_SimpleValue()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
        }

        /// <summary>
        /// Used when this choice is a member of an enclosing structure, which supplies the element
        /// name, variable name and optional flag; SML_TimestampedValue creates its simple value
        /// this way.
        /// </summary>
        internal SML_SimpleValue(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
        }

        /// <summary>
        /// The XML element names of the ten alternatives; each setter below names its value with
        /// one of these same resource strings. The field is static and not readonly, so every
        /// instance shares this one array through XMLChoiceElementNames.
        /// </summary>
        public static string[] ChoiceXMLElemNames =
                                                        {
                                                            Resources.XML_EN_valByteList,
                                                            Resources.XML_EN_valBoolean,
                                                            Resources.XML_EN_valInteger8,
                                                            Resources.XML_EN_valInteger16,
                                                            Resources.XML_EN_valInteger32,
                                                            Resources.XML_EN_valInteger64,
                                                            Resources.XML_EN_valUnsigned8,
                                                            Resources.XML_EN_valUnsigned16,
                                                            Resources.XML_EN_valUnsigned32,
                                                            Resources.XML_EN_valUnsigned64
                                                        };

        #region Konstruktoren

        /// <summary>
        /// Each typed constructor repeats the setup of the default constructor and then calls the
        /// matching private setter; keep the two in step when changing either.
        /// </summary>
        public SML_SimpleValue(Bool state)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetBoolean(state);
        }

        private void SetBoolean(Bool state)
        {
            // The Boolean alternative is named with the valBoolean element and the shared choice
            // variable name before it is stored, so the XML output shows which alternative is
            // held.
            state.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valBoolean, ConstChoiceVarName);
            ChoiceObject = state;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(OctetString value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetOctetString(value);
        }

        private void SetOctetString(OctetString value)
        {
            // Octet strings take the byte-list element name, the first entry of
            // ChoiceXMLElemNames.
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valByteList, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Unsigned8 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetUnsigned8(value);
        }

        private void SetUnsigned8(Unsigned8 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned8, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Unsigned16 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetUnsigned16(value);
        }

        private void SetUnsigned16(Unsigned16 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned16, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Unsigned32 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetUnsigned32(value);
        }

        private void SetUnsigned32(Unsigned32 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned32, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Unsigned64 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetUnsigned64(value);
        }

        private void SetUnsigned64(Unsigned64 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned64, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Integer8 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetInteger8(value);
        }

        private void SetInteger8(Integer8 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valInteger8, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Integer16 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetInteger16(value);
        }

        private void SetInteger16(Integer16 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valInteger16, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Integer32 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetInteger32(value);
        }

        private void SetInteger32(Integer32 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valInteger32, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        public SML_SimpleValue(Integer64 value)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetInteger64(value);
        }

        private void SetInteger64(Integer64 value)
        {
            value.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valInteger64, ConstChoiceVarName);
            ChoiceObject = value;
            IsAnyValueSet = true;
        }

        #endregion

        #endregion

        #region public Methoden

        /// <summary>
        /// Überprüft das als Parameter übergebene Objekt auf Gültigkeit und setzt es dann als
        /// _ChoiceObject
        /// </summary>
        /// <param name="choiceObject">ChoiceObject, welches gesetzt werden soll</param>
        /// <exception cref="ArgumentException">bei ungültigen Objekttyp</exception>
        public override void SetChoiceObject(SMLObject choiceObject)
        {
            // Compares exact runtime types, so a subclass of a listed value class is rejected. A
            // null argument throws NullReferenceException from GetType before any check. Unlike
            // the constructors, this path does not rename the object with an element name; the
            // object keeps whatever metadata it already carries.
            if (choiceObject.GetType() != typeof (Bool)
                && choiceObject.GetType() != typeof (OctetString)
                && choiceObject.GetType() != typeof (Integer8)
                && choiceObject.GetType() != typeof (Integer16)
                && choiceObject.GetType() != typeof (Integer32)
                && choiceObject.GetType() != typeof (Integer64)
                && choiceObject.GetType() != typeof (Unsigned8)
                && choiceObject.GetType() != typeof (Unsigned16)
                && choiceObject.GetType() != typeof (Unsigned32)
                && choiceObject.GetType() != typeof (Unsigned64))
            {
                throw new ArgumentException("Invalid object type given");
            }

            ChoiceObject = choiceObject;
            IsAnyValueSet    = true;
        }

        #endregion

        #region abstract und protected Methoden

        /// <summary>
        /// überprüft die Datenstrukturtypen und legt bei Gültigkeit das entsprechende Objekt an
        /// </summary>
        /// <param name="tl_field">zu untersuchende Datenstrukturtype</param>
        protected override void CreateChoiceObject(byte tl_field)
        {
            // Octet strings and the integer groups are tested with mask 0x70, which ignores the
            // high bit of the type-length byte. Boolean uses 0xF0 and so only matches when that
            // bit is clear. The octet string's length is not checked here; it is left to the
            // OctetString object created with the flag true.
            if ((tl_field & 0x70) == ConstTLOctetString) // ist OctetString
            {
                SetOctetString(new OctetString(true));
            }
            else if ((tl_field & 0xF0) == ConstTLBoolean) // ist boolean
            {
                SetBoolean(new Bool());
            }
            else if ((tl_field & 0x70) == ConstTLInteger) // ist Integer
            {
                // The length nibble counts the type-length byte itself, as SML_Timestamp.Decode
                // shows by subtracting one before reading. So 0x02 is one data byte (Integer8) and
                // 0x03 is two (Integer16). 0x04 or 0x05, three or four bytes, fit an Integer32.
                // 0x06 to 0x09, five to eight bytes, go to Integer64. For example, a length field
                // of 4 leaves three data bytes and creates an Integer32.
                switch (tl_field & ConstLengthMask)
                {
                    case 0x02:
                        SetInteger8(new Integer8());
                        break;
                    case 0x03:
                        SetInteger16(new Integer16());
                        break;
                    case 0x04:
                    case 0x05:
                        SetInteger32(new Integer32());
                        break;
                    case 0x06:
                    case 0x07:
                    case 0x08:
                    case 0x09:
                        SetInteger64(new Integer64());
                        break;
                    // Lengths 0, 1 and anything above 9 end here, and no object is created.
                    default:
                        throw new SMLDecodeException(SMLObjectName + " invalid length field");
                }
            }
            else if ((tl_field & 0x70) == ConstTLUnsigned) // ist Unsigned
            {
                // The same length table as for signed integers, mapped to the unsigned classes:
                // 0x02 gives Unsigned8, and 0x06 to 0x09 give Unsigned64.
                switch (tl_field & ConstLengthMask)
                {
                    case 0x02:
                        SetUnsigned8(new Unsigned8());
                        break;
                    case 0x03:
                        SetUnsigned16(new Unsigned16());
                        break;
                    case 0x04:
                    case 0x05:
                        SetUnsigned32(new Unsigned32());
                        break;
                    case 0x06:
                    case 0x07:
                    case 0x08:
                    case 0x09:
                        SetUnsigned64(new Unsigned64());
                        break;
                    default:
                        throw new SMLDecodeException(SMLObjectName + " invalid length field");
                }
            }
            else
            {
                // Any type group other than the four handled above throws, so ChoiceObject and
                // IsAnyValueSet are not changed by this call.
                throw new SMLDecodeException(SMLObjectName + " invalid type field");
            }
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
