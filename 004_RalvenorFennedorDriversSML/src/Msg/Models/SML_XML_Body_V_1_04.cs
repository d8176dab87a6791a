/////////////////////////////////////////////////////////////////////////////////////////////////
//
// File: SML_XML_Body_V_1_04.cs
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
/// SML defines SML_XML_Body_V_1_04 to
/// </summary>
public sealed class SML_XML_Body_V_1_04 : SMLChoiceTag8 {

    //------------------------------------- members -----------------------------------
    public const string ConstSMLObjName = "SML_XML_Body_V_1_04";

    // Choice element XML-names
    public static string[] ChoiceXMLElemNames = new string[] {
        Properties.Resources.XML_EN_smlFile,
        Properties.Resources.XML_EN__smlMessage
    };
    //------------------------------------- methods -----------------------------------

    /// <summary>
    /// creates an SML_XML_Body_V_1_04 object with no value. This must be set later for
    /// an using for encode or decode.
    /// </summary>
    public SML_XML_Body_V_1_04() {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        // Implicit choice: the body writes no tag of its own and exists only through the chosen
        // file or message.
        IsImplicit = true;
    }

    /// <summary>
    /// creates an SML_XML_Body_V_1_04 object with no value. For this constructor XML-meta
    /// data could passed.
    /// </summary>
    internal SML_XML_Body_V_1_04(string xmlElemName, string varName, bool isOptional) {
        SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
    }

    /// <summary>
    /// creates an SML_XML_Body_V_1_04 object with SML_File value.
    /// </summary>
    /// <param name="file">SML_File containing value </param>
    public SML_XML_Body_V_1_04(SML_File file) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetFile(file);
    }
    private void SetFile(SML_File file) {
        // The given file is renamed to the smlFile element. The caller's object is changed.
        file.SetMetaData(Properties.Resources.XML_EN_smlFile, ConstChoiceVarName);
        ChoiceObject = file;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// creates an SML_XML_Body_V_1_04 object with SML_Message value.
    /// </summary>
    /// <param name="message">SML_Message containing value </param>
    public SML_XML_Body_V_1_04(SML_Message message) {
        SetMetaObjName(ConstSMLObjName);
        XMLChoiceElementNames = ChoiceXMLElemNames;
        IsImplicit = true;
        SetMessage(message);
    }
    private void SetMessage(SML_Message message) {
        message.SetMetaData(Properties.Resources.XML_EN__smlMessage, ConstChoiceVarName);
        ChoiceObject = message;
        IsAnyValueSet = true;
    }

    /// <summary>
    /// choice type of object
    /// </summary>
    public override void SetChoiceObject(SMLObject choiceObject) {
        // Exact type match only, so derived types are refused. It routes through SetFile or
        // SetMessage, so unlike SML_Value.SetChoiceObject the XML metadata is rewritten.
        if (choiceObject.GetType() == typeof(SML_File)) {
            SetFile((SML_File)choiceObject);
        }
        else if (choiceObject.GetType() == typeof(SML_Message)) {
            SetMessage((SML_Message)choiceObject);
        }
        else throw new ArgumentException("Invalid object type given");
        IsAnyValueSet = true;
    }

    /// <summary>
    /// Encodes the SML_XML_Body_V_1_04 to a stream. There are no own values only the ones
    /// from ChoiceObject. So this element has no own encode routine.
    /// </summary>
    /// <returns>MemoryStream with encoded content</returns>
    public override MemoryStream Encode() {
        // The encoding is exactly that of the chosen file or message. No bytes are added for the
        // choice itself.
        return ChoiceObject.Encode();
    }
} // end of SML_XML_Body_V_1_04
} // end of namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
#pragma warning restore CA1707
