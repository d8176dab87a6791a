/*
 * Defines the octet string element, a thin type over SMLByteArrayBase that fixes only its name,
 * type-length byte and default XML element name, leaving value handling to the base.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = OctetString;
    ///   SML_typeID = 0000;
    ///   SML_typeTL = 00;
    /// </summary>
    public sealed class OctetString : SMLByteArrayBase
    {
        #region Constants
        public const byte ConstTLField = 0x00;
        public const string ConstSMLObjName = "OctetString";
        #endregion

        #region Constructor

        public OctetString()
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valByteList, false);
        }

        public OctetString(bool canBeLengthZero)
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valByteList, false); 
            // Same as the default constructor, but it also passes canBeLengthZero to the base flag
            // _CanBeLengthZero.
            this._CanBeLengthZero = canBeLengthZero;
        }

        internal OctetString(string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        public OctetString(byte[] octetStringBytes)
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valByteList, false); 
            // The bytes are stored through the base Value setter rather than a field.
            this.Value = octetStringBytes;
        }
        #endregion
    }
}
