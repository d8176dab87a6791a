/*
 * Explicit choice whose tag is held in an Unsigned16 object. A set choice encodes as 0x72, then
 * the encoded tag, then the encoded chosen object. An unset optional choice encodes as 0x01.
 * Decode checks the header, decodes the tag, and calls CreateChoiceObject with the tag value; the
 * override must create ChoiceObject so that it can decode the rest of the stream.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // SML_Choice, with 32 bit tag (Explicit FixedChoice see also SMLChoice)
    //
    public abstract class SMLChoiceTag32 : SMLChoice
    {
        public Unsigned16 Tag { get; protected set; }

        protected SMLChoiceTag32()
        {
            Tag = new Unsigned16(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned16, "Tag", false);
        }

        /// <summary>
        /// Overrides must assign ChoiceObject to a new object of the type the tag selects; this
        /// base version only throws.
        /// </summary>
        protected virtual void CreateChoiceObject(uint tagValue)
        {
            throw new System.NotImplementedException("Base class method called");
        }

        public override MemoryStream Encode()
        {
            MemoryStream ms = new MemoryStream();
            if (IsOptional && !IsAnyValueSet)
            {
                ms.WriteByte(ConstTLOptional);
            }
            else
            {
                // Only the tag is checked here, but ChoiceObject must also be assigned because it
                // is encoded right after the tag.
                if (!Tag.IsAnyValueSet) throw new SMLEncodeException(SMLObjectName + " - no choice tag given");
                ms.WriteByte(ConstTLField);
                Tag.Encode().WriteTo(ms);
                ChoiceObject.Encode().WriteTo(ms);
            }
            return ms;
        }

        public override void Decode(MemoryStream stream)
        {
            byte tlField;
            tlField = (byte)stream.ReadByte();
            if (IsOptional && (tlField == ConstTLOptional))
            {
                // An absent optional choice clears ChoiceObject and leaves IsAnyValueSet
                // unchanged.
                ChoiceObject = null;
                return;
            }
            IsAnyValueSet = true;
            if (tlField == ConstTLOptional) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
            if (tlField != ConstTLField) throw new SMLDecodeException(SMLObjectName + " invalid TLField");
            Tag.Decode(stream);
            // ChoiceObject must exist once this returns, because the next line decodes into it.
            CreateChoiceObject(Tag.Value);
            ChoiceObject.Decode(stream);
        }

        protected string formatString()
        {
            if (IsAnyValueSet)
            {
                return String.Format("{0}(Tag({1:X2})Choice({2}))", SMLObjectName, Tag, ChoiceObject.ToString());
            }
            else
            {
                // An unset choice prints as its name followed by "(null)".
                return String.Format("{0}(null)", SMLObjectName);
            }
        }
    }
}
