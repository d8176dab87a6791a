using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = Integer8;
    ///   SML_typeID = 0052;
    ///   SML_typeTL = 0052;
    /// </summary>
   public class Integer8 : SMLIntegerBase
    {
        #region Constants
       public const string ConstSMLObjName = "Integer8";
       public const byte ConstTLField = 0x52;
        #endregion

        #region Properties
        /// <summary>
        /// The cast back to sbyte is lossless because only sbyte values reach _IntValue through
        /// SetValue or Decode.
        /// </summary>
        public sbyte Value
        {
            get { return (sbyte)_IntValue; }
            set { SetValue(value); }
        }

        #endregion

        #region Constructors

        public Integer8()
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valInteger8, false);
        }

        internal Integer8(string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
        }

        internal Integer8(sbyte value, string xmlElemName, string varName, bool isOptional)
        {
            this.SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            SetValue(value);
        }

        public Integer8(sbyte value)
        {
            this.SetMetaData(ConstSMLObjName, Properties.Resources.XML_EN_valInteger8, false);
            SetValue(value);
        }

        #endregion

        #region private Methods
        private void SetValue(sbyte value)
        {
            // Sign-extends, so -1 becomes all ones in _IntValue; the mask in Encode keeps only the
            // low byte.
            _IntValue = (long)value;
            IsAnyValueSet = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Encode contents of object to a SML Stream
        /// </summary>
        /// <returns>the SML Encoded stream</returns>
        public override MemoryStream Encode()
        {
            MemoryStream buffer = new MemoryStream();

            // is an Optional element and value is not set -> return stream with Optional marker
            if (IsOptional && !IsAnyValueSet)
            {
                buffer.WriteByte(SMLObject.ConstOptionalMarker);
                return buffer;
            }

            // Not an Optional element, any value not sey -> Error
            if (!IsAnyValueSet)
            {
                throw new SMLEncodeException(
                    string.Format(Properties.Resources.SMLEncodeException_NoValueSet,VarName, SMLObjectName));
            }

            // Exactly two bytes are written: type-length 0x52 and the value, so -2 gives 52 FE.
            buffer.WriteByte(ConstTLField);
            buffer.WriteByte(((byte)(_IntValue & 0xff)));

            return buffer;
        }
        /// <summary>
        /// Reads SML encoded binary stream and decodes it into byte 
        /// </summary>
        /// <param name="stream">to contain SML Integer8</param>
        /// <exception cref="SMLDecodeException">when stream not correct</exception>
        public override void Decode(MemoryStream stream)
        {
            uint tl = (uint)stream.ReadByte();

            // Not an optional element, but supplied value is
            if (!IsOptional && tl == ConstOptionalMarker)
            {
                throw new SMLDecodeException(
                    string.Format(Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            }

            // Optional element supplied (really not present)
            if (tl == ConstOptionalMarker)
            {
                return;
            }

            IsAnyValueSet = true;

            // Unlike the wider types, only the exact type-length byte is accepted here, so a wider
            // integer is rejected.
            if (tl != ConstTLField)
            {
                throw new SMLDecodeException("Not a Integer value");
            }

            // Casting to sbyte before storing makes a byte of 0xFF decode as -1 rather than 255.
            _IntValue = (sbyte)stream.ReadByte();
        }
        #endregion
        /// <summary>
        /// Two hex digits matches the single payload byte.
        /// </summary>
        protected override string ValueHex(long value)
        {
            return ((sbyte)value).ToString("X2");
        }
    }
}
