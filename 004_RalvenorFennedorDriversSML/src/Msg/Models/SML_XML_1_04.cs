/////////////////////////////////////////////////////////////////////////////////////////////////
//
// File: SML_XML_1_04.cs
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
/// SML defines SML_XML_1_04 to
/// </summary>
public sealed class SML_XML_1_04 : SMLSequence {

    //------------------------------------- members -----------------------------------
    public const string ConstSMLObjName = "SML_XML_1_04";
    public static string XmlRootName = "SML_XML_1_04";

    // Members
    private SML_XML_Body_V_1_04  _smlXmlBody;

    // Getters
    public SML_XML_Body_V_1_04 SmlXmlBody { get { return _smlXmlBody; } set { SetXmlBody(value); } }

    //------------------------------------- methods -----------------------------------

    /// <summary>
    /// creates an empty SML_XML_1_04 object without any value.
    /// </summary>
    public SML_XML_1_04() {
        SetMetaObjName(ConstSMLObjName);
        // As the root, this element gets its XML element name here directly, since no parent
        // sequence passes metadata to it.
        SetMetaXmlElementName(Properties.Resources.XML_EN_SML_XML_1_04);
        CreateMembers();
    }

    /// <summary>
    /// creates an SML_XML_1_04 object with a xmlBody value.
    /// </summary>
    /// <param name="xmlBody">SML_XML_Body_V_1_04</param>
    public SML_XML_1_04(SML_XML_Body_V_1_04 xmlBody) {
        SetMetaObjName(ConstSMLObjName);
        SetMetaXmlElementName(Properties.Resources.XML_EN_SML_XML_1_04);
        CreateMembers();
        // CreateMembers runs first because SetXmlBody writes into _SeqArray.
        SetXmlBody(xmlBody);
    }

    // Setters
    private void SetXmlBody(SML_XML_Body_V_1_04 val) {
        _smlXmlBody = SetMember(_smlXmlBody, val);
        // Slot 0 is the only member. The array is kept in step with the field.
        _SeqArray[0] = _smlXmlBody;
    }

    /// <summary>
    /// creates an SML_XML_1_04 object from a stream which will decoded
    /// </summary>
    /// <param name="stream">stream containing the BER encoded element</param>
    public SML_XML_1_04(MemoryStream stream) {
        SetMetaObjName(ConstSMLObjName);
        SetMetaXmlElementName(Properties.Resources.XML_EN_SML_XML_1_04);
        CreateMembers();
        // Decoding starts at the stream's current position.
        Decode(stream);
    }

    /// <summary>
    /// Encodes the SML_XML_1_04 to a stream. There are no own values only the ones
    /// from SML_XML_Body_V_1_04. So this element has no own encode routine.
    /// </summary>
    /// <returns>MemoryStream with encoded content</returns>
    public override MemoryStream Encode() {
        // The root adds no bytes of its own. Its encoding is exactly the body's encoding.
        return _smlXmlBody.Encode();
    }
    // creates all members for this SML_XML_1_04 object
    private void CreateMembers() {
        // The body is mandatory (isOptional false), so the root always needs one.
        _smlXmlBody = new SML_XML_Body_V_1_04(Properties.Resources.XML_EN_smlXmlBody, "smlXmlBody", false);
        _SeqArray = new SMLObject[] {
            _smlXmlBody
        };
    }

} // end of SML_XML_1_04
} // end of namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
#pragma warning restore CA1707
