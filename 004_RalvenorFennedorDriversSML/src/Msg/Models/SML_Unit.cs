/////////////////////////////////////////////////////////////////////////////////////////////////
//
// File: SML_Unit.cs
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
/// SML defines SML_Unit to
/// </summary>
public sealed class SML_Unit : SMLUnsignedBase {

    //------------------------------------- members -----------------------------------
    public const string ConstSMLObjName = "SML_Unit";
    /// <summary>
    /// TL byte 0x62 has type nibble 6 (unsigned) and length 2. The length counts the TL byte itself
    /// plus one value byte, as SML_Value also maps 0x62 to Unsigned8.
    /// </summary>
    public const byte ConstTLField = 0x62;

    /// <summary>
    /// Only whole bytes are ever stored through SetValue, so values set from a byte lie in 0..255.
    /// </summary>
    public uint Value { get { return (uint)_UIntValue; } }

    //------------------------------------- methods -----------------------------------

    /// <summary>
    /// creates an empty SML_Unit object without any value.
    /// </summary>
    public SML_Unit() {
        SetMetaObjName(ConstSMLObjName);
    }

    /// <summary>
    /// creates an empty SML_Unit object without any value.
    /// With this constructor XML column meta data can be set.
    /// </summary>
    /// <param name="xmlElemName">XML Name for this element</param>
    /// <param name="varName">programmatic name of to create variable</param>
    /// <param name="isOptional">tag if variable is optional. </param>
    internal SML_Unit(string xmlElemName, string varName, bool isOptional) {
        SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
    }

    /// <summary>
    /// creates an SML_Unit object with a 8 bit unasigned value.
    /// </summary>
    internal SML_Unit(byte value, string xmlElemName, string varName, bool isOptional) {
        SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        SetValue(value);
    }

    /// <summary>
    /// creates an SML_Unit object with a 8 bit unasigned value.
    /// </summary>
    public SML_Unit(byte value) {
        SetMetaObjName(ConstSMLObjName);
        SetValue(value);
    }

    private void SetValue(byte value) {
        // Setting any byte, including 0, marks the value as present for Encode.
        _UIntValue = value;
        IsAnyValueSet = true;
    }

    protected override string ValueHex(ulong value) {
        // Uses the stored value in the format "X2", e.g. 30 gives "1E".
        return _UIntValue.ToString("X2");
    }


    /// <summary>
    /// Encodes value to a stream. If missing mandatory flag is set then
    /// a SMLEncodeException is thrown.
    /// </summary>
    /// <returns>MemoryStream with encoded content</returns>
    public override MemoryStream Encode() {
        // The output is either the single byte 0x01 or exactly two bytes, 0x62 followed by the
        // value byte.
        MemoryStream encodedStream = new MemoryStream();
        // check optional encoding
        if (IsOptional && (this.IsAnyValueSet == false)) {
            // 0x01 is the marker for an absent optional element. Nothing else is written.
            encodedStream.WriteByte(ConstTLOptional);
            return encodedStream;
        }
        // check mandatory but missing value
        if (this.IsAnyValueSet == false) {
            // A mandatory unit with no value cannot be written as absent, so it fails here
            // instead.
            throw new SMLEncodeException(SMLObjectName + " - no value given");
        }
        // tl-field
        encodedStream.WriteByte(ConstTLField);
        // value field
        encodedStream.WriteByte((byte)(_UIntValue & 0xff));
        return encodedStream;
    }

    /// <summary>
    /// Decodes the stream to value. If optional and empty then optional flag
    /// is set. If stream is not empty but optional flag set then a SMLDecodeException
    /// is thrown.
    /// </summary>
    /// <param name="stream"> MemoryStream to decode</param>
    public override void Decode(MemoryStream stream) {
        // read tl-field
        uint tl_field = (uint)(stream.ReadByte());
        // check on optional tag in stream
        if ((IsOptional == false) && (tl_field == ConstTLOptional)) {
            // A 0x01 marker in a mandatory position is rejected before it could be taken as
            // absence.
            throw new SMLDecodeException(SMLObjectName + " is not optional");
        }
        // handle optional tag
        if (tl_field == ConstTLOptional) {
            // Absent optional: IsAnyValueSet stays false and no further byte is consumed.
            return;
        }
        IsAnyValueSet = true;
        // test on true type
        if (tl_field != ConstTLField) {
            throw new SMLDecodeException("Not a Unsigned value");
        }
        // Exactly one value byte follows TL 0x62.
        _UIntValue = (uint)stream.ReadByte();
    }

} // end of SML_Unit
} // end of namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
#pragma warning restore CA1707
