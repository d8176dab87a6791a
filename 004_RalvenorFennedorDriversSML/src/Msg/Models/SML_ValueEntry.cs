/////////////////////////////////////////////////////////////////////////////////////////////////
//
// File: SML_ValueEntry.cs
//
// EDL - part of EID
//
// This file is created by SMLAsn2CsGenerator tool
// Modification by hand is not recommended, because the SMLAsn2CsGenerator
// will overwrite it each time he is called.
// Imports are created from pictures and can't be changed
//
/////////////////////////////////////////////////////////////////////////////////////////////////

using System.IO;

#pragma warning disable CA1707 // Generated code
namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models {
/// <summary>
/// SML defines SML_ValueEntry to
/// </summary>
public sealed class SML_ValueEntry : SMLSequence {

    //------------------------------------- members -----------------------------------
    public const string ConstSMLObjName = "SML_ValueEntry";

    // Members
    private SML_Value      _value;
    /// <summary>
    /// The signature is created as optional (isOptional true), while the value is mandatory.
    /// </summary>
    private SML_Signature  _valueSignature;

    // Getters
    public SML_Value Value { get { return _value; } set { SetValue(value); } }

    /// <summary>
    /// Property setters route through SetValue and SetValueSignature, so _SeqArray stays in step.
    /// </summary>
    public SML_Signature ValueSignature { get { return _valueSignature; } set { SetValueSignature(value); } }

    //------------------------------------- methods -----------------------------------

    /// <summary>
    /// creates an empty SML_ValueEntry object without any value.
    /// </summary>
    public SML_ValueEntry() {
        SetMetaObjName(ConstSMLObjName);
        CreateMembers();
    }

    /// <summary>
    /// creates an empty SML_ValueEntry object without any value.
    /// With this constructor XML column meta data can be set.
    /// </summary>
    /// <param name="xmlElemName">XML Name for this element</param>
    /// <param name="varName">programmatic name of to create variable</param>
    /// <param name="isOptional">tag if variable is optional. </param>
    internal SML_ValueEntry(string xmlElemName, string varName, bool isOptional) {
        SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        CreateMembers();
    }

    /// <summary>
    /// creates an SML_ValueEntry object with a value value.
    /// </summary>
    /// <param name="value">SML_Value</param>
    /// <param name="valueSignature">SML_Signature</param>
    public SML_ValueEntry(SML_Value value, SML_Signature valueSignature) {
        // CreateMembers runs first because both setters write into _SeqArray.
        SetMetaObjName(ConstSMLObjName);
        CreateMembers();
        SetValue(value);
        SetValueSignature(valueSignature);
    }

    // Setters
    private void SetValue(SML_Value val) {
        _value = SetMember(_value, val);
        // Slot 0 is the value and slot 1 is the signature. Both must match the CreateMembers array
        // order.
        _SeqArray[0] = _value;
    }

    private void SetValueSignature(SML_Signature val) {
        _valueSignature = SetMember(_valueSignature, val);
        _SeqArray[1] = _valueSignature;
    }

    // creates all members for this SML_ValueEntry object
    private void CreateMembers() {
        // The value is passed ConstImplicit as its XML element name, unlike the resource names
        // given to other members, in line with SML_Value being an implicit choice.
        _value = new SML_Value(ConstImplicit, "value", false);
        // Optional, so an entry without a signature can still be encoded.
        _valueSignature = new SML_Signature(Properties.Resources.XML_EN_valueSignature, "valueSignature", true);
        _SeqArray = new SMLObject[] {
            _value,
            _valueSignature
        };
    }

} // end of SML_ValueEntry
} // end of namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
#pragma warning restore CA1707
