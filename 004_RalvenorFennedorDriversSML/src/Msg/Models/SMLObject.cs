/*
 * Base of every SML object. It holds the metadata (object name, XML element name, variable name,
 * optional flag), the IsAnyValueSet state, and the type-length constants the encoders share.
 * Derived constructors call SetMetaData, and value setters and Decode set IsAnyValueSet, which
 * Encode checks to decide between writing a value, writing the 0x01 marker, or throwing. Encode
 * and Decode throw unless a derived class overrides them.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // Base class for all SML Objects
    //
    public abstract class SMLObject
    {
        public const string ConstOptional = "(Optional)";
        public const string ConstNoName = "NoNameGiven";
        public const string ConstImplicit = "@Implicit@";

        /// <summary>
        /// 0x01 alone encodes an absent optional member; read as an octet-string header it means
        /// length 1, which is the header byte with no data.
        /// </summary>
        public const byte ConstTLOptional = 0x01;
        public const byte ConstTLInteger = 0x50;
        public const byte ConstTLUnsigned = 0x60;
        public const byte ConstTLBoolean = 0x40;
        public const byte ConstTLListOf = 0x70;
        public const byte ConstTLOctetString = 0x00;
        public const byte ConstOptionalMarker = ConstTLOptional;
        /// <summary>
        /// The low nibble of a type-length byte holds the length, and bits 4 to 6 hold the type.
        /// </summary>
        public const int ConstLengthMask = 0x0F;

        public bool IsOptional { get; set; }
        public bool IsAnyValueSet { get; protected set; }
        public bool IsChoice { get; protected set; }
        public string VarName { get; protected set; }
        public string SMLObjectName { get; protected set; }
        public string XMLElementName { get; protected set; }

        /// <summary>
        /// SMLObjectName and XMLElementName stay null until a SetMetaData or SetMeta call assigns
        /// them.
        /// </summary>
        public SMLObject()
        {
            IsOptional = false;
            IsAnyValueSet = false;
            VarName = ConstNoName;
        }
        /// <summary>
        /// Copies the XML name, variable name and optional flag, but not SMLObjectName or
        /// IsAnyValueSet, so the receiver keeps its own type name and value state.
        /// </summary>
        public void SetMetaDataFrom(SMLObject smlObject)
        {
            XMLElementName = smlObject.XMLElementName;
            VarName = smlObject.VarName;
            IsOptional = smlObject.IsOptional;
        }
        protected void SetMetaData(string smlObjectName, string xmlElementName, bool isOptional)
        {
            SMLObjectName = smlObjectName;
            XMLElementName = xmlElementName;
            IsOptional = isOptional;
        }
        protected void SetMetaData(string smlObjectName, string xmlElementName, string varName, bool isOptional)
        {
            SMLObjectName = smlObjectName;
            XMLElementName = xmlElementName;
            VarName = varName;
            IsOptional = isOptional;
        }
        public void SetMetaVarName(string varName)
        {
            VarName = varName;
        }
        public void SetMetaObjName(string objName)
        {
            SMLObjectName = objName;
        }
        public virtual void SetMetaXmlElementName(string xmlElementName)
        {
            XMLElementName = xmlElementName;
        }
        public void SetMetaData(string xmlElementName, string varName)
        {
            XMLElementName = xmlElementName;
            VarName = varName;
        }

        public virtual MemoryStream Encode()
        {
            throw new System.NotImplementedException("Base class method called");
        }

        public virtual void Decode(MemoryStream stream)
        {
            throw new System.NotImplementedException("Base class method called");
        }
    }
}
