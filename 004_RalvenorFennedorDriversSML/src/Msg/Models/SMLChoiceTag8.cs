/*
 * Choice with an 8-bit tag that works in one of two modes. In explicit mode it encodes as 0x72,
 * the Unsigned8 tag and the chosen object. In implicit mode only the chosen object is written, and
 * its own first byte identifies the type. In implicit mode Decode passes the raw first byte to
 * CreateChoiceObject, then rewinds so the new object reads that byte again as its own header.
 * Decode errors raised by CreateChoiceObject are thrown again with the stream position added.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // FixedChoice, with 8 bit TAG (Explicit or Implicit FixedChoice see also SMLChoice)
    //
    public abstract class SMLChoiceTag8 : SMLChoice
    {
        public Unsigned8 Tag { get; protected set; }

        protected SMLChoiceTag8()
        {
            Tag = new Unsigned8(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        /// Overrides must assign ChoiceObject from the tag or, in implicit mode, from the first
        /// encoded byte; this base version only throws.
        /// </summary>
        protected virtual void CreateChoiceObject(byte tagValue)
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
                if (!IsImplicit)
                {
                    if (!Tag.IsAnyValueSet) throw new SMLEncodeException(SMLObjectName + " - no choice tag given");
                    ms.WriteByte(ConstTLField); /* Explizit */
                    Tag.Encode().WriteTo(ms);
                    ChoiceObject.Encode().WriteTo(ms);
                }
                else
                {
                    // No tag is written here, so the chosen object's first byte must be enough to
                    // tell the alternatives apart.
                    ChoiceObject.Encode().WriteTo(ms); /* Implizit */
                }
            }
            return ms;
        }

        public override void Decode(MemoryStream stream)
        {
            // Saved so that implicit decoding can rewind to the start of the value.
            long currentPosition = stream.Position;
            byte tlField;
            tlField = (byte)stream.ReadByte();
            // In implicit mode a 0x01 byte means absent only when the choice is optional;
            // otherwise it goes to CreateChoiceObject like any other first byte.
            if (IsOptional && (tlField == ConstTLOptional))
            {
                ChoiceObject = null;
                return;
            }
            IsAnyValueSet = true;
            if (!IsImplicit)
            {
                if (tlField == ConstTLOptional) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_MemberNotOptional, VarName, SMLObjectName));
                if (tlField != ConstTLField) throw new SMLDecodeException(SMLObjectName + " invalid TLField");
                Tag.Decode(stream);
                try
                {
                    CreateChoiceObject(Tag.Value);
                }
                catch (SMLDecodeException e)
                {
                    // The position reported is the one after the tag was read.
                    throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_AtStreamPosition, stream.Position, e.Message));
                }
                ChoiceObject.Decode(stream);
            }
            else
            {
                try
                {
                    // The raw first byte selects the type, for example 0x42 for a boolean or 0x53
                    // for Integer16.
                    CreateChoiceObject(tlField);
                }
                catch (SMLDecodeException e)
                {
                    throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_AtStreamPosition, stream.Position, e.Message));
                }
                // Rewinding lets the chosen object read its own type-length byte; without it the
                // object would start reading at its second byte.
                stream.Seek(currentPosition, SeekOrigin.Begin);
                ChoiceObject.Decode(stream);
            }
        }

        protected string formatString()
        {
            if (IsAnyValueSet)
            {
                return String.Format("{0}(Tag({1:X2})Choice({2}))", SMLObjectName, Tag, ChoiceObject.ToString());
            }
            else
            {
                return String.Format("{0}(null)", SMLObjectName);
            }
        }
    }
}
