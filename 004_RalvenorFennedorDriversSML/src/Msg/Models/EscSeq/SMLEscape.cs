using System;
using System.IO;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models.EscSeq
{
    /// <summary>
    /// Shared storage and tag constants for the four-byte escape sequences that frame a
    /// transmission. Subclasses fill or check escSequence, which is always ConstESCLength (4) bytes
    /// long.
    /// </summary>
    public class SMLEscBase
    {
        public const byte ConstESC = 0x1B;
        public const byte ConstESCBeginMessageVersion1 = 0x01;
        public const byte ConstESCBeginBlockVersion2 = 0x02;
        public const byte ConstESCSetTimeoutVersion2 = 0x03;
        public const byte ConstESCSetBlockSizeVersion2 = 0x04;
        public const byte ConstESCEndMessage = 0x1A;
        public const Int32 ConstESCLength = 4;


        /// <summary>
        /// ESC sequence to detect
        /// </summary>
        protected byte[] escSequence;

        /// <summary>
        /// Get the esc sequence an SMLEscape should use
        /// </summary>
        public byte[] ESCSequence
        {
            get { return escSequence; }
        }

        /// <summary>
        /// Constructor
        /// Allocs the esc sequence array
        /// </summary>
        public SMLEscBase()
        {
            // Subclass constructors write into this array by index, so it must exist before they
            // run.
            escSequence = new byte[ConstESCLength]; // Prepare storage for esc sequence
        }

        /// <summary>
        /// Frame structure escape identifiers
        /// </summary>
        public enum ESCSequences
        {
            /// <summary>
            /// No ESC sequence found
            /// </summary>
            NoESCFound = 0,
            /// <summary>
            /// No ESC sequence found and end of stream reached
            /// </summary>
            NoESCFoundEndOfStream = 1,
            /// <summary>
            /// ESC "Begin Message Version 1" sequence found
            /// </summary>
            BeginMessageVersion1 = 2,
            /// <summary>
            /// ESC "Begin Block Version 2" sequence found
            /// </summary>
            BeginBlockVersion2 = 3,
            /// <summary>
            /// ESC "Set Timeout Version 2" sequence found
            /// </summary>
            SetTimeoutVersion2 = 4,
            /// <summary>
            /// ESC "Set Block Size Version 2" sequence found
            /// </summary>
            SetBlockSizeVersion2 = 5,
            /// <summary>
            /// ESC "End Message" sequence found
            /// </summary>
            EndMessage = 6
        };


        /// <summary>
        /// Encodes an esc sequence and the underlying stuff into a stream
        /// </summary>
        /// <returns>Memory stream object with encoded SML object</returns>
        public virtual MemoryStream Encode()
        {
            throw (new NotImplementedException("Base class method called"));
        }

        public virtual void Decode(MemoryStream stream)
        {
            throw (new NotImplementedException("Base class method called"));
        }

    }


    /// <summary>
    /// This class implements 'ESC' Escape sequence
    /// Used when a pure ESC byte needs to be transmitted
    /// Or a shifted ESC byte needs to be decoded
    /// </summary>
    public sealed class SMLEscESC : SMLEscBase
    {
        public SMLEscESC()
        {
            // Four 0x1B bytes mark a literal ESC run in the payload, not a control sequence.
            for (int i = 0; i < escSequence.Length; i++)
            {
                escSequence[i] = ConstESC;
            }
        }

        public SMLEscESC(MemoryStream stream)
        {
            Decode(stream);
        }

        public override void Decode(MemoryStream stream)
        {
            // The length is checked first so Read cannot return fewer than 4 bytes and leave stale
            // data in escSequence.
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEscESC - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Compare begin sequence
            if (escSequence[0] != ConstESC)
            {
                throw new SMLDecodeException("SMLEscESC - Wrong esc sequence identifier");
            }

            foreach (byte c in escSequence)
            {
                if (c != ConstESC)
                {
                    // The stream has already moved past the 4 bytes, so subtracting 4 reports
                    // where the sequence started.
                    throw new SMLDecodeException(String.Format("SMLEscESC - Invalid bytes in ESC-Sequence at stream pos '{0}'", stream.Position + (-1 * ConstESCLength)));
                }
            }
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(escSequence, 0, escSequence.Length);
            return (stream);
        }
    }

    /// <summary>
    /// This class implements 'Begin Message Version1'  escape sequence
    /// </summary>
    public sealed class SMLEscBeginMessageVersion1 : SMLEscBase
    {
        public SMLEscBeginMessageVersion1()
        {
            for (int i = 0; i < escSequence.Length; i++)
            {
                escSequence[i] = ConstESCBeginMessageVersion1;
            }
        }

        public SMLEscBeginMessageVersion1(MemoryStream stream)
        {
            Decode(stream);
        }

        public override void Decode(MemoryStream stream)
        {
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEscBeginMessageVersion1 - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Compare begin sequence
            if (escSequence[0] != ConstESCBeginMessageVersion1)
            {
                throw new SMLDecodeException("SMLEscBeginMessageVersion1 - Wrong esc sequence identifier");
            }

            foreach (byte c in escSequence)
            {
                if (c != ConstESCBeginMessageVersion1)
                {
                    throw new SMLDecodeException(String.Format("SMLEscBeginMessageVersion1 - Invalid bytes in ESC-Sequence at stream pos '{0}'", stream.Position + (-1 * ConstESCLength)));
                }
            }
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(escSequence, 0, escSequence.Length);
            return (stream);
        }
    }

    /// <summary>
    /// This class implements 'Begin Block Version2' escape sequence
    /// </summary>
    public sealed class SMLEscBeginBlockVersion2 : SMLEscBase
    {
        /// <summary>
        /// Layout: [0] tag 0x02, [1] flags and block number, [2] file sequence, [3] version, always
        /// 0x01.
        /// </summary>
        public SMLEscBeginBlockVersion2()
        {
            escSequence[0] = ConstESCBeginBlockVersion2;
            escSequence[3] = 0x01;
        }

        public SMLEscBeginBlockVersion2(byte tt, byte uu)
        {
            escSequence[0] = ConstESCBeginBlockVersion2;
            escSequence[1] = tt;
            escSequence[2] = uu;
            escSequence[3] = 0x01;
        }

        public SMLEscBeginBlockVersion2(MemoryStream stream)
        {
            Decode(stream);
        }

        /// <summary>
        /// Get Sequenceno of declared file
        /// </summary>
        public uint FileSequence
        {
            get { return escSequence[2]; }
        }

        /// <summary>
        /// Increment Sequenceno of declared file
        /// Returns new value
        /// </summary>
        public uint IncFileSequence()
        {
            // The byte wraps from 255 to 0.
            escSequence[2]++;   // Auto wrap
            return this.FileSequence;
        }

        /// <summary>
        /// Get or set the 'Block Direction' flag
        /// false = Block from request
        /// true  = Block from response or a ACK
        /// </summary>
        public Boolean IsTxBlock
        {
            get
            {
                // Bit 7 of byte 1 is the direction. IsTxBlock and IsRxAsACK read the same bit with
                // opposite meaning, so setting one changes the other.
                return ((escSequence[1] & 0x80) == 0x00);
            }
            set
            {
                if (value)
                {
                    escSequence[1] &= 0x7F;
                }
                else
                {
                    escSequence[1] |= 0x80;
                }
            }
        }

        /// <summary>
        /// Get or set the 'Block Direction' flag
        /// false = Block causes a response
        /// true  = Block causes no response, it is a ACK
        /// 
        /// </summary>
        public Boolean IsRxAsACK
        {
            get
            {
                return ((escSequence[1] & 0x80) == 0x80);
            }
            set
            {
                if (value)
                {
                    escSequence[1] |= 0x80;
                }
                else
                {
                    escSequence[1] &= 0x7F;
                }
            }
        }

        /// <summary>
        /// Get or set the 'Last Block' flag
        /// false = other blocks are comming
        /// true  = no more blocks are expected
        /// 
        /// </summary>
        public Boolean IsLastBlock
        {
            get
            {
                return ((escSequence[1] & 0x40) == 0x40);
            }
            set
            {
                if (value)
                {
                    escSequence[1] |= 0x40;
                }
                else
                {
                    escSequence[1] &= 0xBF;
                }
            }
        }

        /// <summary>
        /// Get the current block number
        /// </summary>
        public int BlockNumber
        {
            get
            {
                // The low 6 bits of byte 1 hold the block number (0..63). Bits 7 and 6 hold the
                // flags.
                return (escSequence[1] & 0x3F);
            }
        }

        /// <summary>
        /// Increment block number
        /// The block number wraps around 64. The are only 6 bit for the number
        /// </summary>
        public UInt32 IncBlockNumber()
        {
            // After 63 the number goes back to 1, not 0, and the top two flag bits are kept.
            // Example: byte 0x7F (last-block flag set, block 63) becomes 0x41.
            byte blockNumber = (byte)(escSequence[1] & 0x3F);
            blockNumber++;
            if (blockNumber > 63)
            {
                blockNumber = 1;
            }
            escSequence[1] = (byte)((escSequence[1] & 0xC0) | (uint)blockNumber);
            return blockNumber;
        }


        public UInt32 Reserved
        {
            get { return (escSequence[3]); }
        }

        public override void Decode(MemoryStream stream)
        {
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEscBeginBlockVersion2 - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Compare begin sequence
            if (escSequence[0] != ConstESCBeginBlockVersion2)
            {
                throw new SMLDecodeException("SMLEscBeginBlockVersion2 - wrong esc sequence identifier");
            }

            // Byte 3 is the version byte and must be 0x01. Bytes 1 and 2 are not checked.
            if (escSequence[3] != 0x01)
            {
                throw new SMLDecodeException(string.Format("Invalid 'VV' byte in ESC-Sequence 'Begin Block Version2'"));
            }
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(escSequence, 0, escSequence.Length);
            return (stream);
        }
    }

    /// <summary>
    /// This class implements 'Set Timeout Version2' escape sequence
    /// </summary>
    public sealed class SMLEscSetTimeoutVersion2 : SMLEscBase
    {

        public SMLEscSetTimeoutVersion2()
        {
            escSequence[0] = ConstESCSetTimeoutVersion2;

            // Default initialization
            this.Timeout = 5000;
        }

        /// <summary>
        /// Timeout in milliseconds
        /// Big Endian encoded in the esc sequence
        /// </summary>
        public uint Timeout
        {

            get
            {
                // The bytes are swapped before BitConverter so that big-endian wire bytes decode
                // correctly on a little-endian host. Only the low 16 bits are stored, so a value
                // above 0xFFFF is truncated.
                return BitConverter.ToUInt16(new byte[2] { escSequence[3], escSequence[2] }, 0);
            }

            set
            {
                byte[] values = BitConverter.GetBytes(value);
                escSequence[3] = values[0];
                escSequence[2] = values[1];
            }
        }

        public SMLEscSetTimeoutVersion2(MemoryStream stream)
        {
            Decode(stream);
        }

        public override void Decode(MemoryStream stream)
        {
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEscSetTimeoutVersion2 - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Compare begin sequence
            if (escSequence[0] != ConstESCSetTimeoutVersion2)
            {
                throw new SMLDecodeException("SMLEscSetTimeoutVersion2 - Wrong esc sequence identifier");
            }

            // Byte 1 must be zero. The timeout lives only in bytes 2 and 3.
            if (escSequence[1] != 0x00)
            {
                throw new SMLDecodeException(String.Format("SMLEscSetTimeoutVersion2 - Invalid bytes in ESC-Sequence at stream pos '{0}'", stream.Position + (-1 * ConstESCLength)));
            }
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(escSequence, 0, escSequence.Length);
            return (stream);
        }
    }


    /// <summary>
    /// This class implements 'Set Block Size Version2' escape sequence
    /// </summary>
    public sealed class SMLEscSetBlockSizeVersion2 : SMLEscBase
    {

        public SMLEscSetBlockSizeVersion2()
        {
            escSequence[0] = ConstESCSetBlockSizeVersion2;

            // Default initialization
            this.BlockSize = 32;
        }

        /// <summary>
        /// Get or set max block size. 8 Bit bound Big Endian encoded
        /// </summary>
        public uint BlockSize
        {
            get
            {
                // The same swapped big-endian layout as Timeout, limited to 16 bits.
                return BitConverter.ToUInt16(new byte[2] { escSequence[3], escSequence[2] }, 0);
            }
            set
            {
                byte[] values = BitConverter.GetBytes(value);
                escSequence[3] = values[0];
                escSequence[2] = values[1];
            }
        }

        public SMLEscSetBlockSizeVersion2(MemoryStream stream)
        {
            Decode(stream);
        }

        public override void Decode(MemoryStream stream)
        {
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEscSetBlockSizeVersion2 - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Compare begin sequence
            if (escSequence[0] != ConstESCSetBlockSizeVersion2)
            {
                throw new SMLDecodeException("SMLEscSetBlockSizeVersion2 - Wrong esc sequence identifier");
            }

            // Byte 1 must be zero. The block size lives only in bytes 2 and 3.
            if (escSequence[1] != 0x00)
            {
                throw new SMLDecodeException(String.Format("SMLEscSetBlockSizeVersion2 - Invalid bytes in ESC-Sequence at stream pos '{0}'", stream.Position + (-1 * ConstESCLength)));
            }
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(escSequence, 0, escSequence.Length);
            return (stream);
        }
    }


    /// <summary>
    /// This class implements 'End Message' escape sequence
    /// </summary>
    public sealed class SMLEscEndMessage : SMLEscBase
    {

        public SMLEscEndMessage()
        {
            escSequence[0] = ConstESCEndMessage;
        }

        /// <summary>
        /// Get or set number of fill bytes.
        /// Must be from 0-3
        /// </summary>
        public int FillBytes
        {
            get { return escSequence[1]; }
            set
            {
                // The check is on the setter, but it still throws SMLDecodeException, even when
                // encoding.
                if (value < 0 || value > 3)
                {
                    throw new SMLDecodeException("SMLEscEndMessage - Number of fill bytes must be between 0..3");
                }
                escSequence[1] = (byte)value;
            }
        }

        /// <summary>
        /// Get or set CRC16, LITTLE ENDIAN
        /// </summary>
        public uint CRC16
        {
            get
            {
                // Reads byte 2 as the high byte and byte 3 as the low byte.
                return BitConverter.ToUInt16(new byte[2] { escSequence[3], escSequence[2] }, 0);
            }
            set
            {
                byte[] values = BitConverter.GetBytes(value);
                escSequence[3] = values[0];
                escSequence[2] = values[1];
            }
        }
        /// <summary>
        /// Get or set CRC16, BIG ENDIAN
        /// </summary>
        public UInt32 CRC16BigE
        {
            get
            {
                // Reads byte 2 as the low byte and byte 3 as the high byte on a little-endian
                // host. This is the reverse of CRC16.
                return BitConverter.ToUInt16(escSequence, 2);
            }
            set
            {
                byte[] values = BitConverter.GetBytes(value);
                escSequence[2] = values[0];
                escSequence[3] = values[1];
            }
        }

        public SMLEscEndMessage(MemoryStream stream)
        {
            Decode(stream);
        }

        public override void Decode(MemoryStream stream)
        {
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEscEndMessage - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Only the tag is checked. The fill count and the CRC bytes are taken as they are.
            if (escSequence[0] != ConstESCEndMessage)
            {
                throw new SMLDecodeException("SMLEscEndMessage - Wrong esc sequence identifier");
            }
        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(escSequence, 0, escSequence.Length);
            return (stream);
        }

    }


    /// <summary>
    /// A full escape: four 0x1B bytes followed by a four-byte attribute sequence held in Attribute.
    /// A bare ESC run (SMLEscESC) is only produced when decoding, never accepted by the
    /// constructor.
    /// </summary>
    public sealed class SMLEsc : SMLEscBase
    {
        public SMLEscBase Attribute
        {
            get;
            private set;
        }

        public SMLEsc()
        {
            for (int i = 0; i < escSequence.Length; i++)
            {
                escSequence[i] = ConstESC;
            }
        }

        public SMLEsc(SMLEscBase attribute)
        {
            for (int i = 0; i < escSequence.Length; i++)
            {
                escSequence[i] = ConstESC;
            }

            // The exact type is compared, so subclasses of the listed types would be rejected. The
            // listed types are sealed.
            if ((attribute.GetType() != typeof(SMLEscBeginMessageVersion1))
            && (attribute.GetType() != typeof(SMLEscBeginBlockVersion2))
            && (attribute.GetType() != typeof(SMLEscSetTimeoutVersion2))
            && (attribute.GetType() != typeof(SMLEscSetBlockSizeVersion2))
            && (attribute.GetType() != typeof(SMLEscEndMessage)))
            {
                throw new SMLEncodeException("SMLEsc - Unexpected attribute");
            }

            Attribute = attribute;
        }

        public SMLEsc(MemoryStream stream)
        {
            Decode(stream);
        }

        public override void Decode(MemoryStream stream)
        {
            if (stream.Length - stream.Position < ConstESCLength)
            {
                throw new SMLDecodeException("SMLEsc - Unexpected end of stream");
            }

            stream.Read(escSequence, 0, ConstESCLength);
            // Compare begin sequence
            if (escSequence[0] != ConstESC)
            {
                throw new SMLDecodeException("SMLEsc - Wrong esc sequence identifier");
            }

            foreach (byte c in escSequence)
            {
                if (c != ConstESC)
                {
                    throw new SMLDecodeException(String.Format("SMLEsc - Invalid bytes in ESC-Sequence at stream pos '{0}'", stream.Position + (-1 * ConstESCLength)));
                }
            }

            // The attribute tag is only peeked and then the position is rewound, because each
            // attribute decoder reads and checks all 4 bytes itself, tag included.
            long pos = stream.Position;
            // If the stream ends here, ReadByte returns -1, which becomes 0xFF and falls to the
            // unknown-sequence error.
            byte attributeTag = (byte)stream.ReadByte();
            stream.Seek(pos, SeekOrigin.Begin);

            switch (attributeTag)
            {
                case ConstESCBeginMessageVersion1:
                    Attribute = new SMLEscBeginMessageVersion1(stream);
                    break;

                case ConstESCBeginBlockVersion2:
                    Attribute = new SMLEscBeginBlockVersion2(stream);
                    break;

                case ConstESCSetTimeoutVersion2:
                    Attribute = new SMLEscSetTimeoutVersion2(stream);
                    break;

                case ConstESCSetBlockSizeVersion2:
                    Attribute = new SMLEscSetBlockSizeVersion2(stream);
                    break;

                case ConstESCEndMessage:
                    Attribute = new SMLEscEndMessage(stream);
                    break;

                case ConstESC:
                    Attribute = new SMLEscESC(stream);
                    break;

                default:
                    throw new SMLDecodeException(String.Format("Unknown ESC-Sequence at stream pos '{0}'", stream.Position + (-1 * ConstESCLength)));
            }

        }

        public override MemoryStream Encode()
        {
            MemoryStream stream = new MemoryStream();

            stream.Write(escSequence, 0, escSequence.Length);

            // Attribute is null after the parameterless constructor, so only the four ESC bytes
            // are written.
            if (Attribute != null)
            {
                // Encode sub structures
                Attribute.Encode().WriteTo(stream);
            }

            return (stream);
        }

        /// <summary>
        /// Searches the next Esc sequence
        /// First byte must match and at least 8 bytes must follow
        /// </summary>
        /// <param name="stream">stream to search</param>
        /// <returns>true if valid esc sequence found, false otherwise</returns>
        public static Boolean GetNextESCSequence(MemoryStream stream)
        {
            // At least 8 bytes are required, enough for the ESC run plus its attribute. Fewer
            // remaining bytes stop the search even if an ESC run is present.
            while ((stream.Length - stream.Position) >= sizeof(UInt64))
            {
                if (PreCheckForEscape(stream))
                {
                    return (true);
                }
                // The search advances one byte at a time. On success the stream is left at the
                // start of the ESC run.
                stream.ReadByte();
            }

            return (false);
        }

        /// <summary>
        /// Checks if 4 bytes can be read and it an escape sequence
        /// </summary>
        /// <param name="stream">stream to precheck</param>
        /// <returns>true if ESC sequence found, false otherwise</returns>
        public static Boolean PreCheckForEscape(MemoryStream stream)
        {

            if (stream.Length - stream.Position < ConstESCLength)
            {
                return false;
            }

            byte[] bytesESC = new byte[ConstESCLength];
            long pos = stream.Position;
            stream.Read(bytesESC, 0, ConstESCLength);
            // The position is restored so callers can decode the sequence from its first byte.
            stream.Seek(pos, SeekOrigin.Begin);

            return (IsEscape(bytesESC));
        }

        public static bool IsEscape(byte[] bytesESC)
        {
            if (bytesESC.Length != ConstESCLength)
            {
                return false;
            }

            foreach (byte b in bytesESC)
            {
                if (b != ConstESC)
                {
                    return false;
                }
            }

            return true;
        }
    }

}
