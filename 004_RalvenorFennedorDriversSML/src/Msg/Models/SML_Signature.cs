namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_Signature Objects.
    /// </summary>
    public sealed class SML_Signature : SMLByteArrayBase
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_Signature";

        /// <summary>
        ///     Meta Object Name of SML_Signature
        /// </summary>
        public SML_Signature() : base()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        internal SML_Signature(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal SML_Signature(string octetString, string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            // The string is passed to SetValue instead of being assigned as bytes; its conversion
            // to bytes is defined in SMLByteArrayBase.
            SetValue(octetString);
        }

        /// <summary>
        ///     Minimal constructor
        /// </summary>
        /// <param name="octetStringBytes">Given octect stream</param>
        /// <param name="xmlElemName">Set new xmlElement name</param>
        /// <param name="varName">Set new variable name</param>
        /// <param name="isOptional">
        ///     true = present
        ///     false = no present
        /// </param>
        public SML_Signature(byte[] octetStringBytes, string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            // The byte array is assigned through the Value property as it is given.
            Value = octetStringBytes;
        }

        /// <summary>
        ///     Minimal constructor
        /// </summary>
        /// <param name="octetString">Given octect string</param>
        public SML_Signature(string octetString) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            // This constructor sets only the object name and no XML element or variable name.
            SetValue(octetString);
        }

        /// <summary>
        ///     Minimal constructor
        /// </summary>
        /// <param name="octetStringBytes">Given octect stream</param>
        public SML_Signature(byte[] octetStringBytes) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            Value = octetStringBytes;
        }
    }
}
