/*
 * Builds SML request files, sends them over a physical channel and turns the received bytes back
 * into data-model files, either in one call or in separate stages. A request runs EncodeRequest
 * then TransmitRequest, and a response runs ReceiveResponse then DecodeResponse. SMLClientContext
 * carries the payload between the stages in PDUToSend, PDUReceived and ResponseFile. EncodeRequest
 * has to run first, because it copies the context's PhysicalIO into this client and its transport,
 * and every later stage traces through that PhysicalIO. The context's IsHDLC flag picks plain or
 * HDLC framing, and push reception is passed on to a separate worker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Msg.Models;
using System.IO;
using System.Net.Sockets;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.SML.Hdlc;
using Ralvenor.Fennedor.Drivers.SML.Data;
using System.ComponentModel.Composition;
using Ralvenor.Fennedor.Drivers.SML.Client.Interfaces;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    /// <summary>
    /// Registered as an ISMLClientService export for MEF composition.
    /// </summary>
    [Export(typeof(ISMLClientService))]
    public class SMLClient : ISMLClientService
    {
        /// <summary>
        /// Source label attached to every trace entry this client writes.
        /// </summary>
        private const string SourceName = "SMlClient";

        protected SMLTransport _Transport;

        public SMLTransport Transport
        {
            get { return _Transport; }
        }

        /// <summary>
        /// Each client owns its own transport and push worker. The push worker gets its channel
        /// later from the push context, not from PhysicalIO.
        /// </summary>
        public SMLClient()
        {
            _Transport = new SMLTransport();
            _PushWorker = new SMLPushWorker();
        }

        private SMLPushWorker _PushWorker;

        private IPhysicalIO _PhysicalIO;
        public IPhysicalIO PhysicalIO
        {
            get
            {
                return _PhysicalIO;
            }
            // Setting the channel also points the transport at it, so both use the same
            // IPhysicalIO after every assignment.
            set
            {
                _PhysicalIO = value;
                _Transport.CommIO = value;
            }
        }

        /// <summary>
        /// Synchronous send path: it encodes into context.PDUToSend and transmits that payload, and
        /// transport failures surface as SMLClientException.
        /// </summary>
        public void ProcessRequest(SMLClientContext context)
        {
            EncodeRequest(context);
            TransmitRequest(context);
        }

        /// <summary>
        /// As an async void method this cannot be awaited. An SMLClientException from transmission
        /// is only written to the trace at Information level and does not reach the caller.
        /// </summary>
        public async void ProcessRequestAsync(SMLClientContext context)
        {
            EncodeRequest(context);
            try
            {
                await TransmitRequestAsync(context);
            }
            catch (SMLClientException ex)
            {
                PhysicalIO.Tracer.Trace(PhysicalIO.Tracer.CreateMessage(SourceName, ex.Message, IOTraceData.Directions.Out), IOTraceDataDefinition.Information);
            }
        }

        /// <summary>
        /// Fills in per-message header values, encodes the whole file and stores the bytes to send
        /// in context.PDUToSend.
        /// </summary>
        public void EncodeRequest(SMLClientContext context)
        {
            SMLFile file = context.RequestFile;
            PhysicalIO = context.PhysicalIO;

            List<SML_Message> msgs = new List<SML_Message>();
            foreach (var smlMsg in file.SmlMessage)
            {
                // Every message gets a fresh transaction id that overwrites any id already set, so
                // the shared counter advances once per message.
                smlMsg.transactionId = GetTransactionId();

                // A missing group number defaults to 0 and a missing abort flag takes
                // context.AbortOnErrorCode. Values that are already set are kept.
                if (!smlMsg.groupNo.HasValue)
                {
                    smlMsg.groupNo = 0x00;
                }
                if (!smlMsg.abortOnError.HasValue)
                {
                    smlMsg.abortOnError = context.AbortOnErrorCode;
                }

                // Only open requests get a request file id, so the file-id counter advances once
                // per open request.
                if (smlMsg.Item is SMLPublicOpenReq)
                {
                    ((SMLPublicOpenReq)smlMsg.Item).reqFileId = GetRequestFileId();
                }

                msgs.Add(SMLTF.ToSMLMessage(smlMsg));
            }

            SML_File _file = new SML_File(msgs);
            MemoryStream mStream = _file.Encode();


            PhysicalIO.Tracer.Trace(PhysicalIO.Tracer.CreateMessage(SourceName, _file.ToString(), IOTraceData.Directions.Out), IOTraceDataDefinition.Information);

            // CRC16 zurück in TFModel übergeben:
            for (int i = 0; i < msgs.Count; i++)
            {
                // msgs was filled in the same loop and order as file.SmlMessage, one entry per
                // message, so index i refers to the same message in both. The copy runs after
                // Encode.
                file.SmlMessage[i].Crc16 = SMLTF.ToData(msgs[i].Crc16);
            }

            byte[] bytes = mStream.ToArray();
            PhysicalIO.Tracer.Trace(PhysicalIO.Tracer.CreateHexMessage(SourceName, bytes, IOTraceData.Directions.Out), IOTraceDataDefinition.Verbose);

            byte[] TransferV1Message = null;

            // Version 1 wraps the encoded file in a transfer message. Any other version sends the
            // raw encoded bytes.
            if (context.SMLVersion == 1)
            {
                TransferV1Message = _Transport.BuildTransferV1Message(bytes);
                // Create escFileEndMessage
                file.ESCFileEndMessage = new byte[4];
                // Keeps the last four bytes of the transfer message as the file's end escape
                // sequence. Array.Copy throws if TransferV1Message is shorter than four bytes.
                Array.Copy(TransferV1Message, TransferV1Message.Length - 4, file.ESCFileEndMessage, 0, 4);
                context.PDUToSend = TransferV1Message;
            }
            else
            {
                context.PDUToSend = mStream.ToArray();
            }
        }

        /// <summary>
        /// Returns the transport's non-negative result. A negative result becomes an
        /// SMLClientException that carries the transport's TransmitErrorMessage.
        /// </summary>
        public int TransmitRequest(SMLClientContext context)
        {
            int ret_val = -1;
            if (context.IsHDLC)
            {
                // HDLC framing uses the same fixed destination address and protocol/port values
                // for every request, with the encoded PDU as payload.
                SMLHdlcContext hdlcContext = new SMLHdlcContext
                {
                    PhysicalIO = context.PhysicalIO,
                    DstAddress = 0x02,
                    ProtOrPort = 0x03,
                    Payload = context.PDUToSend,
                };
                ret_val = _Transport.TransmitHdlc(hdlcContext);
                if (ret_val < 0)
                {
                    throw new SMLClientException(_Transport.TransmitErrorMessage);
                }
            }
            else
            {
                ret_val = _Transport.Transmit(context.PDUToSend);
            }

            if (ret_val < 0) throw new SMLClientException(_Transport.TransmitErrorMessage);

            return ret_val;
        }

        /// <summary>
        /// Branches the same way as TransmitRequest, but awaits the transport and checks the result
        /// inside each branch.
        /// </summary>
        public async Task<int> TransmitRequestAsync(SMLClientContext context)
        {
            int ret_val = -1;
            if (context.IsHDLC)
            {
                SMLHdlcContext hdlcContext = new SMLHdlcContext
                {
                    PhysicalIO = context.PhysicalIO,
                    DstAddress = 0x02,
                    ProtOrPort = 0x03,
                    Payload = context.PDUToSend
                };
                ret_val = await _Transport.TransmitHdlcAsync(hdlcContext);
                if (ret_val < 0)
                {
                    throw new SMLClientException(_Transport.TransmitErrorMessage);
                }
            }
            else
            {
                ret_val = await _Transport.TransmitAsync(context.PDUToSend);
                if (ret_val < 0)
                {
                    throw new SMLClientException(_Transport.TransmitErrorMessage);
                }
            }
            return ret_val;
        }

        /// <summary>
        /// Receives, then decodes: DecodeResponse reads the bytes that ReceiveResponse stored in
        /// the context.
        /// </summary>
        public SMLFile ProcessResponse(SMLClientContext context)
        {
            ReceiveResponse(context);
            return DecodeResponse(context);
        }

        public async Task<SMLFile> ProcessResponseAsync(SMLClientContext context)
        {
            await ReceiveResponseAsync(context);
            return DecodeResponse(context);
        }

        /// <summary>
        /// An empty reply counts as a failure and is raised with the transport's
        /// ReceiveErrorMessage. On success the bytes are also kept in context.PDUReceived.
        /// </summary>
        public byte[] ReceiveResponse(SMLClientContext context)
        {
            byte[] recArray = new byte[0];

            if (context.IsHDLC)
            {
                recArray = _Transport.ReceiveHdlc();
            }
            else
            {
                recArray = _Transport.Receive();
            }
            if (recArray.Length == 0)
            {
                throw new SMLClientException(_Transport.ReceiveErrorMessage);
            }
            context.PDUReceived = recArray;
            return recArray;
        }

        public async Task<byte[]> ReceiveResponseAsync(SMLClientContext context)
        {
            byte[] recArray = new byte[0];

            if (context.IsHDLC)
            {
                recArray = await _Transport.ReceiveHdlcAsync();
            }
            else
            {
                recArray = await _Transport.ReceiveAsync();
            }
            if (recArray.Length == 0)
            {
                throw new SMLClientException(_Transport.ReceiveErrorMessage);
            }
            context.PDUReceived = recArray;
            return recArray;
        }

        /// <summary>
        /// Parses context.PDUReceived as an SML file and traces it in hex and as text. It converts
        /// each message to the data model and stores the result in context.ResponseFile. Tracing
        /// goes through this client's PhysicalIO, so an earlier EncodeRequest or PhysicalIO
        /// assignment is needed.
        /// </summary>
        public SMLFile DecodeResponse(SMLClientContext context)
        {
            byte[] recArray = context.PDUReceived;

            PhysicalIO.Tracer.Trace(PhysicalIO.Tracer.CreateHexMessage(SourceName, recArray, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
            Msg.Models.SML_File msg = new Msg.Models.SML_File();
            msg.Decode(new MemoryStream(recArray));

            PhysicalIO.Tracer.Trace(PhysicalIO.Tracer.CreateMessage(SourceName, msg.ToString(), IOTraceData.Directions.In), IOTraceDataDefinition.Information);

            List<SMLMessage> fileMessages = new List<SMLMessage>();
            foreach (var message in msg.SmlMessages)
            {
                fileMessages.Add(SMLTF.ToDataMessage(message));
            }

            SMLFile smlFile = new SMLFile() { SmlMessage = fileMessages.ToArray() };
            context.ResponseFile = smlFile;
            return smlFile;
        }

        /// <summary>
        /// Push reception runs in SMLPushWorker with its own channel taken from the push context;
        /// this client only forwards start and stop.
        /// </summary>
        public void StartReceivingPushMessages(SMLPushContext context)
        {
            _PushWorker.StartReceivingPushMessages(context);
        }
        public void StopReceivingPushMessages()
        {
            _PushWorker.StopReceivingPushMessages();
        }
        private bool IsNullOrEmpty(byte[] ary)
        {
            return ary == null || ary.Length == 0;
        }

        /// <summary>
        /// Per-instance counter, so each client numbers its open requests from 1.
        /// </summary>
        private long _RequestFileId = 0;

        /// <summary>
        /// Increments before formatting and keeps the last five digits. The first call yields
        /// "F00001", and a counter of 100001 also gives "F00001".
        /// </summary>
        public byte[] GetRequestFileId()
        {
            _RequestFileId++;
            return SMLStringEncoding.GetBytes("F" + (_RequestFileId % 100000).ToString("00000"));
        }

        /// <summary>
        /// Static, so all client instances share one transaction sequence. It starts at 1 and is
        /// incremented before use, which makes the first id "T00002".
        /// </summary>
        private static int _TransactionId = 1;
        public byte[] GetTransactionId()
        {
            // Example: a counter of 123456 gives 123456 % 100000 = 23456 and the id "T23456".
            _TransactionId++;
            return SMLStringEncoding.GetBytes("T" + (_TransactionId % 100000).ToString("00000"));
        }
    }
}
