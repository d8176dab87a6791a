/*
 * Builds and parses HDLC frames as byte lists. Each frame starts and ends with the 0x7E flag.
 * Between the flags come a two-byte format field, with 0xA in the top nibble and the length in the
 * low 11 bits, then destination and source addresses, a control byte and a header checksum;
 * I-frames add info and a second checksum. HdlcFrmBase.Create checks the outer shape of a received
 * buffer and picks a class from the control byte, whose parsing constructor reads the header
 * through SetupHeader and verifies checksums. Building constructors finish CTRL before
 * AppendHeader, since the header checksum includes it, and then append info, checksum and closing
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvenor.Fennedor.Drivers.SML.Utilities;

namespace Ralvenor.Fennedor.Drivers.SML.Hdlc.Frames
{
    public static class ArrayExt
    {
        /// <summary>
        /// Array.Copy throws when startIndex plus length runs past the end of data, so callers must
        /// check the buffer length first.
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int startIndex, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, startIndex, result, 0, length);
            return result;
        }
    }

    public class HdlcCtrl
    {
        public enum Types
        {
            UNDEF = 0xFF,
            I = 0x00,
            RR = 0x01,
            RNR = 0x05,
            SNRM = 0x83,
            DISC = 0x43,
            UA = 0x63,
            DM = 0x0F,
            FRMR = 0x87,
            UI = 0x03,
        }

        public HdlcCtrl.Types CMD { get; private set; }
        public bool HasPayload { get; set; }
        public bool PF { get; set; }
        public byte SSS { get; set; }
        public byte RRR { get; set; }
        public byte Value { get; set; }

        public HdlcCtrl(Types cmd)
        {
            CMD = cmd;
        }

        public HdlcCtrl(Types cmd, int rrr, bool pf, int sss)
        {
            CMD = cmd;
            RRR = (byte)rrr;
            PF = pf;
            SSS = (byte)sss;
        }   
    }

    /// <summary>
    /// Two-byte address field: the first byte holds Address shifted left one with bit 0 clear, the
    /// second holds ProtocolOrPort shifted left one with bit 0 set to end the field. For example,
    /// address 0x10 with port 0x03 gives bytes 0x20, 0x07.
    /// </summary>
    public class HdlcFrmAdr
    {
        public const int ConstUnicastSML_COSEM = 0x03;
        public const int ConstBroadcastAddrAssign = 0x01;
        public const int ConstBroadcastAddrCheck = 0x02;
        /// <summary>
        /// 0x7F is the largest value that still fits a byte after the one-bit shift (0xFE).
        /// </summary>
        public const byte ConstBroadcastAddr = 0x7F;

        public byte[] Bytes { get; protected set; }  // Address bytes
        public int Address { get; protected set; }  // Address 
        public int ProtocolOrPort { get; protected set; }  // Port or Protocol

        public HdlcFrmAdr()
        {
            Bytes = new byte[0x02];
        }

        public HdlcFrmAdr(int address, int protcolOrPort)
        {
            Bytes = new byte[0x02];
            BuildAddress(address, protcolOrPort);
        }

        /// <summary>
        /// Keeps a reference to the given array rather than a copy and drops bit 0 of each byte, so
        /// bytes needs at least two elements.
        /// </summary>
        public HdlcFrmAdr(byte[] bytes) 
        {
            Bytes = bytes;
            Address = Bytes[0] >> 1;
            ProtocolOrPort = Bytes[1] >> 1;
        }

        public void SetupAddress(byte[] bytes)
        {
            Bytes = bytes;
            Address = Bytes[0] >> 1;
            ProtocolOrPort = Bytes[1] >> 1;          
        }

        public byte[] BuildAddress(int address, int protcolOrPort)
        {
            Address = address;
            ProtocolOrPort = protcolOrPort;

            // Values above 0x7F lose their top bit in the byte cast, so 0x80 becomes 0x00.
            Bytes[0] = (byte)((address << 1) | 0);  // Address
            Bytes[1] = (byte)((protcolOrPort << 1) | 0x01); // Address field terminator LSB = 1

            return Bytes;
        }

        public override string ToString()
        {
            return string.Format("A{0}/P{1}",Address.ToString("X2"), ProtocolOrPort.ToString("X2"));
        }
    }

    /// <summary>
    /// Three-bit sequence number, kept modulo 8, that goes into control-byte bits 5-7 for RRR or
    /// bits 1-3 for SSS.
    /// </summary>
    public class HdlcFrmSeq
    {
        public const int SeqModulo = 8;

        public enum Kinds { RRR=0, SSS=1 };

        private int _SeqNo = 0;

        protected Kinds _Kind;

        public int SeqNo 
        {
            get
            { return _SeqNo; }
            set
            {
                _SeqNo = value % SeqModulo;
            }
        }

        public HdlcFrmSeq(Kinds kind)
        {
            _Kind = kind;
            SeqNo = 0;
        }
        public HdlcFrmSeq(Kinds kind, int seqNo)
        {
            _Kind = kind;
            SeqNo = (seqNo % SeqModulo); 
        }

        public HdlcFrmSeq Inc()
        {
            SeqNo = SeqNo + 1;
            return this;
        }

        public void Reset()
        {
            SeqNo = 0;
        }

        /// <summary>
        /// Reads the number back from a received control byte. It writes the field directly, with
        /// no wrap needed, since both extractions give 0 to 7. Control byte 0x34 gives RRR 1 and
        /// SSS 2.
        /// </summary>
        public int SetupSeq(byte ctrl)
        {
            if(_Kind == Kinds.RRR)
                _SeqNo = (ctrl >> 5); // rrr 0
            else if (_Kind == Kinds.SSS)
                _SeqNo = (ctrl >> 1) & 0x07; // sss 1
            return _SeqNo;
        }

        /// <summary>
        /// Only the sequence bits, all other bits zero, ready to OR in: SSS 2 gives 0x04 and RRR 1
        /// gives 0x20.
        /// </summary>
        public byte CtrlByte
        {
            get
            {
                if (_Kind == Kinds.RRR) 
                    return (byte)(SeqNo << 5); // rrr 0
                if (_Kind == Kinds.SSS)
                    return (byte)(SeqNo << 1); // sss 1
                return 0;
            }
        }

        /// <summary>
        /// ORs without clearing the field first, so it only gives the right value while the target
        /// bits are still zero, as on a freshly built CTRL.
        /// </summary>
        public byte BuildCtrlByte(byte ctrl) 
        {
            return (byte)(ctrl | CtrlByte);
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", _Kind.ToString(), SeqNo);
        }
    }

    public class HdlcFrmFRMR : HdlcFrmUnb
    {
        public HdlcFrmFRMR(int dstAddress, int protocol, byte[] info)
            : base(Commands.FRMR, dstAddress, protocol, info)
        {
            base.Bytes.Add(ConstFrameFlag);
        }
        public HdlcFrmFRMR(byte[] bytes)
            : base(Commands.FRMR, bytes)
        {
        }
    }

    public class HdlcFrmDISC : HdlcFrmBase
    {
        public HdlcFrmDISC(int dstAddress, int protocolOrPort)
            : base(Commands.DISC)
        {
            // Length 9 covers format, both addresses, control and HCS with no info.
            // HdlcFrmBase.AppendHeader adds no closing flag, so it is appended here.
            AppendHeader(dstAddress, protocolOrPort, 0x09);
            Bytes.Add(ConstFrameFlag);
        }
    }

    public class HdlcFrmSNRM : HdlcFrmBase
    {
        public HdlcFrmSNRM(int dstAddress, int protocolOrPort)
            : base(Commands.SNRM)
        {
            AppendHeader(dstAddress, protocolOrPort, 0x09);
            base.Bytes.Add(ConstFrameFlag);
        }
    }

    public class HdlcFrmUA : HdlcFrmUnb
    {
        public HdlcFrmUA(byte dstAddress, byte protocol, byte[] info)
            : base(Commands.UA, dstAddress, protocol, info)
        {
            base.Bytes.Add(ConstFrameFlag);
        }
        public HdlcFrmUA(byte[] bytes)
            : base(Commands.UA, bytes)
        {
        }
    }

    public class HdlcFrmUI : HdlcFrmUnb
    {
        public HdlcFrmUI(byte dstAddress, byte protocol, byte[] info)
            : base(Commands.UI, dstAddress, protocol, info)
        {
            base.Bytes.Add(ConstFrameFlag);
        }

        public HdlcFrmUI(byte[] bytes)
            : base(Commands.UI, bytes)
        {
        }
    }

    public class HdlcFrmBase
    {
        public enum Commands
        {
            UNDEF = 0xFF,
            I = 0x00,
            RR = 0x01,
            RNR = 0x05,
            SNRM = 0x83,
            DISC = 0x43,
            UA = 0x63,
            DM = 0x0F,
            FRMR = 0x87,
            UI = 0x03,
        }

        public enum Types { Type3 = 0xA000 }  // Type3 format
        public const int ConstType3 = 0xA000;
        /// <summary>
        /// The low 11 bits of the format field hold the frame length, so at most 2047.
        /// </summary>
        public const int ConstLengthMask = 0x07FF;
        public const int ConstTypeMask   = 0xF000;
        public const byte ConstFrameFlag = 0x7E;  // '~'
        /// <summary>
        /// Poll/final bit (0x10). The command constructor sets it, and Create masks it off before
        /// decoding the frame type.
        /// </summary>
        public const byte ConstPFbit = (byte)(1 << 4);

        public Commands Command { get; protected set; }  // Command 
        public List<byte> Bytes { get; protected set; }  // Frame storage

        public ushort FMT { get; protected set; }  // Framing format
        public int LEN { get; protected set; }  // Length
        public HdlcFrmAdr SRC { get; protected set; } // Source 
        public HdlcFrmAdr DST { get; protected set; }  // Destination 
        public byte CTRL { get; protected set; }  // Control 
        public ushort HCS { get; protected set; }  // Header checksum

        public HdlcFrmBase()
        {
            Bytes = new List<byte>();
            FMT = ConstType3;
            SRC = new HdlcFrmAdr();
            DST = new HdlcFrmAdr();
        }

        public HdlcFrmBase(Commands command)
        {
            Bytes = new List<byte>();
            Command = command;
            FMT = ConstType3;
            SRC = new HdlcFrmAdr();
            DST = new HdlcFrmAdr();
            // Subclasses OR sequence bits in afterwards: an I-frame with RRR 1 and SSS 2 ends as
            // 0x34.
            CTRL = (byte)((byte)command | ConstPFbit);
        }

        /// <summary>
        /// Must run once, on an empty Bytes, after CTRL is final: FMT is ORed with the length, and
        /// CTRL goes into the HCS. length counts the bytes between the flags, and 9 means no info.
        /// SRC always gets address 0x01 with the same port as DST.
        /// </summary>
        protected virtual byte[] AppendHeader(int dstAddress, int protocolOrPort, int length)
        {
            LEN = length;
            FMT |= (ushort)(LEN & ConstLengthMask);
            DST.BuildAddress(dstAddress, protocolOrPort);
            SRC.BuildAddress(0x01, protocolOrPort);

            // Store header in bytes and calc HCS
            Bytes.Add(ConstFrameFlag);
            // BitConverter yields host byte order; reversing it gives big-endian bytes on a
            // little-endian host, so 0xA009 is written as A0 09, the order SetupHeader reads back.
            Bytes.AddRange(System.BitConverter.GetBytes(FMT).Reverse());
            Bytes.AddRange(DST.Bytes);
            Bytes.AddRange(SRC.Bytes);
            Bytes.Add(CTRL);
            // Starting at index 1 with Count-1 bytes leaves out the opening flag, so the checksum
            // covers the seven bytes from format through control.
            HCS = HdlcCS.Calculate(0xFFFF, Bytes.ToArray(), 1, Bytes.Count - 1);

            // Store header
            Bytes.AddRange(System.BitConverter.GetBytes(HCS));
            return Bytes.ToArray();
        }

        /// <summary>
        /// Expects a whole frame from its opening flag: format at 1-2, destination at 3-4, source
        /// at 5-6, control at 7, HCS at 8-9. The buffer is added to Bytes before the check, and a
        /// mismatch throws ApplicationException.
        /// </summary>
        protected virtual void SetupHeader(byte[] bytes)
        {
            Bytes.AddRange(bytes);
            // Extract header data
            FMT = (ushort)((bytes[1] << 8) | bytes[2]);
            LEN = FMT & ConstLengthMask;
            DST.SetupAddress(bytes.SubArray(3, 0x02));
            SRC.SetupAddress(bytes.SubArray(5, 0x02));
            CTRL = bytes[7];
            // The HCS is read low byte first, the order BitConverter writes it on a little-endian
            // host, unlike the big-endian format field.
            HCS = (ushort)((bytes[9] << 8) | bytes[8]);
            if (HdlcCS.Calculate(0xFFFF, bytes, 1, 7) != HCS) { throw new ApplicationException("Header checksum error"); }
        }

        public override string ToString()
        {
            return string.Format("Frm:{0} F:{1} L:{2}(d) Dst:{3} Src:{4} Ctrl:{5} HCS:{6}",
                 Command.ToString(), FMT.ToString("X4"), LEN.ToString(), DST.ToString(), SRC.ToString(), CTRL.ToString("X2"), HCS.ToString("X4"));
        }

        /// <summary>
        /// Rejects null, fewer than 11 bytes (flag, 9-byte header, flag), a missing flag at either
        /// end, or a format nibble other than 0xA. Control values that match no branch, such as
        /// S-frames other than RR/RNR or U-frames other than UA, UI and FRMR, give null.
        /// </summary>
        public static HdlcFrmBase Create(Byte[] bytes)
        {
            if (bytes == null || bytes.Length < 11 || bytes[0] != ConstFrameFlag || bytes[bytes.Length-1] != ConstFrameFlag || (bytes[1] & 0xF0) != 0xA0)
                throw new ApplicationException("Not a valid LMN hdlc frame");
            int ctrl = bytes[7] & ~ConstPFbit;
            // Bit 0 clear marks an I-frame, so both 0 and 2 qualify; 01 is an S-frame and 11 a
            // U-frame. Control 0x73 loses the poll/final bit to become 0x63, has type bits 3 and
            // matches UA.
            int frameTypeBits = ctrl & 0x03;
            if (frameTypeBits == 0x00 || frameTypeBits ==0x02) // I-frame - expected
                return new HdlcFrmI(bytes);
            else if (frameTypeBits == 0x01) // S-frame - understood
            {
                if ((ctrl & 0x0F) == (int)Commands.RNR) // RNR-frame - understood
                    return new HdlcFrmRNR(bytes);
                else if ((ctrl & 0x0F) == (int)Commands.RR) // RR-frame - expected
                    return new HdlcFrmRR(bytes);
            }
            else if (frameTypeBits == 0x03) // U-frame - expected
            {
                if ((ctrl & 0xEF) == (int)Commands.UA) // UA-frame - expected
                    return new HdlcFrmUA(bytes);
                else if ((ctrl & 0xEF) == (int)Commands.UI) // UI-frame - expected
                    return new HdlcFrmUI(bytes);
                else if ((ctrl & 0xEF) == (int)Commands.FRMR) // FRMR-frame - expected but not supported
                    return new HdlcFrmFRMR(bytes);
            }
            return null; // Unimplemented or unexpected
        }
    }

    public class HdlcFrmI : HdlcFrmSup
    {
        public HdlcFrmSeq SSS { get; protected set; }  // Sender sequence number
        public List<byte> Info { get; protected set; } // Information
        public ushort FCS { get; protected set; }  // Information checksum

        public HdlcFrmI()
            : base(Commands.I, 0x00)
        {
            SSS = new HdlcFrmSeq(HdlcFrmSeq.Kinds.SSS);
            Info = new List<byte>();
        }

        public HdlcFrmI(int dstAddress, int protocolOrPort, int rrr, int sss, byte[] info)
            : base(Commands.I, rrr)
        {
            SSS = new HdlcFrmSeq(HdlcFrmSeq.Kinds.SSS, sss);
            CTRL = SSS.BuildCtrlByte(CTRL);
            Info = new List<byte>();
            Info.AddRange(info);
            AppendHeader(dstAddress, protocolOrPort, 0x0B + info.Length);
            Bytes.AddRange(info);
            // The FCS covers everything after the opening flag, header checksum included, and is
            // appended low byte first.
            FCS = HdlcCS.Calculate(0xFFFF, Bytes.ToArray(), 1, Bytes.Count - 1);
            Bytes.AddRange(System.BitConverter.GetBytes(FCS));
            Bytes.Add(ConstFrameFlag);
        }

        /// <summary>
        /// An 11-byte frame has no info and no FCS. A 15-byte frame has info at 10-11, FCS at 12-13
        /// and the flag at 14, and its checksum spans indices 1 to 11.
        /// </summary>
        public HdlcFrmI(byte[] bytes)
            : base(Commands.I, bytes)
        {
            SSS = new HdlcFrmSeq(HdlcFrmSeq.Kinds.SSS);
            SSS.SetupSeq(CTRL);
            Info = new List<byte>();
            if (bytes.Length > 11) // Only if payload is available
            {
                Info.AddRange(bytes.SubArray(10, bytes.Length-10-3));
                FCS = (ushort)((bytes[bytes.Length-2] << 8) | bytes[bytes.Length - 3]);
                if (HdlcCS.Calculate(0xFFFF, bytes, 1, bytes.Length - 4) != FCS) { throw new ApplicationException("Info checksum error"); }
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} Info:{2} FCS:{3}", base.ToString(),
                 SSS.ToString(), SMLUtilities.ToHexNibbles(Info.ToArray()), FCS.ToString("X4"));
        }
    }

    public class HdlcFrmRNR : HdlcFrmSup
    {
        public HdlcFrmRNR(int dstAddress, int protocolOrPort, int rrr)
            : base(Commands.RNR, rrr)
        {
            AppendHeader(dstAddress, protocolOrPort,0x09);
        }

        public HdlcFrmRNR(byte[] bytes)
            : base(Commands.RNR, bytes)
        {
        }
    }

    public class HdlcFrmRR : HdlcFrmSup
    {
        public HdlcFrmRR(int dstAddress, int protocolOrPort, int rrr)
            : base(Commands.RR, rrr)
        {
            AppendHeader(dstAddress, protocolOrPort,0x09);
        }

        public HdlcFrmRR(byte[] bytes)
            : base(Commands.RR, bytes)
        {
        }
    }

    public class HdlcFrmSup : HdlcFrmBase
    {
        public HdlcFrmSeq RRR { get; protected set; }  // Receiver Sequence number

        public HdlcFrmSup(Commands command, int rrr)
            : base(command)
        {
            RRR = new HdlcFrmSeq(HdlcFrmSeq.Kinds.RRR, rrr);
            CTRL = RRR.BuildCtrlByte(CTRL);
        }

        /// <summary>
        /// The header has to be parsed before SetupSeq, which reads RRR from the CTRL that
        /// SetupHeader extracts.
        /// </summary>
        public HdlcFrmSup(Commands command, byte[] bytes)
            : base(command)
        {
            RRR = new HdlcFrmSeq(HdlcFrmSeq.Kinds.RRR);
            SetupHeader(bytes);
            RRR.SetupSeq(CTRL);
        }

        /// <summary>
        /// Header-only frames (length 9) are complete here and get their closing flag. I-frames
        /// pass a larger length and add their own flag after info and FCS.
        /// </summary>
        protected override byte[] AppendHeader(int dstAddress, int protocolOrPort, int length)
        {
            base.AppendHeader(dstAddress, protocolOrPort, length);
            if (length == 0x09) // Encapsulated add Flag if no info field added
                Bytes.Add(ConstFrameFlag);
            return Bytes.ToArray();
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", base.ToString(), RRR.ToString());
        }
    }
}
