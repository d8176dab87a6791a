/*
 * Drives an HDLC link over an IPhysicalIO. The call order is SetupHdlc, to take tracer, port and
 * addresses from a context, then OpenChannel, then TransmitRequest/ReceiveResponse pairs, and
 * CloseChannel last. OpenChannel gets an address through a broadcast UI exchange, connects with
 * SNRM/UA, reads the negotiated limits from the UA info and writes the learned address and port
 * back into the context. _RRR and _SSS persist across calls: each sent I-frame advances _SSS, and
 * each received one sets _RRR to its send number plus one.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Hdlc.Frames;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using static Ralvenor.Fennedor.Drivers.Trace.IOTraceData;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using System.Threading;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Hdlc
{
    public class SMLHdlc
    {
        public const string HdlcName = "HDLC";

        /// <summary>
        /// Neither counter is wrapped here; HdlcFrmSeq reduces them modulo 8 when a frame is built,
        /// so a counter of 9 goes out as 1.
        /// </summary>
        private int _RRR { get; set; } = 0;
        private int _SSS { get; set; } = 0;
        private HdlcFrmI _IfrmTX;
        private HdlcFrmI _IfrmRX;
        /// <summary>
        /// Starts at the same values as SetToDefault; a UA with an empty info field keeps
        /// whatever values are current.
        /// </summary>
        private SMLHdlcParameters HdlcParameters = new SMLHdlcParameters() {
            MaxInfoFieldTx = 2034,
            MaxInfoFieldRx = 2034,
            WindowSizeTx = 1,
            WindowSizeRx = 1
        };

        public int DstAddress { get; set; }
        public int ProtOrPort { get; set; }

        public IPhysicalIO CommIO { get; set; }

        IIOTracer _Tracer = null;

        public SMLHdlc()
        {
        }

        public void SetupHdlc(SMLHdlcContext context)
        {
            _Tracer = context.PhysicalIO.Tracer;
            CommIO = context.PhysicalIO;
            DstAddress = context.DstAddress;
            ProtOrPort = context.ProtOrPort;
        }

        /// <summary>
        /// Throws SMLHdlcFRMRException when the SNRM is answered with FRMR. It throws
        /// SMLHdlcException for any other unexpected reply, or when context.Payload is longer than
        /// the negotiated MaxInfoFieldTx. context.Payload must therefore be set.
        /// </summary>
        public void OpenChannel(SMLHdlcContext context)
        {
            // Address request: broadcast address 0x7F, port ConstBroadcastAddrAssign, empty info.
            HdlcFrmUI SNRM_UI_Frm = new HdlcFrmUI(HdlcFrmAdr.ConstBroadcastAddr, HdlcFrmAdr.ConstBroadcastAddrAssign, new byte[] { } );
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, SNRM_UI_Frm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
            Transmit(SNRM_UI_Frm.Bytes.ToArray());

            HdlcFrmBase UA_UI_Frm = HdlcFrmBase.Create(Receive());
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, UA_UI_Frm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
            if (UA_UI_Frm is HdlcFrmUI)
            {
                _RRR = _SSS = 0;
                // The replying station's source address is used as destination for all later
                // frames, here and in the caller's context.
                DstAddress = UA_UI_Frm.SRC.Address;
                context.DstAddress = UA_UI_Frm.SRC.Address;
                HdlcFrmSNRM SNRM_Frm = new HdlcFrmSNRM(DstAddress, HdlcFrmAdr.ConstUnicastSML_COSEM);
                _Tracer.Trace(_Tracer.CreateMessage(HdlcName, SNRM_Frm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
                Transmit(SNRM_Frm.Bytes.ToArray());

                HdlcFrmBase UA_Frm = HdlcFrmBase.Create(Receive());
                if (UA_Frm is HdlcFrmUA)
                {
                    _Tracer.Trace(_Tracer.CreateMessage(HdlcName, UA_Frm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
                    // Runs before the payload check below, so that check compares against the
                    // negotiated limit.
                    ExtractHdlcParameters(((HdlcFrmUA)UA_Frm).Info.ToArray());
                    // The UA's source port replaces the ProtOrPort set by SetupHdlc for all later
                    // frames.
                    ProtOrPort = UA_Frm.SRC.ProtocolOrPort;
                    context.ProtOrPort = UA_Frm.SRC.ProtocolOrPort;
                    if (context.Payload.Length > HdlcParameters.MaxInfoFieldTx)
                    { throw new SMLHdlcException(string.Format(Resources.SMLHdlc_OpenChannel_PayloadLengthCheck, context.Payload.Length, HdlcParameters.MaxInfoFieldTx)); }
                }
                else if (UA_Frm is HdlcFrmFRMR)
                {
                    _Tracer.Trace(_Tracer.CreateMessage(HdlcName, UA_Frm.ToString(), Directions.None), IOTraceDataDefinition.Errors);
                    throw new SMLHdlcFRMRException(Resources.SMLHdlc_OpenChannel_SNRM_RejectedFromSecondary);
                }
                else
                    throw new SMLHdlcException(Resources.SMLHdlc_OpenChannel_SNRM_UnexpectedFrame);
            }
            else
                throw new SMLHdlcException(Resources.SMLHdlc_OpenChannel_AddrAssig_UnexpectedFrame);
        }

        /// <summary>
        /// Only traces the reply, so any frame that Create accepts counts as the answer to DISC.
        /// </summary>
        public void CloseChannel()
        {
            HdlcFrmDISC DISC_Frm = new HdlcFrmDISC(DstAddress, ProtOrPort);
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, DISC_Frm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
            Transmit(DISC_Frm.Bytes.ToArray());
            HdlcFrmBase ReceivedFrm = HdlcFrmBase.Create(Receive());
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, ReceivedFrm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
        }

        public int TransmitRequest(byte[] pduToSend)
        {
            // Post-increment: the frame carries the current _SSS, and the next request uses the
            // following number. The method always returns 0.
            _IfrmTX = new HdlcFrmI(DstAddress, ProtOrPort, _RRR, _SSS++, pduToSend);
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, _IfrmTX.ToString(), Directions.None), IOTraceDataDefinition.Debug);
            Transmit(_IfrmTX.Bytes.ToArray());
            return 0;
        }

        /// <summary>
        /// While the reply is RNR, polls with RR carrying the current _RRR at most five times (cnt
        /// 0 to 4 pass the test), pausing 10 ms after each reply arrives. A reply still RNR after
        /// that, or any reply that is not an I-frame, throws SMLHdlcException.
        /// </summary>
        public Byte[] ReceiveResponse()
        {
            HdlcFrmBase ResponseFrm = HdlcFrmBase.Create(Receive());
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, ResponseFrm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
            int retryCnt = 5;
            int cnt = 0;
            while (ResponseFrm is HdlcFrmRNR && cnt++ < retryCnt)
            {
                HdlcFrmRR RRfrm = new HdlcFrmRR(DstAddress, ProtOrPort, _RRR);
                _Tracer.Trace(_Tracer.CreateMessage(HdlcName, RRfrm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
                Transmit(RRfrm.Bytes.ToArray());
                Byte[] bytes = Receive();
                if (ResponseFrm is HdlcFrmRNR) { Thread.Sleep(10); }
                ResponseFrm = HdlcFrmBase.Create(bytes);
                _Tracer.Trace(_Tracer.CreateMessage(HdlcName, ResponseFrm.ToString(), Directions.None), IOTraceDataDefinition.Debug);
            }
            if (ResponseFrm is HdlcFrmRNR)
                throw new SMLHdlcException(Resources.SMLHdlc_ReceiveResponse_TooManyRNRFramesError);

            if (ResponseFrm is HdlcFrmI)
            {
                _IfrmRX = ResponseFrm as HdlcFrmI;
                // Acknowledges the received frame: the next outgoing frame carries its send number
                // plus one, so SSS 7 gives 8, which is sent as 0.
                _RRR = _IfrmRX.SSS.SeqNo + 1;
                return _IfrmRX.Info.ToArray();
            }
            else
                throw new SMLHdlcException(Resources.SMLHdlc_ReceiveResponse_UnexpectedFrame);
        }

        private int Transmit(byte[] bytes)
        {
            _Tracer.Trace(_Tracer.CreateHexMessage(HdlcName, bytes, Directions.Out),IOTraceDataDefinition.Debug);
            CommIO.Send(bytes);
            return bytes.Length;
        }

        /// <summary>
        /// First reads the opening flag and the two format bytes, then takes the 11-bit length from
        /// those bytes. That length counts the bytes between the flags, two of which are already
        /// read, so length - 1 more bytes cover the rest plus the closing flag. For length 9 that
        /// is 3 + 8 = 11 bytes, filling the buffer of length + 2.
        /// </summary>
        private byte[] Receive()
        {
            byte[] SegmentSizeBytes = CommIO.ReceiveExact(3, CommIO.ReceiveTimeout, true);
             // extract SegmentSize from received bytes and receive balance buffer with exact size
            short SegmentSizeInBytes = (short)(((SegmentSizeBytes[1] & 0x07) << 8) | SegmentSizeBytes[2]);
            if (SegmentSizeInBytes < 0x09) // Shorter than a frame header
                throw new SMLHdlcException("Invalid hdlc frame length received.");
            Byte[] balBytes = CommIO.ReceiveExact(SegmentSizeInBytes - 1, CommIO.ReceiveTimeout, false);
            if (balBytes == null || balBytes.Length != SegmentSizeInBytes - 1)
                throw new SMLHdlcException("Invalid hdlc frame length received.");
            Byte[] bytes = new byte[SegmentSizeInBytes + 2]; // Add 2 Flag character bytes
            Buffer.BlockCopy(SegmentSizeBytes, 0, bytes, 0, SegmentSizeBytes.Length);
            Buffer.BlockCopy(balBytes, 0, bytes, 3, balBytes.Length);
            _Tracer.Trace(_Tracer.CreateHexMessage(HdlcName, bytes, Directions.In), IOTraceDataDefinition.Debug);
            return bytes; 
        }

        // Extract HDLC Parameters Negotiation from UA Frame
        private void ExtractHdlcParameters(Byte[] info)
        {
            if (info.Length == 0) { return; } // UA frame does not have any payload for negotiation data

            // Non-empty info must start with format byte 0x81 and group byte 0x80, followed by a
            // group length that equals the number of bytes after it.
            if (info.Length < 3 || info[0] != 0x81 || info[1] != 0x80)
                throw new SMLHdlcException("Invalid hdlc parameter information received.");
            int len = info[2]; // Information (group)length
            if (info.Length != len + 3)
                throw new SMLHdlcException("Invalid hdlc parameter information received.");
            // Byte-by-byte state machine. States 1-3 walk the three leading bytes. State 4 reads a
            // parameter identifier, and states 5-8 read a length byte and then that many value
            // bytes before returning to 4. Parameters that never appear keep their previous
            // values.
            int state = 1;
            int paramLen = 0;
            int cnt = 0;
            foreach (byte b in info)
            {
                switch (state)
                {
                    case 1: state = 2; break; // Skip format identifier
                    case 2: state = 3; break; // Skip group identifier
                    case 3:  // Group length
                        // An empty group resets all four values to defaults and returns without
                        // the trace below.
                        if (b == 0) { HdlcParameters.SetToDefault(); return; }
                        state = 4;
                        break;
                    case 4:  // Parameter ident.
                        paramLen = 0;
                        cnt = 0;
                        // The identifier byte itself becomes the next state: 5 to 8 select the
                        // parameter cases below, and a value with no case ends in the exception.
                        state = b;
                        break;
                    case 5:  // Max Info field value to Tx from Primary
                        // The byte after the identifier is the value length and clears the old
                        // value. The value bytes then shift in most significant first: 02 07 F2
                        // gives (0x07 << 8) | 0xF2 = 2034.
                        if (paramLen == 0) { paramLen = b; HdlcParameters.MaxInfoFieldTx = 0; }
                        else
                        {
                            if (cnt++ < paramLen) { HdlcParameters.MaxInfoFieldTx = (HdlcParameters.MaxInfoFieldTx << 8) | b; }
                            if (cnt == paramLen) { state = 4; }
                        }
                        break;
                    case 6:  // Max Info field value to Rx in Primary
                        if (paramLen == 0) { paramLen = b; HdlcParameters.MaxInfoFieldRx = 0; }
                        else
                        {
                            if (cnt++ < paramLen) { HdlcParameters.MaxInfoFieldRx = (HdlcParameters.MaxInfoFieldRx << 8) | b; }
                            if (cnt == paramLen) { state = 4; }
                        }
                        break;
                    case 7:  // Window size value to Tx from Primary
                        if (paramLen == 0) { paramLen = b; HdlcParameters.WindowSizeTx = 0; }
                        else
                        {
                            if (cnt++ < paramLen) { HdlcParameters.WindowSizeTx = (HdlcParameters.WindowSizeTx << 8) | b; }
                            if (cnt == paramLen) { state = 4; }
                        }
                        break;
                    case 8:  // Window size value to Rx in Primary
                        if (paramLen == 0) { paramLen = b; HdlcParameters.WindowSizeRx = 0; }
                        else
                        {
                            if (cnt++ < paramLen) { HdlcParameters.WindowSizeRx = (HdlcParameters.WindowSizeRx << 8) | b; }
                            if (cnt == paramLen) { state = 4; }
                        }
                        break;
                    default: 
                        throw new SMLHdlcException("Invalid hdlc parameter information received."); 
                }   
            }
            _Tracer.Trace(_Tracer.CreateMessage(HdlcName, HdlcParameters.ToString(), Directions.In), IOTraceDataDefinition.Debug);
            return;
        }
    }

    /// <summary>
    /// Supplies SetupHdlc and OpenChannel with their inputs and receives the address and port that
    /// OpenChannel learns. Payload is read only for its length.
    /// </summary>
    public class SMLHdlcContext
    {
        public IPhysicalIO PhysicalIO { get; set; } = null;
        public int DstAddress { get; set; }
        public int ProtOrPort { get; set; }

        public byte[] Payload { get; set; } // Payload message to pass SML
    }

    /// <summary>
    /// OpenChannel raises this when the SNRM is answered by FRMR, so callers can tell a rejection
    /// apart from other link errors.
    /// </summary>
    public class SMLHdlcFRMRException : Exception
    {
        public SMLHdlcFRMRException() : base("SML hdlc FRMR exception") { }
        public SMLHdlcFRMRException(string message) : base("SML hdlc FRMR exception: " + message) { }
    }

    public class SMLHdlcException : Exception
    {
        public SMLHdlcException() : base("SML hdlc exception") { }
        public SMLHdlcException(string message) : base("SML hdlc exception: " + message) { }
    }

    /// <summary>
    /// The constructor and SetToDefault give 2034 bytes each way and window size 1;
    /// ExtractHdlcParameters overwrites whatever the UA supplies.
    /// </summary>
    public class SMLHdlcParameters
    {
        public int MaxInfoFieldTx { get; set; }
        public int MaxInfoFieldRx { get; set; }
        public int WindowSizeTx { get; set; }
        public int WindowSizeRx { get; set; }

        public SMLHdlcParameters() { SetToDefault(); }

        public void SetToDefault()
        {
            MaxInfoFieldTx = 2034;
            MaxInfoFieldRx = 2034;
            WindowSizeTx = 1;
            WindowSizeRx = 1;
        }

        public override string ToString()
        {
            return string.Format("Hdlc parameters: Field length TX={0} RX={1}, Window size TX={2} RX={3}", MaxInfoFieldTx, MaxInfoFieldRx, WindowSizeTx, WindowSizeRx);
        }
    }

}
