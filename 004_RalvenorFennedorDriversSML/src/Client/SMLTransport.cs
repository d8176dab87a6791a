/*
 * Implements the SML transport layer on top of an IPhysicalIO link, framing user messages in
 * escape sequences built from four 0x1B bytes, each protected by a CRC16. Transmit either sends
 * the bytes raw (V1) or runs the V2 handshake with the next file number. In the V2 handshake a
 * start block negotiates timeout and block size, then user-data blocks must each be acknowledged
 * before the next is sent. The V2 receive path is a byte-by-byte state machine driven by counters
 * kept in an SMLTransportRxV2Context: ReceiveV2StartConfirmation runs until the start block is
 * confirmed, then ReceiveV2UserDataBlock collects user data until the block flagged as last
 * arrives. The HDLC path opens a channel in TransmitHdlc and leaves it open; ReceiveV1Hdlc reads
 * the response through it and then closes both the channel and the link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.SML.Properties;
using Ralvenor.Fennedor.Drivers.SML.Hdlc;
using Ralvenor.Fennedor.Drivers.SML.Msg;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
  /// <summary>
  /// SML transport layer according to SML-Protokoll_1.04.pdf
  /// </summary>
  public partial class SMLTransport
  {
    private static object lockObject = new object();

    /// <summary>
    /// Source name attached to every trace message this class writes.
    /// </summary>
    public const string SourceName = "SMLTransport";
    /// <summary>
    /// Four of these in a row open every escape sequence; the byte after them selects the kind (V1
    /// start, V2 start, timeout, block size or end).
    /// </summary>
    public const byte ESC = 0x1B;
    public const byte ESC_V1 = 0x01;
    public const byte ESC_V2 = 0x02;
    public const byte ESC_TIMEOUT = 0x03;
    public const byte ESC_BLOCKSIZE = 0x04;
    public const byte ESC_END = 0x1A;

    /// <summary>
    /// Set through CommIO before any transmit or receive; each of those paths dereferences it
    /// without a null check.
    /// </summary>
    private IPhysicalIO _CommIO;
    /// <summary>
    /// Created once in the constructor and reused across HDLC transmits; TransmitHdlc opens its
    /// channel and ReceiveV1Hdlc closes it.
    /// </summary>
    private SMLHdlc _Hdlc;
    /// <summary>
    /// Replaced with a new receiver on every ReceiveV1Hdlc call.
    /// </summary>
    private SMLTransportRxV1 _V1Receiver;
    /// <summary>
    /// Last file number handed out by IncrementFileNumber; it starts at 0, so the first V2 transfer
    /// uses file number 1.
    /// </summary>
    private int _CurrentFileNumber;

    /// <summary>
    /// Gets or sets the driver mode: client (master) or server (slave)
    /// </summary>
    public enum DriverModes
    {
      Client,
      Server
    }

    public enum TransportVersions
    {
      /// <summary>
      /// Transfer V1: automatic transfer without confirmations
      /// </summary>
      V1,
      /// <summary>
      /// Transport Protocol V2: negotiation of timing constraints between the sender and receiver of a message
      /// </summary>
      V2
    }

    /// <summary>
    /// If the master does not receive a response within the defined response time, the transfer request message is repeated once 
    /// (and only once) with the same SML_ContentIdentifier. In the send data, the new file number shall be indicated in the transport protocol.
    /// </summary>
    public int CommRepetitionsMax { get; set; }

    /// <summary>
    /// In transport layer V2, the sender of an SML protocol message sends the ESC(0x1b 0x1b 0x1b 0x1b) + 0x02 sequence at the start of a block. 
    /// The upper limit for this is MAX_REPETITIONS_OF_FILE_I_MASTER_V2.
    /// </summary>
    public int FileIRepetitionsMax { get; set; }

    /// <summary>
    /// If a transmission error occurred, the recipient sends an error message via the transport layer and repeats the segment 
    /// for the file with the file identification following the error message. The upper limit for this return is set with MAX_REPETITIONS_OF_NAK_V2.
    /// </summary>
    public int NAKRepetitionsMax { get; set; }

    /// <summary>
    /// Max timout value for receiving messages
    /// </summary>
    public int ProtocolTimeoutDefault { get; set; }

    /// <summary>
    /// Max block size in transport layer V2 confirmation
    /// </summary>
    public int ProtocolBlockSizeDefault { get; set; }

    /// <summary>
    /// Gets or sets the transport version: V1 or V2
    /// </summary>
    /// <remarks>
    /// Default is V1
    /// </remarks>
    public TransportVersions TransportVersion { get; set; }

    /// <summary>
    /// Gets or sets push mode flag
    /// </summary>
    public bool IsPushMode { get; set; }

    public SMLTransport()
    {
      this.TransportVersion = TransportVersions.V1;
      // Also used by ReceiveV2 as its polling budget in milliseconds: 1000 gives about 50 reads
      // with 20 ms pauses.
      this.ProtocolTimeoutDefault = 1000;
      // A V2 block carries an 8-byte start sequence and an 8-byte end sequence, so 32 leaves 16
      // bytes of user data per block.
      this.ProtocolBlockSizeDefault = 32; // 32

      this.CommRepetitionsMax = 3;
      // TransmitV2 makes at most this many complete attempts at one file; 2 means one initial
      // attempt and one repeat.
      this.FileIRepetitionsMax = 2;
      this.NAKRepetitionsMax = 3;
      _Hdlc = new SMLHdlc();
    }

    /// <summary>
    /// Gets or sets interface to physical communication
    /// </summary>
    public IPhysicalIO CommIO
    {
      get { return _CommIO; }
      set { _CommIO = value; }
    }

    /// <summary>
    /// Close transport layer
    /// </summary>
    public void Close()
    {
      if (_CommIO != null)
      {
        // Only the physical link is closed here; an HDLC channel opened by TransmitHdlc is not
        // touched.
        _CommIO.CloseCommunication();
      }
    }

    /// <summary>
    /// Feeds one received buffer into the V2 state machine. It returns as soon as a step completes:
    /// start confirmed or a user block accepted. Bytes after that point in the buffer are not
    /// processed by this call.
    /// </summary>
    void ReceiveV2FromHandler(byte[] buffer, SMLTransportRxV2Context context)
    {
      foreach (byte b in buffer)
      {
        // Before confirmation the bytes belong to the start block; after it they belong to
        // user-data blocks.
        if (!context.ConfirmationCompleted && !context.LastBlockReceived)
        {
          if (ReceiveV2StartConfirmation(b, context)) return;
        }
        else if (context.ConfirmationCompleted && !context.LastBlockReceived)
        {
          if (ReceiveV2UserDataBlock(b, context)) return;
        }
        else
        {
          // Reached only when more bytes are fed after the last block was already received.
          throw new ApplicationException("Invalid transport layer state");
        }
        // The escape counter is advanced after the step has looked at the byte, so each step sees
        // the count of ESC bytes that came before it.
        context.IncOrResetEscCounter(b);
      }
    }


    /// <summary>
    /// V1 message:
    ///   1B 1B 1B 1B 01 01 01 01 [... message ...] 1B 1B 1B 1B 1A [Number of Fill Bytes][Quer-Summe über alle übertragenen Bytes]
    /// </summary>
    public byte[] BuildTransferV1Message(byte[] messageBytes)
    {
      var retVal = new List<byte>();

      // Pads the payload to a multiple of 4; for example, 10 bytes give 10 % 4 = 2 and so 2 fill
      // bytes. Escaping only ever inserts groups of four ESC, so the count taken from the raw
      // length stays valid after escaping.
      int fillBytesCount = (messageBytes.Length % 4) == 0 ? 0 : 4 - (messageBytes.Length % 4);
      int escCounter = 0;

      // add escape start
      Add4Bytes(retVal, ESC);
      // add version 1 idendifier
      Add4Bytes(retVal, ESC_V1);

      // add message bytes
      foreach (var b in messageBytes)
      {
        retVal.Add(b);
        // Counts consecutive ESC bytes in the payload so a run of four can be escaped.
        if (b == ESC)
        {
          escCounter++;
        }
        else
        {
          escCounter = 0;
        }

        // After four payload ESC bytes, four more are inserted so the receiver does not read them
        // as a sequence start. For example, 1B 1B 1B 1B becomes eight 1B.
        if (escCounter == 4)
        {
          Add4Bytes(retVal, ESC);
          escCounter = 0;
        }
      }

      // add fill bytes
      AddBytes(retVal, 0, fillBytesCount);

      // add escape end
      Add4Bytes(retVal, ESC);
      retVal.Add(ESC_END);
      // The fill count goes out right after ESC_END so the receiver knows how many trailing zeros
      // to strip.
      retVal.Add((byte)fillBytesCount);

      // add CRC
      var crc = CRC16.Compute(retVal.ToArray());
      var crcBytes = BitConverter.GetBytes(crc);
      // The high byte is sent first; GetBytes yields the low byte first on little-endian machines,
      // so index 1 is appended before index 0.
      retVal.Add(crcBytes[1]);
      retVal.Add(crcBytes[0]);

      return retVal.ToArray();
    }

    public string TransmitErrorMessage { get; private set; }

    /// <summary>
    /// Runs Transmit on a worker thread and converts any exception into a return value of -1, with
    /// the text in TransmitErrorMessage. The message is cleared on the calling thread before the
    /// task starts.
    /// </summary>
    public Task<int> TransmitAsync(byte[] bytes)
    {
      TransmitErrorMessage = String.Empty;

      return Task.Run<int>(() =>
      {
        try
        {
          return Transmit(bytes);
        }
        catch (Exception ex)
        {
          TransmitErrorMessage = ex.Message;
          return -1;
        }
      });
    }

    /// <summary>
    /// Send bytes using current transport layer implementation (V1 or V2)
    /// </summary>
    public int Transmit(byte[] bytes)
    {
      try
      {
        // The link is opened on every call and stays open on success; only failures close it here.
        _CommIO.OpenCommunication();

        switch (this.TransportVersion)
        {
          case TransportVersions.V1:
            TransmitV1(bytes);
            break;
          case TransportVersions.V2:
            // Each V2 transmission gets a fresh file number, wrapping from 255 to 0.
            TransmitV2(bytes, this.IncrementFileNumber());
            break;
        }
      }
      catch (Exception ex)
      {
        // The link is closed before rethrowing so a failed send does not leave it open.
        CommIO.CloseCommunication();
        throw ex;
      }

      // Reports the length of the caller's payload, not the number of bytes put on the wire.
      return bytes.Length;
    }

    /// <summary>
    /// Asynchronous wrapper around TransmitHdlc with the same error convention as TransmitAsync: -1
    /// and TransmitErrorMessage.
    /// </summary>
    public Task<int> TransmitHdlcAsync(SMLHdlcContext context)
    {
      TransmitErrorMessage = String.Empty;

      return Task.Run<int>(() =>
      {
        try
        {
          return TransmitHdlc(context);
        }
        catch (Exception ex)
        {
          TransmitErrorMessage = ex.Message;
          return -1;
        }
      });
    }

    /// <summary>
    /// Opens the link, sets up and opens the HDLC channel from the context, then sends the payload.
    /// On success the channel and link stay open so that ReceiveV1Hdlc can read the response and
    /// close both afterwards.
    /// </summary>
    public int TransmitHdlc(SMLHdlcContext context)
    {
      try
      {
        _CommIO.OpenCommunication();
        _CommIO.Tracer.Trace(
          _CommIO.Tracer.CreateMessage(SourceName, Resources.SMLClient_SMLTransport_EstablishHdlc, IOTraceData.Directions.None));

        _Hdlc.SetupHdlc(context);
        _Hdlc.OpenChannel(context);

        _CommIO.Tracer.Trace(
          _CommIO.Tracer.CreateHexMessage(SourceName, context.Payload, IOTraceData.Directions.Out));

        return _Hdlc.TransmitRequest(context.Payload);
      }
      catch (SMLHdlcFRMRException hdlcFRMREx)
      {
        _CommIO.Tracer.Trace(
          _CommIO.Tracer.CreateMessage(SourceName, hdlcFRMREx.Message, IOTraceData.Directions.None),
          IOTraceDataDefinition.Errors);
        _CommIO.Tracer.Trace(
          _CommIO.Tracer.CreateMessage(SourceName, Resources.SMLClient_SMLTransport_CloseHdlc, IOTraceData.Directions.None),
          IOTraceDataDefinition.Errors);

        try
        {
          // Closing the channel may fail after a reject; that failure is swallowed so the link
          // still gets closed.
          _Hdlc.CloseChannel();
        }
        catch { }
        _CommIO.CloseCommunication();

        throw new Exception(Resources.SMLTransport_ConnectionRejectedFromDevice);
      }
      catch (Exception ex)
      {
        try
        {
          // Errors while closing are ignored so the original exception is the one that propagates.
          _CommIO.CloseCommunication();
        }
        catch { }

        throw ex;
      }
    }

    /// <summary>
    /// V1 transmit sends the given bytes as they are; framing must already have been applied, for
    /// example with BuildTransferV1Message.
    /// </summary>
    public void TransmitV1(byte[] messageBytes)
    {
      _CommIO.Tracer.Trace(
        _CommIO.Tracer.CreateHexMessage(SourceName, messageBytes, IOTraceData.Directions.Out));

      _CommIO.Send(messageBytes);
    }

    public string ReceiveErrorMessage { get; private set; }

    /// <summary>
    /// Runs Receive on a worker thread; on any exception it stores the message in
    /// ReceiveErrorMessage and returns an empty array instead of throwing.
    /// </summary>
    public Task<byte[]> ReceiveAsync()
    {
      ReceiveErrorMessage = String.Empty;

      return Task.Run<byte[]>(() =>
      {
        try
        {
          return Receive();
        }
        catch (Exception ex)
        {
          ReceiveErrorMessage = ex.Message;
          return new byte[] { };
        }
      });
    }

    /// <summary>
    /// Synchronous HDLC receive with the same convention: errors give an empty array and a message
    /// in ReceiveErrorMessage.
    /// </summary>
    public byte[] ReceiveHdlc()
    {
      ReceiveErrorMessage = String.Empty;
      try
      {
        return ReceiveV1Hdlc();
      }
      catch (Exception ex)
      {
        ReceiveErrorMessage = ex.Message;
        return new byte[] { };
      }
    }

    public Task<byte[]> ReceiveHdlcAsync()
    {
      ReceiveErrorMessage = String.Empty;

      return Task.Run<byte[]>(() =>
      {
        try
        {
          return ReceiveV1Hdlc();
        }
        catch (Exception ex)
        {
          ReceiveErrorMessage = ex.Message;
          return new byte[] { };
        }
      });
    }


    /// <summary>
    /// Reads a V1-framed response through the HDLC channel, using _Hdlc.ReceiveResponse as the byte
    /// source of a new V1 receiver.
    /// </summary>
    public byte[] ReceiveV1Hdlc()
    {
      try
      {
        _V1Receiver = new SMLTransportRxV1(this.CommIO);
        return _V1Receiver.ReceiveV1(new SMLTransportRxV1Context.GetByteDelegate(_Hdlc.ReceiveResponse));
      }
      finally
      {
        // The finally block tears down the channel and link whether or not the receive succeeded,
        // ending the session opened by TransmitHdlc.
        _CommIO.Tracer.Trace(
          _CommIO.Tracer.CreateMessage(SourceName, Resources.SMLClient_SMLTransport_CloseHdlc, IOTraceData.Directions.None));
        _Hdlc.CloseChannel();
        _CommIO.CloseCommunication();
      }
    }

    /// <summary>
    /// Send transmit sequence including repetitions when transmitted bytes are not confirmed.
    /// </summary>
    private void TransmitV2(SMLTransportTxV2Context context)
    {
      // Counts complete file attempts, each starting again from the start block with the same file
      // number.
      int retries = 0;
      int blockNumber;
      ushort receivedCRC;
      bool isConfirmed = false;

      // REPETITIONS_OF_FILE_I

      do
      {
        // Block number 0 is used only by the start block; user blocks count from 1.
        blockNumber = 0;

        byte[] transferStartBlock = BuildTransferV2StartBlock(context.FileNumber, blockNumber, (ushort)context.TimeoutMS, (ushort)context.BlockSize);
        // The 32 matches a start response made of four 8-byte sequences, whose CRC sits at offset
        // 30.
        byte[] response = context.PutGetByteHandler(transferStartBlock, 32, context.TimeoutMS, false);
        blockNumber++;

        ushort computedCRC = CRC16.Compute(response, 0, response.Length - 2);
        receivedCRC = ExtractCRC(response, 30);

        // A valid answer has a matching CRC, the V2 start marker at offset 4, the response flag
        // 0x80 with block 0 at offset 5, and the file number being sent.
        if ((computedCRC == receivedCRC) && 
          (response[4] == ESC_V2) && 
          (response[5] == 0x80) && 
          (response[6] == context.FileNumber))
        {
          byte[] transTimeoutBytes = new byte[2];
          // The confirmed timeout is big-endian at offsets 14 and 15 (the third and fourth bytes
          // after the timeout marker at offset 12). The bytes are swapped into little-endian order
          // for ToUInt16.
          transTimeoutBytes[0] = response[15];
          transTimeoutBytes[1] = response[14];
          context.TimeoutMS = BitConverter.ToUInt16(transTimeoutBytes, 0);

          byte[] transBlockSizeBytes = new byte[2];
          // The confirmed block size is read the same way from offsets 22 and 23, after the
          // block-size marker at offset 20.
          transBlockSizeBytes[0] = response[23];
          transBlockSizeBytes[1] = response[22];
          context.BlockSize = BitConverter.ToUInt16(transBlockSizeBytes, 0);

          int currentBlockPosition = 0;
          // Subtracts the 8-byte start and 8-byte end sequences. For example, a confirmed block
          // size of 32 leaves 16 user bytes per block.
          int currentBlockSize = context.BlockSize - 16;
          int currentMessageSize = 0;
          // ESC runs are expanded before splitting, so block sizes are measured on the escaped
          // data.
          byte[] expandedData = ExpandESCSequences(context.MessageBytes);
          int nakRetries = 0;
          bool isLastBlock = false;

          while (currentBlockPosition < expandedData.Length)
          {
            // For example, 40 escaped bytes with 16 per block give blocks of 16, 16 and 8; only
            // the third is flagged as last.
            currentMessageSize = Math.Min((expandedData.Length - currentBlockPosition), currentBlockSize);
            isLastBlock = (currentBlockPosition + currentMessageSize) == expandedData.Length;

            byte[] transferUserDataBlock = BuildTransferV2UserBlock(context.FileNumber, blockNumber, expandedData, currentBlockPosition, currentMessageSize, isLastBlock);
            // Each user block is answered by a 16-byte response (start and end sequences only),
            // whose CRC sits at offset 14.
            response = context.PutGetByteHandler(transferUserDataBlock, 16, context.TimeoutMS, false);

            computedCRC = CRC16.Compute(response, 0, response.Length - 2);
            receivedCRC = ExtractCRC(response, 14);

            if ((computedCRC == receivedCRC)
              && (response[4] == ESC_V2)
              && (response[6] == context.FileNumber))
            {
              // An acknowledgement echoes the block number with the response flag 0x80, plus 0x40
              // for the last block; block 3 sent as last expects 0xC3.
              byte responseCmd = (byte)((byte)blockNumber | 0x80);
              if (isLastBlock) responseCmd |= 0x40;

              // A receiver that rejects a block answers with the previous block number, which
              // fails this test. The same block is then resent until NAKRepetitionsMax consecutive
              // rejections end the attempt.
              if (response[5] == responseCmd)
              {
                currentBlockPosition += currentMessageSize;
                blockNumber = IncrementBlockNumber(blockNumber);
                nakRetries = 0;
              }
              else
              {
                // Breaking here leaves currentBlockPosition short of the end, so this attempt
                // counts as failed and the outer loop may restart the file.
                if (++nakRetries >= this.NAKRepetitionsMax) break; // break: NAKRepetitionsMax exceeded
              }
            }
            else break; // break: crc wrong
          }

          // Success means every expanded byte was acknowledged; any break above leaves the
          // position short.
          if (currentBlockPosition == expandedData.Length) // check if file was sucessfully transferred
          {
            isConfirmed = true;
          }
        }

      } while (!isConfirmed && ++retries < this.FileIRepetitionsMax); // loop: REPETITIONS_OF_FILE_I_V2

      // Callers learn the outcome only through this flag; no exception is thrown for an
      // unconfirmed file.
      context.FileTransferSuccessfullyCompleted = isConfirmed;
    }

    /// <summary>
    /// Polls the context's byte source until the last block is received or about
    /// ProtocolTimeoutDefault milliseconds of 20 ms pauses have passed. Each buffer is fed through
    /// the same state machine as ReceiveV2FromHandler.
    /// </summary>
    private void ReceiveV2(SMLTransportRxV2Context context)
    {
      long timeoutCounter = this.ProtocolTimeoutDefault;

      while (!context.LastBlockReceived && timeoutCounter > 0)
      {
        byte[] readBuffer = context.GetByteHandler();
        foreach (byte b in readBuffer)
        {
          if (!context.ConfirmationCompleted && !context.LastBlockReceived)
          {
            // Break stops parsing the current buffer once a step completes; the next iteration
            // reads a new buffer.
            if (ReceiveV2StartConfirmation(b, context)) break;
          }
          else if (context.ConfirmationCompleted && !context.LastBlockReceived)
          {
            if (ReceiveV2UserDataBlock(b, context)) break;
          }
          else
          {
            throw new ApplicationException("Invalid transport layer state");
          }
          context.IncOrResetEscCounter(b);
        }
        // The sleep is counted against the budget even when data arrived, so the limit is a number
        // of polls rather than idle time.
        System.Threading.Thread.Sleep(20);
        timeoutCounter -= 20;
      }

      // Completion is judged only by the last-block flag; a partly received message ends in a
      // timeout.
      if (!context.LastBlockReceived)
      {
        throw new TimeoutException("Timeout occured while receiving-v2");
      }

    }

    /// <summary>
    /// Builds a start block with file 0, a 5000 ms timeout and block size 32, then two user blocks,
    /// and feeds them through the receive state machine. It returns what ends up in the message
    /// buffer. The test data is given in already-escaped form: each run of eight ESC stands for
    /// four data ESC bytes.
    /// </summary>
    public byte[] ReceiveV2Test()
    {
      SMLTransportRxV2Context context = new SMLTransportRxV2Context();
      byte[] rxTestBytes = BuildTransferV2StartBlock(0, 0, 5000, 32);
      ReceiveV2Test(rxTestBytes, context);

      byte[] testData = new byte[] { ESC, ESC, ESC, ESC, ESC, ESC, ESC, ESC, 0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08 };
      rxTestBytes = BuildTransferV2UserBlock(0, 1, testData, 0, 16, false);
      ReceiveV2Test(rxTestBytes, context);

      testData = new byte[] { ESC, ESC, ESC, ESC, ESC, ESC, ESC, ESC };
      rxTestBytes = BuildTransferV2UserBlock(0, 2, testData, 0, testData.Length, true);
      ReceiveV2Test(rxTestBytes, context);

      return context.MessageBuffer.ToArray();
    }

    /// <summary>
    /// Same per-byte dispatch as ReceiveV2FromHandler, used to push the built test blocks through
    /// the receiver.
    /// </summary>
    void ReceiveV2Test(byte[] buffer, SMLTransportRxV2Context context)
    {
      foreach (byte b in buffer)
      {
        if (!context.ConfirmationCompleted && !context.LastBlockReceived)
        {
          if (ReceiveV2StartConfirmation(b, context)) return;
        }
        else if (context.ConfirmationCompleted && !context.LastBlockReceived)
        {
          if (ReceiveV2UserDataBlock(b, context)) return;
        }
        else
        {
          throw new ApplicationException("Invalid transport layer state");
        }
        context.IncOrResetEscCounter(b);
      }
    }

    /// <summary>
    /// Parses a V2 start block byte by byte, through the start, timeout, block-size and end
    /// sequences in that order. Once all four sequences are read and the CRC matches, it sends a
    /// confirmation through PutByteHandler. It returns true from then on.
    /// </summary>
    bool ReceiveV2StartConfirmation(byte b, SMLTransportRxV2Context context)
    {
      // With both counters at zero a new sequence is starting, so the running CRC begins afresh.
      if ((context.EscByteCounter == 0) && (context.EscV2ByteCounter == 0))
      {
        context.CRC.Reset();
      }

      // The CRC takes in every byte up to and including the fill count: ESC_END is seen with the
      // counter at 0 and the fill byte at 1. The two checksum bytes, seen at 2 and 3, are
      // excluded, matching the builders, which compute over all but the last two bytes.
      if (context.EscEndByteCounter < 2)
      {
        context.CRC.ComputeByte(b);
      }

      // looking for escape sequence
      if (context.EscByteCounter == 4)
      {
        // transport v2 sequence
        if (context.EscV2ByteCounter < 4)
        {
          if (context.EscV2ByteCounter == 0)
          {
            if (b == SMLTransport.ESC_V2)
            {
              context.EscV2ByteCounter++;
            }
            else context.ErrorReset("Wrong ESC sequence. Transport V2 start ESC sequence expected");
          }
          else
          {
            context.EscV2ByteCounter++;

            if (context.EscV2ByteCounter == 2)
            {
              // The start block must carry block number 0; user blocks are then expected to count
              // from 1.
              if (b == 0)
              {
                context.CurrentBlockNumber = b;
              }
              else context.ErrorReset(String.Format("Block number in transport V2 start ESC sequence must be 0, current '0x{0:X2}'", b));
            }
            else if (context.EscV2ByteCounter == 3)
            {
              context.FileNumber = b;
            }
            else if (context.EscV2ByteCounter == 4)
            {
              if (b != ESC_V1) context.ErrorReset(String.Format("VV byte in transport V2 start ESC sequence must be 0x01, current '0x{0:X2}'", b));
              context.PreResetEscCounter();
            }
          }
        }

        // transport v2 timeout sequence
        else if (context.EscTimeoutByteCounter < 4)
        {
          if (context.EscTimeoutByteCounter == 0)
          {
            if (b == ESC_TIMEOUT)
            {
              context.EscTimeoutByteCounter++;
            }
            else context.ErrorReset("Wrong ESC sequence. Transport V2 timeout ESC sequence expected");

          }
          else
          {
            context.EscTimeoutByteCounter++;
            if (context.EscTimeoutByteCounter == 2)
            {
              if (b != 0) context.ErrorReset(String.Format("Byte 2 in transport V2 timeout ESC sequence must be 0x00, current '0x{0:X2}'", b));
            }
            else if (context.EscTimeoutByteCounter == 3)
            {
              // The timeout arrives big-endian; storing the high byte at index 1 and the low at
              // index 0 lets ToUInt16 decode it on a little-endian machine. For example, 13 88
              // becomes 5000.
              context.ProposedTimeout[1] = b;
            }
            else if (context.EscTimeoutByteCounter == 4)
            {
              context.ProposedTimeout[0] = b;
              context.TimeoutMS = BitConverter.ToUInt16(context.ProposedTimeout, 0);
              context.PreResetEscCounter();
            }
          }
        }

        // transport v2 block size sequence
        else if (context.EscBlockSizeByteCounter < 4)
        {
          if (context.EscBlockSizeByteCounter == 0)
          {
            if (b == ESC_BLOCKSIZE)
            {
              context.EscBlockSizeByteCounter++;
            }
            else context.ErrorReset("Wrong ESC sequence. Transport V2 block size ESC sequence expected");
          }
          else
          {
            context.EscBlockSizeByteCounter++;
            if (context.EscBlockSizeByteCounter == 2)
            {
              if (b != 0) context.ErrorReset(String.Format("Byte 2 in transport V2 block size ESC sequence must be 0x00, current '0x{0:X2}'", b));
            }
            else if (context.EscBlockSizeByteCounter == 3)
            {
              context.ProposedBlockSize[1] = b;
            }
            else if (context.EscBlockSizeByteCounter == 4)
            {
              context.ProposedBlockSize[0] = b;
              context.BlockSize = BitConverter.ToUInt16(context.ProposedBlockSize, 0);
              context.PreResetEscCounter();
            }
          }
        }

        // transport v2 end sequence

        else if (context.EscEndByteCounter < 4)
        {
          if (context.EscEndByteCounter == 0)
          {
            if (b == ESC_END)
            {
              context.EscEndByteCounter++;
            }
            else context.ErrorReset("Wrong ESC sequence. Transport V2 end ESC sequence expected");
          }
          else
          {
            context.EscEndByteCounter++;
            if (context.EscEndByteCounter == 2)
            {
              context.ProtocollFillBytes = b;
            }
            else if (context.EscEndByteCounter == 3)
            {
              context.CheckSum[1] = b;
            }
            else if (context.EscEndByteCounter == 4)
            {
              context.CheckSum[0] = b;
              var crc = BitConverter.ToUInt16(context.CheckSum, 0);
              var calcedCRC = context.CRC.ComputeEnd();

              // Only a correct checksum is confirmed. A wrong one resets the parser through
              // ErrorReset and sends nothing, so the sender eventually repeats the start block.
              if (crc == calcedCRC)
              {
                // send response
                byte[] response = BuildTransferV2StartResponseBlock(context.FileNumber, 0, (ushort)context.TimeoutMS, (ushort)context.BlockSize);
                if (context.PutByteHandler != null) { context.PutByteHandler(response); }
                context.ConfirmationCompleted = true;
                context.ResetForConfirmed();
              }
              else context.ErrorReset("Checksum is wrong");
            }
          }
        }
      }

      return context.ConfirmationCompleted;
    }

    /// <summary>
    /// Parses one byte of a user-data block. It checks the header (ESC x4, 02, block byte, file
    /// number, 01), then appends every following byte to MessageBuffer. Escaped ESC runs and the
    /// end sequence are stripped back out of MessageBuffer. It returns true only when a block
    /// passes its CRC check and has been acknowledged.
    /// </summary>
    bool ReceiveV2UserDataBlock(byte b, SMLTransportRxV2Context context)
    {
      bool result = false;

      if (context.EscEndByteCounter < 2)
      {
        context.CRC.ComputeByte(b);
      }

      // Each block has to open with four ESC bytes; anything else restarts the parser.
      if ((context.EscByteCounter < 4) && (context.EscV2ByteCounter == 0))
      {
        if (b != ESC) context.ErrorReset("ESC sequence expected");
      }
      else if (context.EscV2ByteCounter < 4)
      {
        if (context.EscV2ByteCounter == 0)
        {
          if (b == ESC_V2)
          {
            context.EscV2ByteCounter++;
          }
          else context.ErrorReset("Wrong ESC sequence. Transport V2 start ESC sequence expected");
        }
        else
        {
          context.EscV2ByteCounter++;

          if (context.EscV2ByteCounter == 2)
          {
            // Clears the response flag 0x80 and the last-block flag 0x40, leaving the 6-bit block
            // number.
            int receivedBlockNumber = b & ~0x80;
            receivedBlockNumber = receivedBlockNumber & ~0x40;

            // Blocks must arrive in sequence. Since the start block left the current number at 0,
            // the first user block must be 1, and after 63 the next is 1 again.
            if (receivedBlockNumber == IncrementBlockNumber(context.CurrentBlockNumber))
            {
              context.LastBlockNumber = context.CurrentBlockNumber;
              context.CurrentBlockNumber = receivedBlockNumber;

              // last block command
              context.IsLastBlock = ((b & 0x40) == 0x40);
            }
            else context.ErrorReset(
              String.Format("Wrong block number received. Expected '{0}', current '{1}'", IncrementBlockNumber(context.CurrentBlockNumber), receivedBlockNumber));
          }
          else if (context.EscV2ByteCounter == 3)
          {
            if (b != context.FileNumber)
              context.ErrorReset(
                String.Format("Wrong file number received. Expected '{0}', current '{1}'", context.FileNumber, b));
          }
          else if (context.EscV2ByteCounter == 4)
          {
            if (b == ESC_V1) context.PreResetEscCounter();
            else context.ErrorReset(String.Format("VV byte in transport V2 start ESC sequence must be 0x01, current '0x{0:X2}'", b));
          }
        }
      }

      else
      {
        // Bytes are appended before their meaning is known; escape doubles and the end sequence
        // are removed afterwards.
        context.MessageBuffer.Add(b);

        if (context.EscByteCounter == 4)
        {
          // A fifth ESC after four started an escaped run. Once four extra ESC have followed, the
          // duplicate four are dropped, so eight ESC in the stream become four in the message.
          if (context.EscEscByteCounter > 0)
          {
            if (b == ESC) context.EscEscByteCounter++;
            else context.ErrorReset("Wrong byte in user data ESC sequence)");

            if (context.EscEscByteCounter == 4)
            {
              context.MessageBuffer.RemoveRange(context.MessageBuffer.Count - 4, 4);
              context.EscEscByteCounter = 0;
              context.PreResetEscCounter();
            }
          }
          else if (context.EscEndByteCounter > 0)
          {
            context.EscEndByteCounter++;
            if (context.EscEndByteCounter == 2)
            {
              context.ProtocollFillBytes = b;
            }
            else if (context.EscEndByteCounter == 3)
            {
              context.CheckSum[1] = b;
            }
            else if (context.EscEndByteCounter == 4)
            {
              // Removes the 8-byte end sequence and the fill bytes in front of it from the
              // message. For example, 2 fill bytes remove the last 10 buffered bytes.
              context.MessageBuffer.RemoveRange(context.MessageBuffer.Count - (8 + context.ProtocollFillBytes), 8 + context.ProtocollFillBytes);

              context.CheckSum[0] = b;
              var crc = BitConverter.ToUInt16(context.CheckSum, 0);
              var calcedCRC = context.CRC.ComputeEnd();

              if (crc != calcedCRC)
              {
                // wrong crc received
                // send NAK response
                byte[] response = BuildTransferV2UserResponseBlock(context.FileNumber, context.LastBlockNumber, context.IsLastBlock);
                if (context.PutByteHandler != null) { context.PutByteHandler(response); }

                // remove last insert block bytes from message buffer
                context.ResetMessageBufferToBlockStartValue();
              }
              else
              {
                // send ACK response
                byte[] response = BuildTransferV2UserResponseBlock(context.FileNumber, context.CurrentBlockNumber, context.IsLastBlock);
                if (context.PutByteHandler != null) { context.PutByteHandler(response); }

                // set lastblockreceiced true when last block was set in las received block
                context.LastBlockReceived = context.IsLastBlock;
                result = true;
              }

              // Runs after both the rejection and the acceptance so the parser is ready for the
              // next block header.
              context.ResetForNextBlock();

            }
          }
          else
          {
            // After four data ESC bytes, only another ESC (escaped run) or ESC_END (end of block)
            // is valid.
            if (b == ESC) context.EscEscByteCounter++;
            else if (b == ESC_END) context.EscEndByteCounter++;
            else context.ErrorReset("Unexpected ESC sequence");
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Cycles through 1..255 and then 0; the first call after construction returns 1.
    /// </summary>
    int IncrementFileNumber()
    {
      int result = _CurrentFileNumber + 1;
      if (result > 0xff) result = 0;
      _CurrentFileNumber = result;
      return result;
    }

    /// <summary>
    /// Block numbers use only the low 6 bits because 0x80 and 0x40 are flags. After 0x3F the count
    /// wraps to 1, so 0 appears only in the start block.
    /// </summary>
    int IncrementBlockNumber(int blockNumber)
    {
      blockNumber++;
      if (blockNumber > 0x3f) blockNumber = 0x01;
      return blockNumber;
    }

    /// <summary>
    /// A start block is four 8-byte sequences (start, timeout, block size, end), 32 bytes in all.
    /// The last two bytes are then replaced by the CRC.
    /// </summary>
    byte[] BuildTransferV2StartBlock(int fileNumber, int blockNumber, ushort proposedTimeout, ushort proposedBlockSize)
    {
      var retVal = new List<byte>();

      retVal.AddRange(TransferV2StartSequence(true, (byte)fileNumber, (byte)blockNumber, false));
      retVal.AddRange(TransferV2TimeoutSequence(proposedTimeout));
      retVal.AddRange(TransferV2BlockSizeSequence(proposedBlockSize));
      retVal.AddRange(TransferV2EndSequence(0));

      // The CRC covers everything except its own two placeholder bytes and is written high byte
      // first.
      var crc = CRC16.Compute(retVal.ToArray(), 0, retVal.Count - 2);
      var crcBytes = BitConverter.GetBytes(crc);
      retVal[retVal.Count - 2] = crcBytes[1];
      retVal[retVal.Count - 1] = crcBytes[0];

      return retVal.ToArray();
    }

    /// <summary>
    /// Same layout as the start block, but with the response flag set in the block byte; used by
    /// the receiver to confirm the negotiated values.
    /// </summary>
    byte[] BuildTransferV2StartResponseBlock(int fileNumber, int blockNumber, ushort confirmedTimeout, ushort confirmedBlockSize)
    {
      var retVal = new List<byte>();

      retVal.AddRange(TransferV2StartSequence(false, (byte)fileNumber, (byte)blockNumber, false));
      retVal.AddRange(TransferV2TimeoutSequence(confirmedTimeout));
      retVal.AddRange(TransferV2BlockSizeSequence(confirmedBlockSize));
      retVal.AddRange(TransferV2EndSequence(0));

      var crc = CRC16.Compute(retVal.ToArray(), 0, retVal.Count - 2);
      var crcBytes = BitConverter.GetBytes(crc);
      retVal[retVal.Count - 2] = crcBytes[1];
      retVal[retVal.Count - 1] = crcBytes[0];

      return retVal.ToArray();
    }

    /// <summary>
    /// Wraps a slice of already-escaped user data between a start sequence and an end sequence with
    /// a fill count of 0. The result is userDataCount + 16 bytes.
    /// </summary>
    byte[] BuildTransferV2UserBlock(int fileNumber, int blockNumber, byte[] userData, int userDataPosition, int userDataCount, bool lastBlock)
    {
      var retVal = new List<byte>();

      retVal.AddRange(TransferV2StartSequence(true, (byte)fileNumber, (byte)blockNumber, lastBlock));
      for (int i = userDataPosition; i < userDataPosition + userDataCount; i++)
      {
        retVal.Add(userData[i]);
      }
      retVal.AddRange(TransferV2EndSequence(0));

      var crc = CRC16.Compute(retVal.ToArray(), 0, retVal.Count - 2);
      var crcBytes = BitConverter.GetBytes(crc);
      retVal[retVal.Count - 2] = crcBytes[1];
      retVal[retVal.Count - 1] = crcBytes[0];

      return retVal.ToArray();
    }

    /// <summary>
    /// An acknowledgement or rejection block: just the start and end sequences, 16 bytes, with the
    /// response flag set.
    /// </summary>
    byte[] BuildTransferV2UserResponseBlock(int fileNumber, int blockNumber, bool lastBlock)
    {
      var retVal = new List<byte>();

      retVal.AddRange(TransferV2StartSequence(false, (byte)fileNumber, (byte)blockNumber, lastBlock));
      retVal.AddRange(TransferV2EndSequence(0));

      var crc = CRC16.Compute(retVal.ToArray(), 0, retVal.Count - 2);
      var crcBytes = BitConverter.GetBytes(crc);
      retVal[retVal.Count - 2] = crcBytes[1];
      retVal[retVal.Count - 1] = crcBytes[0];

      return retVal.ToArray();
    }

    byte[] TransferV2StartSequence(bool isTxBlock, byte fileNumber, byte blockNumber, bool isLastBlock)
    {
      // Block 3 with both flags gives 0x03 | 0x80 | 0x40 = 0xC3; a sender block has bit 0x80
      // clear.
      byte blockByte = blockNumber;
      blockByte |= (byte)((isTxBlock) ? 0x00 : 0x80);
      blockByte |= (byte)((isLastBlock) ? 0x40 : 0x00);

      return new byte[] { ESC, ESC, ESC, ESC, ESC_V2, blockByte, fileNumber, ESC_V1 };
    }

    byte[] TransferV2TimeoutSequence(ushort proposedTimeout)
    {
      var timeoutBytes = BitConverter.GetBytes(proposedTimeout);
      // Writes the value high byte first; on little-endian machines GetBytes puts the high byte at
      // index 1.
      return new byte[] { ESC, ESC, ESC, ESC, ESC_TIMEOUT, 0x00, timeoutBytes[1], timeoutBytes[0] };
    }

    byte[] TransferV2BlockSizeSequence(ushort proposedBlockSize)
    {
      var blockSizeBytes = BitConverter.GetBytes(proposedBlockSize);
      return new byte[] { ESC, ESC, ESC, ESC, ESC_BLOCKSIZE, 0x00, blockSizeBytes[1], blockSizeBytes[0] };
    }

    byte[] TransferV2EndSequence(byte fillBytes)
    {
      // The two 0xFF bytes are placeholders that the block builders overwrite with the CRC.
      return new byte[] { ESC, ESC, ESC, ESC, ESC_END, fillBytes, 0xFF, 0xFF };
    }

    /// <summary>
    /// Reads a big-endian CRC at the given offset, swapping it into the order ToUInt16 expects on
    /// little-endian machines.
    /// </summary>
    ushort ExtractCRC(byte[] buffer, int crcPosition)
    {
      return BitConverter.ToUInt16(
        new byte[] { buffer[crcPosition + 1], buffer[crcPosition] }
        , 0);
    }

    /// <summary>
    /// Applies the same ESC escaping as BuildTransferV1Message without any framing. After every
    /// fourth consecutive ESC, four more are inserted; five ESC in a row become nine.
    /// </summary>
    byte[] ExpandESCSequences(byte[] bytes)
    {
      var retVal = new List<byte>();

      int escCounter = 0;

      // add message bytes
      foreach (var b in bytes)
      {
        retVal.Add(b);
        if (b == ESC)
        {
          escCounter++;
        }
        else
        {
          escCounter = 0;
        }

        // The counter resets after insertion, so eight input ESC give two separate insertions and
        // 16 output bytes.
        if (escCounter == 4)
        {
          Add4Bytes(retVal, ESC);
          escCounter = 0;
        }
      }

      return retVal.ToArray();
    }

    private void Add4Bytes(List<byte> list, byte b)
    {
      for (int i = 0; i < 4; i++)
      {
        list.Add(b);
      }
    }

    private void AddBytes(List<byte> list, byte b, int count)
    {
      for (int i = 0; i < count; i++)
      {
        list.Add(b);
      }
    }
  }
}
