/////////////////////////////////////////////////////////////////////////////////////////////////
//
// File: SML_TupelEntry.cs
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
/// SML defines SML_TupelEntry to
/// </summary>
public sealed class SML_TupelEntry : SMLSequence {

    //------------------------------------- members -----------------------------------
    public const string ConstSMLObjName = "SML_TupelEntry";

    // Members
    private OctetString  _serverId;
    private SML_Time     _secIndex;
    private Unsigned64   _status;
    /// <summary>
    /// _unit_pA, _scaler_pA and _value_pA form the first of six unit, scaler and value triples. The
    /// pA, R1 and R4 triples fill _SeqArray slots 3 to 11, and _signature_pA_R1_R4 follows them in
    /// slot 12.
    /// </summary>
    private SML_Unit     _unit_pA;
    private Integer8     _scaler_pA;
    private Integer64    _value_pA;
    private SML_Unit     _unit_R1;
    private Integer8     _scaler_R1;
    private Integer64    _value_R1;
    private SML_Unit     _unit_R4;
    private Integer8     _scaler_R4;
    private Integer64    _value_R4;
    /// <summary>
    /// Closes the first group in slot 12, directly after the R4 triple, as listed in CreateMembers.
    /// </summary>
    private OctetString  _signature_pA_R1_R4;
    /// <summary>
    /// The second group repeats the layout: the mA, R2 and R3 triples fill slots 13 to 21, and
    /// _signature_mA_R2_R3 follows in slot 22.
    /// </summary>
    private SML_Unit     _unit_mA;
    private Integer8     _scaler_mA;
    private Integer64    _value_mA;
    private SML_Unit     _unit_R2;
    private Integer8     _scaler_R2;
    private Integer64    _value_R2;
    private SML_Unit     _unit_R3;
    private Integer8     _scaler_R3;
    private Integer64    _value_R3;
    /// <summary>
    /// This is the last slot, index 22, so _SeqArray holds 23 entries in all.
    /// </summary>
    private OctetString  _signature_mA_R2_R3;

    // Getters
    public OctetString ServerId { get { return _serverId; } set { SetServerId(value); } }

    /// <summary>
    /// Each property setter here goes through its private SetX method rather than writing the
    /// field. That way the replacement object also lands in its _SeqArray slot; writing only the
    /// field would leave the sequence holding the old object.
    /// </summary>
    public SML_Time SecIndex { get { return _secIndex; } set { SetSecIndex(value); } }

    public Unsigned64 Status { get { return _status; } set { SetStatus(value); } }

    public SML_Unit Unit_pA { get { return _unit_pA; } set { SetUnit_pA(value); } }

    public Integer8 Scaler_pA { get { return _scaler_pA; } set { SetScaler_pA(value); } }

    public Integer64 Value_pA { get { return _value_pA; } set { SetValue_pA(value); } }

    public SML_Unit Unit_R1 { get { return _unit_R1; } set { SetUnit_R1(value); } }

    public Integer8 Scaler_R1 { get { return _scaler_R1; } set { SetScaler_R1(value); } }

    public Integer64 Value_R1 { get { return _value_R1; } set { SetValue_R1(value); } }

    public SML_Unit Unit_R4 { get { return _unit_R4; } set { SetUnit_R4(value); } }

    public Integer8 Scaler_R4 { get { return _scaler_R4; } set { SetScaler_R4(value); } }

    public Integer64 Value_R4 { get { return _value_R4; } set { SetValue_R4(value); } }

    /// <summary>
    /// Assigning this property replaces slot 12, the signature entry placed between the two groups
    /// of triples.
    /// </summary>
    public OctetString Signature_pA_R1_R4 { get { return _signature_pA_R1_R4; } set { SetSignature_pA_R1_R4(value); } }

    public SML_Unit Unit_mA { get { return _unit_mA; } set { SetUnit_mA(value); } }

    public Integer8 Scaler_mA { get { return _scaler_mA; } set { SetScaler_mA(value); } }

    public Integer64 Value_mA { get { return _value_mA; } set { SetValue_mA(value); } }

    public SML_Unit Unit_R2 { get { return _unit_R2; } set { SetUnit_R2(value); } }

    public Integer8 Scaler_R2 { get { return _scaler_R2; } set { SetScaler_R2(value); } }

    public Integer64 Value_R2 { get { return _value_R2; } set { SetValue_R2(value); } }

    public SML_Unit Unit_R3 { get { return _unit_R3; } set { SetUnit_R3(value); } }

    public Integer8 Scaler_R3 { get { return _scaler_R3; } set { SetScaler_R3(value); } }

    public Integer64 Value_R3 { get { return _value_R3; } set { SetValue_R3(value); } }

    /// <summary>
    /// Assigning this property replaces slot 22, the final entry of the sequence.
    /// </summary>
    public OctetString Signature_mA_R2_R3 { get { return _signature_mA_R2_R3; } set { SetSignature_mA_R2_R3(value); } }

    //------------------------------------- methods -----------------------------------

    /// <summary>
    /// creates an empty SML_TupelEntry object without any value.
    /// </summary>
    public SML_TupelEntry() {
        // Only the object name is set here. The XML element name, variable name and optional flag
        // are left unset, unlike in the internal constructor.
        SetMetaObjName(ConstSMLObjName);
        // CreateMembers gives every field a fresh member without a value and builds _SeqArray. So
        // the getters return objects rather than null even before any value is assigned.
        CreateMembers();
    }

    /// <summary>
    /// creates an empty SML_TupelEntry object without any value.
    /// With this constructor XML column meta data can be set.
    /// </summary>
    /// <param name="xmlElemName">XML Name for this element</param>
    /// <param name="varName">programmatic name of to create variable</param>
    /// <param name="isOptional">tag if variable is optional. </param>
    internal SML_TupelEntry(string xmlElemName, string varName, bool isOptional) {
        // The containing object passes in the XML element name, variable name and optional flag,
        // and SetMetaData stores them together with the object name.
        SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        // Members are created after the metadata, the same as in the public parameterless
        // constructor.
        CreateMembers();
    }

    /// <summary>
    /// creates an SML_TupelEntry object with a serverId value.
    /// </summary>
    /// <param name="serverId">SML_OctetString</param>
    /// <param name="secIndex">SML_Time</param>
    /// <param name="status">SML_Unsigned64</param>
    /// <param name="unit_pA">SML_Unit</param>
    /// <param name="scaler_pA">SML_Integer8</param>
    /// <param name="value_pA">SML_Integer64</param>
    /// <param name="unit_R1">SML_Unit</param>
    /// <param name="scaler_R1">SML_Integer8</param>
    /// <param name="value_R1">SML_Integer64</param>
    /// <param name="unit_R4">SML_Unit</param>
    /// <param name="scaler_R4">SML_Integer8</param>
    /// <param name="value_R4">SML_Integer64</param>
    /// <param name="signature_pA_R1_R4">SML_OctetString</param>
    /// <param name="unit_mA">SML_Unit</param>
    /// <param name="scaler_mA">SML_Integer8</param>
    /// <param name="value_mA">SML_Integer64</param>
    /// <param name="unit_R2">SML_Unit</param>
    /// <param name="scaler_R2">SML_Integer8</param>
    /// <param name="value_R2">SML_Integer64</param>
    /// <param name="unit_R3">SML_Unit</param>
    /// <param name="scaler_R3">SML_Integer8</param>
    /// <param name="value_R3">SML_Integer64</param>
    /// <param name="signature_mA_R2_R3">SML_OctetString</param>
    public SML_TupelEntry(OctetString serverId, SML_Time secIndex, Unsigned64 status, SML_Unit unit_pA, Integer8 scaler_pA, Integer64 value_pA, SML_Unit unit_R1, Integer8 scaler_R1, Integer64 value_R1, SML_Unit unit_R4, Integer8 scaler_R4, Integer64 value_R4, OctetString signature_pA_R1_R4, SML_Unit unit_mA, Integer8 scaler_mA, Integer64 value_mA, SML_Unit unit_R2, Integer8 scaler_R2, Integer64 value_R2, SML_Unit unit_R3, Integer8 scaler_R3, Integer64 value_R3, OctetString signature_mA_R2_R3) {
        // This constructor starts like the parameterless one and then applies all 23 supplied
        // values.
        SetMetaObjName(ConstSMLObjName);
        // CreateMembers must come before the setters below. Each setter writes into a fixed slot
        // of _SeqArray, and CreateMembers is what allocates that array with its 23 entries.
        CreateMembers();
        // The setter calls run in slot order from 0 to 22. Each one writes only its own fixed
        // index, so reordering them would not change the result.
        SetServerId(serverId);
        SetSecIndex(secIndex);
        SetStatus(status);
        SetUnit_pA(unit_pA);
        SetScaler_pA(scaler_pA);
        SetValue_pA(value_pA);
        SetUnit_R1(unit_R1);
        SetScaler_R1(scaler_R1);
        SetValue_R1(value_R1);
        SetUnit_R4(unit_R4);
        SetScaler_R4(scaler_R4);
        SetValue_R4(value_R4);
        // The first signature is applied after the three pA, R1 and R4 triples, matching slot 12.
        SetSignature_pA_R1_R4(signature_pA_R1_R4);
        SetUnit_mA(unit_mA);
        SetScaler_mA(scaler_mA);
        SetValue_mA(value_mA);
        SetUnit_R2(unit_R2);
        SetScaler_R2(scaler_R2);
        SetValue_R2(value_R2);
        SetUnit_R3(unit_R3);
        SetScaler_R3(scaler_R3);
        SetValue_R3(value_R3);
        // The second signature is the last call, filling slot 22.
        SetSignature_mA_R2_R3(signature_mA_R2_R3);
    }

    // Setters
    private void SetServerId(OctetString val) {
        // Whatever SetMember returns for the current member and the given value is stored in the
        // field. The next line stores the same object in slot 0, so the field and the sequence
        // stay in step.
        _serverId = SetMember(_serverId, val);
        // Index 0 must match _serverId's position in the array literal in CreateMembers. Every
        // setter below follows the same two-step pattern with its own index.
        _SeqArray[0] = _serverId;
    }

    private void SetSecIndex(SML_Time val) {
        _secIndex = SetMember(_secIndex, val);
        // Slot 1 holds the time member, directly after the server id.
        _SeqArray[1] = _secIndex;
    }

    private void SetStatus(Unsigned64 val) {
        _status = SetMember(_status, val);
        _SeqArray[2] = _status;
    }

    private void SetUnit_pA(SML_Unit val) {
        _unit_pA = SetMember(_unit_pA, val);
        // Slot 3 opens the pA triple: unit in 3, scaler in 4, value in 5.
        _SeqArray[3] = _unit_pA;
    }

    private void SetScaler_pA(Integer8 val) {
        _scaler_pA = SetMember(_scaler_pA, val);
        _SeqArray[4] = _scaler_pA;
    }

    private void SetValue_pA(Integer64 val) {
        _value_pA = SetMember(_value_pA, val);
        // Slot 5 closes the pA triple; the R1 triple continues at 6.
        _SeqArray[5] = _value_pA;
    }

    private void SetUnit_R1(SML_Unit val) {
        _unit_R1 = SetMember(_unit_R1, val);
        _SeqArray[6] = _unit_R1;
    }

    private void SetScaler_R1(Integer8 val) {
        _scaler_R1 = SetMember(_scaler_R1, val);
        _SeqArray[7] = _scaler_R1;
    }

    private void SetValue_R1(Integer64 val) {
        _value_R1 = SetMember(_value_R1, val);
        _SeqArray[8] = _value_R1;
    }

    private void SetUnit_R4(SML_Unit val) {
        _unit_R4 = SetMember(_unit_R4, val);
        // Slot 9 opens the R4 triple, which runs through slot 11.
        _SeqArray[9] = _unit_R4;
    }

    private void SetScaler_R4(Integer8 val) {
        _scaler_R4 = SetMember(_scaler_R4, val);
        _SeqArray[10] = _scaler_R4;
    }

    private void SetValue_R4(Integer64 val) {
        _value_R4 = SetMember(_value_R4, val);
        _SeqArray[11] = _value_R4;
    }

    private void SetSignature_pA_R1_R4(OctetString val) {
        _signature_pA_R1_R4 = SetMember(_signature_pA_R1_R4, val);
        // Slot 12 lies between the two groups of triples; shifting this index would misplace every
        // member after it.
        _SeqArray[12] = _signature_pA_R1_R4;
    }

    private void SetUnit_mA(SML_Unit val) {
        _unit_mA = SetMember(_unit_mA, val);
        // Slot 13 opens the second group with the mA triple in slots 13 to 15.
        _SeqArray[13] = _unit_mA;
    }

    private void SetScaler_mA(Integer8 val) {
        _scaler_mA = SetMember(_scaler_mA, val);
        _SeqArray[14] = _scaler_mA;
    }

    private void SetValue_mA(Integer64 val) {
        _value_mA = SetMember(_value_mA, val);
        _SeqArray[15] = _value_mA;
    }

    private void SetUnit_R2(SML_Unit val) {
        _unit_R2 = SetMember(_unit_R2, val);
        // Slot 16 opens the R2 triple, slots 16 to 18.
        _SeqArray[16] = _unit_R2;
    }

    private void SetScaler_R2(Integer8 val) {
        _scaler_R2 = SetMember(_scaler_R2, val);
        _SeqArray[17] = _scaler_R2;
    }

    private void SetValue_R2(Integer64 val) {
        _value_R2 = SetMember(_value_R2, val);
        _SeqArray[18] = _value_R2;
    }

    private void SetUnit_R3(SML_Unit val) {
        _unit_R3 = SetMember(_unit_R3, val);
        // Slot 19 opens the R3 triple, slots 19 to 21.
        _SeqArray[19] = _unit_R3;
    }

    private void SetScaler_R3(Integer8 val) {
        _scaler_R3 = SetMember(_scaler_R3, val);
        _SeqArray[20] = _scaler_R3;
    }

    private void SetValue_R3(Integer64 val) {
        _value_R3 = SetMember(_value_R3, val);
        _SeqArray[21] = _value_R3;
    }

    private void SetSignature_mA_R2_R3(OctetString val) {
        _signature_mA_R2_R3 = SetMember(_signature_mA_R2_R3, val);
        // Slot 22 is the last index. Adding a member would need a new field, a setter with index
        // 23 and a longer array literal in CreateMembers, all kept in the same order.
        _SeqArray[22] = _signature_mA_R2_R3;
    }

    // creates all members for this SML_TupelEntry object
    private void CreateMembers() {
        // Each member gets its XML element name from Properties.Resources, its variable name as a
        // literal string and isOptional false. All 23 members are therefore created as mandatory.
        _serverId = new OctetString(Properties.Resources.XML_EN_serverId, "serverId", false);
        _secIndex = new SML_Time(Properties.Resources.XML_EN_secIndex, "secIndex", false);
        _status = new Unsigned64(Properties.Resources.XML_EN_status, "status", false);
        _unit_pA = new SML_Unit(Properties.Resources.XML_EN_unit_pA, "unit_pA", false);
        _scaler_pA = new Integer8(Properties.Resources.XML_EN_scaler_pA, "scaler_pA", false);
        _value_pA = new Integer64(Properties.Resources.XML_EN_value_pA, "value_pA", false);
        _unit_R1 = new SML_Unit(Properties.Resources.XML_EN_unit_R1, "unit_R1", false);
        _scaler_R1 = new Integer8(Properties.Resources.XML_EN_scaler_R1, "scaler_R1", false);
        _value_R1 = new Integer64(Properties.Resources.XML_EN_value_R1, "value_R1", false);
        _unit_R4 = new SML_Unit(Properties.Resources.XML_EN_unit_R4, "unit_R4", false);
        _scaler_R4 = new Integer8(Properties.Resources.XML_EN_scaler_R4, "scaler_R4", false);
        _value_R4 = new Integer64(Properties.Resources.XML_EN_value_R4, "value_R4", false);
        // The first signature is created as an OctetString, the same type as the server id.
        _signature_pA_R1_R4 = new OctetString(Properties.Resources.XML_EN_signature_pA_R1_R4, "signature_pA_R1_R4", false);
        _unit_mA = new SML_Unit(Properties.Resources.XML_EN_unit_mA, "unit_mA", false);
        _scaler_mA = new Integer8(Properties.Resources.XML_EN_scaler_mA, "scaler_mA", false);
        _value_mA = new Integer64(Properties.Resources.XML_EN_value_mA, "value_mA", false);
        _unit_R2 = new SML_Unit(Properties.Resources.XML_EN_unit_R2, "unit_R2", false);
        _scaler_R2 = new Integer8(Properties.Resources.XML_EN_scaler_R2, "scaler_R2", false);
        _value_R2 = new Integer64(Properties.Resources.XML_EN_value_R2, "value_R2", false);
        _unit_R3 = new SML_Unit(Properties.Resources.XML_EN_unit_R3, "unit_R3", false);
        _scaler_R3 = new Integer8(Properties.Resources.XML_EN_scaler_R3, "scaler_R3", false);
        _value_R3 = new Integer64(Properties.Resources.XML_EN_value_R3, "value_R3", false);
        // The second signature is also an OctetString and is the last member created before the
        // array is built.
        _signature_mA_R2_R3 = new OctetString(Properties.Resources.XML_EN_signature_mA_R2_R3, "signature_mA_R2_R3", false);
        // The order of this array literal fixes each member's slot index and must match the
        // hard-coded indices in the setters. For example, _unit_R4 sits at position 9 here, and
        // SetUnit_R4 writes _SeqArray[9].
        _SeqArray = new SMLObject[] {
            _serverId,
            _secIndex,
            _status,
            _unit_pA,
            _scaler_pA,
            _value_pA,
            _unit_R1,
            _scaler_R1,
            _value_R1,
            _unit_R4,
            _scaler_R4,
            _value_R4,
            _signature_pA_R1_R4,
            _unit_mA,
            _scaler_mA,
            _value_mA,
            _unit_R2,
            _scaler_R2,
            _value_R2,
            _unit_R3,
            _scaler_R3,
            _value_R3,
            _signature_mA_R2_R3
        };
    }

} // end of SML_TupelEntry
} // end of namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
#pragma warning restore CA1707
