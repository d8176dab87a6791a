/*
 * Models the SML status choice, which holds one unsigned integer of 8, 16, 32 or 64 bits. It
 * follows the same pattern as SML_SimpleValue. Typed constructors and private setters name the
 * value with its status element and ConstChoiceVarName, store it as ChoiceObject and flag the
 * choice as set. On decoding, CreateChoiceObject maps the length nibble of the type-length byte to
 * one of the four widths and rejects every other type group.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_Status : SMLChoiceTag8
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_Status";

        #endregion

        #region public Methoden

        public SML_Status()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
        }


        /// <summary>
        /// Constructor for use as a sequence member; SML_TimestampedValue creates its status this
        /// way, as a required member.
        /// </summary>
        internal SML_Status(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
        }

        /// <summary>
        /// Element names for the four widths, in the same order as the setters below, from 8 to 64
        /// bits.
        /// </summary>
        public static string[] ChoiceXMLElemNames =
                                                        {
                                                            Resources.XML_EN_status8,
                                                            Resources.XML_EN_status16,
                                                            Resources.XML_EN_status32,
                                                            Resources.XML_EN_status64
                                                        };

        #region Konstruktoren

        /// <summary>
        /// Each typed constructor performs the setup of the default constructor and then calls the
        /// matching setter.
        /// </summary>
        public SML_Status(Unsigned8 status)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetStatus8(status);
        }

        private void SetStatus8(Unsigned8 status)
        {
            // Uses the status8 element name rather than valUnsigned8, even though the value is an
            // Unsigned8. So in XML a status is told apart from a plain unsigned simple value of
            // the same width.
            status.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_status8, ConstChoiceVarName);
            ChoiceObject = status;
            IsAnyValueSet = true;
        }

        public SML_Status(Unsigned16 status)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetStatus16(status);
        }

        private void SetStatus16(Unsigned16 status)
        {
            status.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_status16, ConstChoiceVarName);
            ChoiceObject = status;
            IsAnyValueSet = true;
        }

        public SML_Status(Unsigned32 status)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetStatus32(status);
        }

        private void SetStatus32(Unsigned32 status)
        {
            status.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_status32, ConstChoiceVarName);
            ChoiceObject = status;
            IsAnyValueSet = true;
        }

        public SML_Status(Unsigned64 status)
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            IsImplicit = true;
            SetStatus64(status);
        }

        private void SetStatus64(Unsigned64 status)
        {
            status.SetMetaData(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_status64, ConstChoiceVarName);
            ChoiceObject = status;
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
            // Only the four unsigned classes pass, and exact type comparison rejects subclasses. A
            // null argument fails in GetType. The object is stored as given, without being renamed
            // to a status element name.
            if (choiceObject.GetType() != typeof (Unsigned8)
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
            // Masks with 0xF0, so the high bit of the type-length byte must be clear, unlike the
            // 0x70 tests in SML_SimpleValue. The length counts the type-length byte, so 0x03 means
            // two data bytes and an Unsigned16. 0x04 or 0x05 give an Unsigned32, and 0x06 to 0x09,
            // five to eight bytes, give an Unsigned64.
            if ((tl_field & 0xF0) == ConstTLUnsigned) // ist Unsigned
            {
                switch (tl_field & ConstLengthMask)
                {
                    case 0x02:
                        SetStatus8(new Unsigned8());
                        break;
                    case 0x03:
                        SetStatus16(new Unsigned16());
                        break;
                    case 0x04:
                    case 0x05:
                        SetStatus32(new Unsigned32());
                        break;
                    case 0x06:
                    case 0x07:
                    case 0x08:
                    case 0x09:
                        SetStatus64(new Unsigned64());
                        break;
                    default:
                        // Length 0, 1 or above 9 is rejected before any object is created.
                        throw new SMLDecodeException(SMLObjectName + " invalid length field");
                }
            }
            else
            {
                // Signed integers, Booleans, octet strings and every other non-unsigned group
                // throw here.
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
