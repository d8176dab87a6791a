/*
 * Encodes the two closing bytes of a frame: the checksum supplied by the caller, followed by the
 * 0x16 end symbol.
 */
using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Base;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data
{
    public class CommonCompletionFrame : DataProtBase
    {
        const byte CONST_END_SYMBOL = 0x16;

        private byte _checksum;

        public CommonCompletionFrame(ProtocolSettings settings, byte checksum)
            : base(settings)
        {
            _checksum = checksum;
        }

        protected override void EncodeDataImplementation(MemoryStream stream)
        {
            // The checksum is only copied here, so it must be computed over all preceding bytes
            // before this frame is encoded.
            stream.WriteByte(_checksum);
            stream.WriteByte(CONST_END_SYMBOL);
        }
    }
}
