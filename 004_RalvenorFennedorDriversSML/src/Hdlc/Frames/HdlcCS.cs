using Ralvenor.Fennedor.Drivers.SML.Msg;

namespace Ralvenor.Fennedor.Drivers.SML.Hdlc.Frames
{
    /// <summary>
    /// HDLC frame check sequence (HCS and FCS): CRC-16/X-25 as IEC 62056-46 uses it. The frames
    /// store the result low byte first.
    /// </summary>
    public static class HdlcCS
    {
        /// <summary>
        /// Runs the shared CRC-16 core over count bytes from offset, starting from init (0xFFFF for
        /// a frame), and applies the final complement. E.g. the header A0 09 FE 03 02 03 13 gives
        /// 0x2A84, sent as 84 2A.
        /// </summary>
        public static ushort Calculate(ushort init, byte[] data, int offset, int count)
        {
            return (ushort)~CRC16.Update(init, data, offset, count);
        }
    }
}
