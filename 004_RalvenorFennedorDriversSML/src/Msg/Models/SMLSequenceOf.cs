/*
 * Base for lists whose length is known only at decode time. Decode reads the list header, asks
 * createElements to build _SeqArray for that count, checks that the count matches, then decodes
 * each element in order. Encoding comes from SMLSequenceBase, and BuildVarName produces indexed
 * names such as "name[2]".
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public abstract class SMLSequenceOf : SMLSequenceBase
    {
        public SMLSequenceOf() : base() { }

        /// <summary>
        /// Must leave _SeqArray holding exactly length elements, each ready to decode itself.
        /// </summary>
        protected abstract void createElements(int length);
        protected abstract SMLObject CreateElement(int n);
        protected abstract void CreateList();

        public override void Decode(MemoryStream stream)
        {
            int length = 1;
            int i;
            byte tlField;
            tlField = (byte)stream.ReadByte();
            if (IsOptional && (tlField == ConstTLOptional)) return;
            IsAnyValueSet = true;
            if ((tlField & 0x70) >> 4 != 0x07) throw new SMLDecodeException(String.Format(Properties.Resources.SMLDecodeException_UnExpectedDataType, new object[] { tlField.ToString("X2"), stream.Position, SMLObjectName, "List Of" }));
            i = (int)tlField & ConstLengthMask;
            // Continuation bytes append nibbles, so 0xF1 0x02 means 18 elements.
            while ((tlField & 0x80) == 0x80)
            {
                length++;
                tlField = (byte)stream.ReadByte();
                if ((tlField & 0x70) >> 4 != 0) throw new SMLDecodeException(String.Format(Properties.Resources.SMLDecodeException_UnExpectedDataType, new object[] { tlField.ToString("X2"), stream.Position, SMLObjectName, "List Of" }));
                i = (i << 4) | (int)(tlField & ConstLengthMask);
            }

            // Every element takes at least one byte, so a count larger than the bytes left, or one
            // that has overflowed to a negative number, is rejected before any elements are
            // created.
            if ((i < 0) || (i > stream.Length - stream.Position)) throw new SMLDecodeException("List Of length out of range");

            createElements(i);

            if (i != _SeqArray.Length) throw new SMLDecodeException("Sequence length <> TLField length");
            for (int j = 0; j < i; j++)
            {
                _SeqArray[j].Decode(stream);
            }
        }


        protected string formatString()
        {
            if ((_SeqArray != null) && (_SeqArray.Length > 0))
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                s.AppendFormat("{0}(", SMLObjectName);
                for (int i = 0; i < _SeqArray.Length; i++)
                {
                    if (_SeqArray[i].IsAnyValueSet)
                        s.AppendFormat("{0}", _SeqArray[i].ToString());
                    else
                        s.AppendFormat("(null)");
                }
                s.Append(")");
                return s.ToString();
            }
            return SMLObjectName + "(null)";
        }

        public override string ToString()
        {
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

        protected string BuildVarName(string name, int n)
        {
            // For example, "Entry" and 2 give "Entry[2]".
            return name + "[" + n.ToString() + "]";
        }
    }
}
