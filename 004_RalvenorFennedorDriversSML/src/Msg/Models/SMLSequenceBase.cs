/*
 * Holds the member array shared by sequences and lists, and encodes it as a list header followed
 * by each member's encoding in order. The header gives the element count one nibble per byte. The
 * first byte carries the list type, and every byte except the last carries the continuation bit.
 */
using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    //
    // Base class for parent and child sequences
    //
    public abstract class SMLSequenceBase : SMLObject
    {
        protected SMLObject[] _SeqArray { get; set; }


        public SMLSequenceBase() : base() { _SeqArray = null; }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            int i, j;
            if (IsOptional && (!IsAnyValueSet))
            {
                stream.WriteByte(ConstTLOptional);
                return stream;
            }
            else
            {
                // A set value is required here, and each member still has to encode on its own.
                if (!IsAnyValueSet) throw new SMLEncodeException(SMLObjectName + " - not a member has a value!");
                // Finds the header size i: the count must fit in 4*i bits, so up to 15 elements
                // need one byte and 18 need two.
                for (i = 1; ((Math.Pow(2, 4 * i)) - 1) < _SeqArray.Length; i++) ;
                for (j = i; j > 0; j--)
                {
                    int PartDataField;
                    if (j < i)
                    {
                        if (j > 1) PartDataField = 0x80;
                        else PartDataField = 0x00;
                    }
                    else
                    {
                        // The first byte is 0x70 with the count when one byte is enough, or 0xF0
                        // (continuation plus list type) when more follow. For example, 3 elements
                        // give 0x73, and 18 give 0xF1 then 0x02.
                        if (i > 1) PartDataField = 0xf0;
                        else PartDataField = ConstTLListOf;
                    }
                    stream.WriteByte((byte)((PartDataField & 0xff) | ((_SeqArray.Length >> ((j - 1) * 4)) & 0x0f)));
                }
                // Each member writes itself, including the 0x01 marker for absent optional
                // members.
                for (int ii = 0; ii < _SeqArray.Length; ii++) _SeqArray[ii].Encode().WriteTo(stream);
                return stream;
            }
        }
    }
}
