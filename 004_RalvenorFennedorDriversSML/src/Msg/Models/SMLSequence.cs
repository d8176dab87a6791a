/*
 * Base for sequences with a fixed list of members that a derived class places in _SeqArray.
 * Encoding comes from SMLSequenceBase. Decode reads a list header, requires the element count to
 * equal the number of members, and has each member decode itself in order. SetMember swaps in a
 * new member object that takes over the old one's metadata.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SMLSequence : SMLSequenceBase
    {
        public const string VarXmlExcludeCRC16 = "crc16";
        public const string VarXmlExcludeENDofMSG = "endOfSmlMsg";

        public SMLSequence() : base() { }
        //
        // Sequences can have different members, declared as null if they must not be encoded
        //
        protected T SetMember<T>(T member, T value) where T : SMLObject
        {
            if (value != null)
            {
                // The caller must store the returned object wherever the member is kept; this
                // method does not change _SeqArray.
                value.SetMetaDataFrom(member);
                member = value;
                IsAnyValueSet = true;
            }
            return member;
        }

        public override void Decode(MemoryStream stream)
        {
            int length = 1;
            int i;
            byte tlField;
            tlField = (byte)stream.ReadByte();
            // An absent optional sequence returns with IsAnyValueSet still false.
            if (IsOptional && (tlField == ConstTLOptional)) return;
            IsAnyValueSet = true;
            // Type nibble 7 marks a list; anything else is reported with the byte and stream
            // position.
            if ((tlField & 0x70) >> 4 != 0x07) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_UnExpectedDataType, tlField.ToString("X2"), stream.Position, SMLObjectName));
            i = (int)tlField & ConstLengthMask;
            // For lists the length is an element count and does not include header bytes. For
            // example, 0xF1 0x02 gives 0x12, which is 18 members.
            while ((tlField & 0x80) == 0x80)
            {
                length++;
                tlField = (byte)stream.ReadByte();
                if ((tlField & 0x70) >> 4 != 0) throw new SMLDecodeException(String.Format(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.SMLDecodeException_UnExpectedDataType, tlField.ToString("X2"), stream.Position, SMLObjectName));
                i = (i << 4) | (int)(tlField & ConstLengthMask);
            }
            // The count must match exactly, so sequences cannot grow or shrink while decoding.
            if (i != _SeqArray.Length) throw new SMLDecodeException("Sequence length <> TLField length");
            for (int j = 0; j < i; j++)
            {
                // Each member reads its own type-length byte, including the 0x01 marker for absent
                // optional members.
                _SeqArray[j].Decode(stream);
            }
        }

        public string FormattedString()
        {
            if ((_SeqArray != null) && (_SeqArray.Length > 0))
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                s.AppendFormat("{0}(", SMLObjectName);
                for (int i = 0; i < _SeqArray.Length; i++)
                {
                    // Each member is wrapped in its own name, so members whose ToString also
                    // prints their name show it twice.
                    if (_SeqArray[i].IsAnyValueSet)
                        s.AppendFormat("{0}({1})", _SeqArray[i].SMLObjectName, _SeqArray[i].ToString());
                    else
                        s.AppendFormat("{0}(null)", _SeqArray[i].SMLObjectName);
                }
                s.Append(")");
                return s.ToString();
            }
            return SMLObjectName + "(null)";
        }

        public override string ToString()
        {
            // ToString just joins the members' own strings inside the sequence name.
            if (_SeqArray == null) return SMLObjectName + "(null)";
            else
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                s.Append(SMLObjectName + "(");
                foreach (SMLObject o in _SeqArray) s.Append(o.ToString());
                s.Append(")");
                return s.ToString();
            }
        }
    }
}
