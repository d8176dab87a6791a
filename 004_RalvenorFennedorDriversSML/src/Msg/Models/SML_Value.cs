/////////////////////////////////////////////////////////////////////////////////////////////////
//
// File: SML_Value.cs
//
// EDL - part of EID
//
// This file is created by SMLAsn2CsGenerator tool
// Modification by hand is not recommended, because the SMLAsn2CsGenerator
// will overwrite it each time he is called.
// Imports are created from pictures and can't be changed
//
/////////////////////////////////////////////////////////////////////////////////////////////////

using System;
using System.IO;

#pragma warning disable CA1707 // Generated code
namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models {
/// <summary>
/// SML defines SML_Value to
/// </summary>
public sealed class SML_Value : SMLChoiceTag8 {

    //------------------------------------- members -----------------------------------
    public const string ConstSMLObjName = "SML_Value";

    // Choice element XML-names
    public static string[] ChoiceXMLElemNames = new string[] {
        Properties.Resources.XML_EN_valByteList,
        Properties.Resources.XML_EN_valBoolean,
        Properties.Resources.XML_EN_valInteger8,
        Properties.Resources.XML_EN_valInteger16,
        Properties.Resources.XML_EN_valInteger32,
        Properties.Resources.XML_EN_valInteger64,
        Properties.Resources.XML_EN_valUnsigned8,
        Properties.Resources.XML_EN_valUnsigned16,
        Properties.Resources.XML_EN_valUnsigned32,
        Properties.Resources.XML_EN_valUnsigned64,
        Properties.Resources.XML_EN_smlList
    };
    //------------------------------------- methods -----------------------------------

    /// <summary>
    /// creates an SML_Value object with no value. This must be set later for
    /// an using for encode or decode.
    /// </summary>
    public SML_Value() {
        // The choice is implicit. On decode, the alternative is picked from the value's own TL
        // byte in CreateChoiceObject.
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
    }

    /// <summary>
    /// creates an SML_Value object with no value. For this constructor XML-meta
    /// data could passed.
    /// </summary>
    internal SML_Value(string xmlElemName, string varName, bool isOptional) {
        SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
    }

    /// <summary>
    /// creates an SML_Value object with SML_Bool value.
    /// </summary>
    /// <param name="state">bool true or false </param>
    public SML_Value(Bool state) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetBoolean(state);
    }
    private void SetBoolean(Bool state) {
        // Each typed setter rewrites the given object's XML metadata to the element name of its
        // alternative. The caller's object is changed, not copied.
        state.SetMetaData(Properties.Resources.XML_EN_valBoolean, ConstChoiceVarName);
        ChoiceObject = state;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with OctetString value.
    /// </summary>
    /// <param name="value">OctetString containing value </param>
    public SML_Value(OctetString value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetOctetString(value);
    }
    private void SetOctetString(OctetString value) {
        value.SetMetaData(Properties.Resources.XML_EN_valByteList, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Unsigned8 value.
    /// </summary>
    /// <param name="value">Unsigned8 containing value </param>
    public SML_Value(Unsigned8 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetUnsigned8(value);
    }
    private void SetUnsigned8(Unsigned8 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valUnsigned8, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Unsigned16 value.
    /// </summary>
    /// <param name="value">Unsigned16 containing value </param>
    public SML_Value(Unsigned16 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetUnsigned16(value);
    }
    private void SetUnsigned16(Unsigned16 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valUnsigned16, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Unsigned32 value.
    /// </summary>
    /// <param name="value">Unsigned32 containing value </param>
    public SML_Value(Unsigned32 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetUnsigned32(value);
    }
    private void SetUnsigned32(Unsigned32 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valUnsigned32, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Unsigned64 value.
    /// </summary>
    /// <param name="value">Unsigned64 containing value </param>
    public SML_Value(Unsigned64 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetUnsigned64(value);
    }
    private void SetUnsigned64(Unsigned64 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valUnsigned64, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Integer8 value.
    /// </summary>
    /// <param name="value">Integer8 containing value </param>
    public SML_Value(Integer8 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetInteger8(value);
    }
    private void SetInteger8(Integer8 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valInteger8, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Integer16 value.
    /// </summary>
    /// <param name="value">Integer16 containing value </param>
    public SML_Value(Integer16 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetInteger16(value);
    }
    private void SetInteger16(Integer16 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valInteger16, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Integer32 value.
    /// </summary>
    /// <param name="value">Integer32 containing value </param>
    public SML_Value(Integer32 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetInteger32(value);
    }
    private void SetInteger32(Integer32 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valInteger32, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with Integer64 value.
    /// </summary>
    /// <param name="value">Integer64 containing value </param>
    public SML_Value(Integer64 value) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetInteger64(value);
    }
    private void SetInteger64(Integer64 value) {
        value.SetMetaData(Properties.Resources.XML_EN_valInteger64, ConstChoiceVarName);
        ChoiceObject = value;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_Value object with SML_ListType value.
    /// </summary>
    /// <param name="listType">SML_ListType containing value </param>
    public SML_Value(SML_ListType listType) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetListType(listType);
    }
    /// <summary>
    /// set choiceObject if not set in constructor
    /// </summary>
    /// <param name="listType">SML_ListType containing value</param>
    public void SetListType(SML_ListType listType) {
        listType.SetMetaData(Properties.Resources.XML_EN_smlList, ConstChoiceVarName);
        // Public, so a list can be attached after construction. Like the other setters, it renames
        // the list's XML metadata to the smlList element.
        ChoiceObject = listType;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// Accepts only these eleven exact runtime types, since GetType is compared and derived types
    /// are refused. Unlike the typed setters, the object's XML metadata is left as given.
    /// </summary>
    public override void SetChoiceObject(SMLObject choiceObject) {
        if ((choiceObject.GetType() != typeof(Bool)) &&
                (choiceObject.GetType() != typeof(OctetString)) &&
                (choiceObject.GetType() != typeof(Integer8)) &&
                (choiceObject.GetType() != typeof(Integer16)) &&
                (choiceObject.GetType() != typeof(Integer32)) &&
                (choiceObject.GetType() != typeof(Integer64)) &&
                (choiceObject.GetType() != typeof(Unsigned8)) &&
                (choiceObject.GetType() != typeof(Unsigned16)) &&
                (choiceObject.GetType() != typeof(Unsigned32)) &&
                (choiceObject.GetType() != typeof(Unsigned64)) &&
                (choiceObject.GetType() != typeof(SML_ListType))) {
            // An unlisted type leaves the previous ChoiceObject unchanged.
            throw new ArgumentException("Invalid object type given");
        }
        ChoiceObject = choiceObject;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// TL byte layout as tested here: bits 6 to 4 give the type, and the low nibble gives the
    /// length including the TL byte. For example, 0x52 gives Integer8, 0x55 gives Integer32, 0x59
    /// gives Integer64, 0x63 gives Unsigned16 and 0x77 gives a list.
    /// </summary>
    protected override void CreateChoiceObject(byte tl_field) {
        // type = OctetString
        if ((tl_field & 0b01110000) == ConstTLOctetString) {
            // Bit 7 is masked out, so OctetString TL bytes with bit 7 set also land here.
            SetOctetString(new OctetString(true));
        }
        // type = boolean
        else if ((tl_field & 0b1111_0000) == ConstTLBoolean) {
            // Unlike the other branches, bit 7 is part of this test, so a boolean TL byte with bit
            // 7 set reaches the final else.
            SetBoolean(new Bool());
        }
        // type = signed Int
        else if ((tl_field & 0b01110000) == ConstTLInteger) {
            // The length nibble counts the TL byte too. Length 2 means 1 data byte, 5 means 4 and
            // 9 means 8. Shorter lengths map to the next wider type.
            switch (tl_field & ConstLengthMask) {
            case 0b0010:
                SetInteger8(new Integer8());
                break;
            case 0b0011:
                SetInteger16(new Integer16());
                break;
            case 0b0100:
            case 0b0101:
                SetInteger32(new Integer32());
                break;
            case 0b0110:
            case 0b0111:
            case 0b1000:
            case 0b1001:
                SetInteger64(new Integer64());
                break;
            default:
                // Lengths 0, 1 and above 9 have no integer type and are rejected.
                throw new SMLDecodeException(SMLObjectName + " invalid length field");
            }
        }
        // type = Unsigned Int
        else if ((tl_field & 0b01110000) == ConstTLUnsigned) {
            switch (tl_field & ConstLengthMask) {
            case 0b0010:
                SetUnsigned8(new Unsigned8());
                break;
            case 0b0011:
                SetUnsigned16(new Unsigned16());
                break;
            case 0b0100:
            case 0b0101:
                SetUnsigned32(new Unsigned32());
                break;
            case 0b0110:
            case 0b0111:
            case 0b1000:
            case 0b1001:
                SetUnsigned64(new Unsigned64());
                break;
            default:
                // The same length rules as for signed integers apply to unsigned ones.
                throw new SMLDecodeException(SMLObjectName + " invalid length field");
            }
        }
        // type = list
        else if ((tl_field & 0b01110000) == ConstTLListOf) {
            SetListType(new SML_ListType());
        }
        // not found
        else {
            // The only type pattern left is 0b0001_0000 through 0b0011_0000, which has no
            // alternative here.
            throw new SMLDecodeException(SMLObjectName + " invalid type field");
        }
    } // end of method
    public override string ToString() {
        return (this.formatString());
    }
} // end of SML_Value
} // end of namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
#pragma warning restore CA1707
