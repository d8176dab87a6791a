/*
 * Wraps one object-request entry as a byte-array value marked with the SML object name; all
 * constructors fill the same value and differ only in naming and input form.
 */
using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_ObjReqEntry : SMLByteArrayBase
    {

        public const string ConstSMLObjName = "SML_ObjReqEntry";

        public SML_ObjReqEntry()
            : base()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        /// <summary>
        /// Overloads that take names set the full metadata; those without names set only the object
        /// name.
        /// </summary>
        internal SML_ObjReqEntry(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }
        /// <summary>
        /// String input goes through the base SetValue for conversion, while byte arrays are
        /// assigned to Value directly.
        /// </summary>
        internal SML_ObjReqEntry(string octetString, string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(octetString);
        }
        public SML_ObjReqEntry(byte[] octetStringBytes, string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            Value = octetStringBytes;
        }

        public SML_ObjReqEntry(string octetString)
            : base()
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(octetString);
        }

        public SML_ObjReqEntry(byte[] octetStringBytes)
            : base()
        {
            SetMetaObjName(ConstSMLObjName);
            Value = octetStringBytes;
        }

    }
}
