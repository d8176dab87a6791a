// Stand-in for the electricity meter that SMLTerminal17 talks to: its SML side, played with
// DriverSML's own codec (V1 transport framing, SML_File, SMLTF, HdlcCS). It answers V1-framed SML
// files, plain or inside HDLC (UI -> UI, SNRM -> UA, I -> one I-frame with the whole reply,
// DISC -> UA), from the values it was started with and those it was sent; in push mode it also
// sends a GetList.Res of its values at an interval.

#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Hdlc.Frames;
using Ralvenor.Fennedor.Drivers.SML.Msg.Models;

#endregion

namespace MeterStandIn
{
    /// <summary>
    /// The meter's SML application and link layer. Values are kept by key "PATH[@ATTR][/CHILD]...":
    /// the parameter tree path entries in hex joined by '/', the attribute in hex if one is given,
    /// then the names of tree children below it.
    /// </summary>
    public class SmlMeter
    {
        #region Const

        /// <summary> Attention numbers (SML 1.04 table 16) </summary>
        private const string AttentionOk = "8181C7C7FD00";
        private const string AttentionNotReadable = "8181C7C7FE06";
        private const string AttentionUnexpectedMessage = "8181C7C7FE0D";

        /// <summary> HDLC address of the stand-in </summary>
        private const int HdlcAddress = 0x10;

        private const byte HdlcFlag = 0x7E;
        private const byte HdlcPFbit = 0x10;

        #endregion

        #region Fields

        private readonly TextWriter _Log;
        /// <summary> Server id of the stand-in (no vendor prefix) </summary>
        private static readonly byte[] _ServerId = Convert.FromHexString("0A0153544E0000000001");
        private readonly int _PushMs;
        private readonly Stopwatch _Uptime = Stopwatch.StartNew();
        private readonly SMLTransport _Transport = new SMLTransport();

        /// <summary> Stored values by key, in the order first stored </summary>
        private readonly Dictionary<string, SMLProcParValue> _Values = new Dictionary<string, SMLProcParValue>();
        private readonly List<string> _Keys = new List<string>();

        /// <summary> Send sequence number of the HDLC connection, reset by SNRM </summary>
        private int _HdlcSSS;
        private int _PushCount;

        #endregion

        #region Constructor

        /// <summary>
        /// Options: --value KEY=TYPE:VALUE (repeatable), --values FILE (one such assignment a
        /// line, '#' starts a comment), --push MS.
        /// </summary>
        public SmlMeter(Options options, TextWriter log)
        {
            _Log = log;
            _PushMs = options.GetInt("push");

            string file = options.Get("values");
            if (file != null)
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string text = line.Trim();
                    if (text.Length > 0 && !text.StartsWith("#"))
                        StoreAssignment(text);
                }
            }
            foreach (string assignment in options.GetAll("value"))
            {
                StoreAssignment(assignment);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Answers every request that arrives on the line, and pushes if asked to, until the line
        /// closes or the token is cancelled.
        /// </summary>
        public void Serve(Line line, CancellationToken token)
        {
            var v1 = new V1Reader(_Log);
            List<byte> hdlcFrame = null;
            long nextPush = _Uptime.ElapsedMilliseconds + _PushMs;

            while (!token.IsCancellationRequested && line.IsOpen)
            {
                if (_PushMs > 0 && _Uptime.ElapsedMilliseconds >= nextPush)
                {
                    line.Write(_Transport.BuildTransferV1Message(BuildPushFile()));
                    nextPush += _PushMs;
                }

                foreach (byte b in line.Read())
                {
                    if (hdlcFrame != null)
                    {
                        hdlcFrame.Add(b);
                        // Format A0|len>>8, len: len counts the bytes between the two flags.
                        if (hdlcFrame.Count >= 3 && hdlcFrame.Count == (((hdlcFrame[1] & 0x07) << 8) | hdlcFrame[2]) + 2)
                        {
                            AnswerHdlc(hdlcFrame.ToArray(), line);
                            hdlcFrame = null;
                        }
                    }
                    else if (b == HdlcFlag && !v1.InFrame)
                    {
                        hdlcFrame = new List<byte>() { b };
                    }
                    else
                    {
                        byte[] request = v1.Add(b);
                        if (request != null)
                        {
                            byte[] reply = Answer(request);
                            if (reply != null)
                                line.Write(_Transport.BuildTransferV1Message(reply));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes an SML file and encodes the answer to each of its messages, with the request's
        /// transaction id; null if the file does not decode.
        /// </summary>
        public byte[] Answer(byte[] smlFile)
        {
            var request = new SML_File();
            try
            {
                request.Decode(new MemoryStream(smlFile));
            }
            catch (Exception ex)
            {
                _Log.WriteLine("request does not decode: " + ex.Message);
                return null;
            }

            var replies = new List<SML_Message>();
            foreach (SML_Message message in request.SmlMessages)
            {
                SMLMessage data = SMLTF.ToDataMessage(message);
                var reply = new SMLMessage()
                {
                    transactionId = data.transactionId,
                    groupNo = data.groupNo ?? 0,
                    abortOnError = 0,
                    Item = AnswerItem(data.Item),
                };
                _Log.WriteLine(string.Format("{0}: {1} -> {2}", Encoding.Latin1.GetString(data.transactionId ?? new byte[0]),
                    data.Item == null ? "?" : data.Item.GetType().Name, reply.Item.GetType().Name));
                replies.Add(SMLTF.ToSMLMessage(reply));
            }
            return new SML_File(replies).Encode().ToArray();
        }

        #endregion

        #region SML application

        private object AnswerItem(object request)
        {
            if (request is SMLPublicOpenReq)
            {
                var open = (SMLPublicOpenReq)request;
                return new SMLPublicOpenRes() { clientId = open.clientId, reqFileId = open.reqFileId, serverId = _ServerId };
            }
            if (request is SMLGetProcParameterReq)
            {
                var get = (SMLGetProcParameterReq)request;
                string path = PathKey(get.parameterTreePath);
                string attribute = (get.attribute == null || get.attribute.Length == 0) ? "" : "@" + Convert.ToHexString(get.attribute);
                SMLTree tree = BuildTree(path + attribute);
                if (tree == null)
                    return Attention(AttentionNotReadable, "nothing stored for " + path + attribute);
                return new SMLGetProcParameterRes() { serverId = _ServerId, parameterTreePath = get.parameterTreePath, parameterTree = tree };
            }
            if (request is SMLSetProcParameterReq)
            {
                var set = (SMLSetProcParameterReq)request;
                string path = PathKey(set.parameterTreePath);
                // A tree root named other than the path's last entry names an attribute below it
                // (as a COSEM attribute descriptor does); a GetProcParameter with that attribute
                // reads it back.
                string root = Convert.ToHexString(set.parameterTree.parameterName);
                if (root != Convert.ToHexString(LastEntry(path)))
                    path += "@" + root;
                StoreTree(path, set.parameterTree);
                return Attention(AttentionOk, null);
            }
            if (request is SMLGetListReq)
            {
                var list = (SMLGetListReq)request;
                return BuildList(list.clientId, list.listName);
            }
            if (request is SMLPublicCloseReq)
            {
                return new SMLPublicCloseRes();
            }
            return Attention(AttentionUnexpectedMessage, "not supported");
        }

        private SMLAttentionRes Attention(string number, string message)
        {
            return new SMLAttentionRes() { serverId = _ServerId, attentionNo = Convert.FromHexString(number), attentionMsg = message };
        }

        /// <summary>
        /// The tree for a key: the value stored for it, with the values stored one level below it
        /// (key/NAME) as children; null if there is neither.
        /// </summary>
        private SMLTree BuildTree(string key)
        {
            SMLProcParValue value;
            _Values.TryGetValue(key, out value);

            var children = new List<SMLTree>();
            foreach (string childKey in _Keys)
            {
                if (childKey.StartsWith(key + "/") && childKey.IndexOf('/', key.Length + 1) < 0)
                    children.Add(BuildTree(childKey));
            }
            if (value == null && children.Count == 0)
                return null;

            return new SMLTree()
            {
                parameterName = LastEntry(key),
                parameterValue = value,
                child_List = children.Count > 0 ? children.ToArray() : null,
            };
        }

        /// <summary>
        /// GetList.Res of every stored single value (keys without attribute), named by the last
        /// path entry.
        /// </summary>
        private SMLGetListRes BuildList(byte[] clientId, byte[] listName)
        {
            var entries = new List<SMLListEntry>();
            foreach (string key in _Keys)
            {
                var value = _Values[key].Item as SMLProcParValueSmlValue;
                if (key.IndexOf('@') >= 0 || value == null || value.Item == null)
                    continue;
                var entry = new SMLListEntry() { objName = LastEntry(key) };
                entry.SetImplValueChoice(value.Item);
                entries.Add(entry);
            }
            return new SMLGetListRes()
            {
                clientId = clientId,
                serverId = _ServerId,
                listName = listName,
                actSensorTime = new SMLTime((uint)(_Uptime.ElapsedMilliseconds / 1000)),
                valList = entries.ToArray(),
            };
        }

        /// <summary>
        /// One push file: OpenRes, GetListRes of the stored values, CloseRes, with the meter's own
        /// transaction ids.
        /// </summary>
        private byte[] BuildPushFile()
        {
            _PushCount++;
            string prefix = "P" + _PushCount.ToString("00000");
            var items = new object[]
            {
                new SMLPublicOpenRes() { reqFileId = Encoding.Latin1.GetBytes(prefix), serverId = _ServerId },
                BuildList(null, null),
                new SMLPublicCloseRes(),
            };
            var messages = new List<SML_Message>();
            for (int i = 0; i < items.Length; i++)
            {
                messages.Add(SMLTF.ToSMLMessage(new SMLMessage()
                {
                    transactionId = Encoding.Latin1.GetBytes(prefix + "-" + (i + 1)),
                    groupNo = 0,
                    abortOnError = 0,
                    Item = items[i],
                }));
            }
            _Log.WriteLine(prefix + ": pushed GetList.Res");
            return new SML_File(messages).Encode().ToArray();
        }

        #endregion

        #region Values

        /// <summary>
        /// KEY=TYPE:VALUE, e.g. 0100010800FF=u64:1234 or 8181C78203FF=str:STANDIN.
        /// </summary>
        private void StoreAssignment(string assignment)
        {
            int eq = assignment.IndexOf('=');
            int colon = assignment.IndexOf(':', eq + 1);
            if (eq <= 0 || colon < 0)
                throw new ArgumentException("value '" + assignment + "' is not KEY=TYPE:VALUE");

            string key = assignment.Substring(0, eq).Trim().ToUpperInvariant();
            object value = ParseTyped(assignment.Substring(eq + 1, colon - eq - 1).Trim(), assignment.Substring(colon + 1));
            Store(key, new SMLProcParValue(new SMLProcParValueSmlValue() { Item = value }));
        }

        private static object ParseTyped(string type, string text)
        {
            switch (type)
            {
                case "bool": return bool.Parse(text);
                case "hex": return Convert.FromHexString(text);
                case "str": return Encoding.Latin1.GetBytes(text);
                case "i8": return sbyte.Parse(text);
                case "i16": return short.Parse(text);
                case "i32": return int.Parse(text);
                case "i64": return long.Parse(text);
                case "u8": return byte.Parse(text);
                case "u16": return ushort.Parse(text);
                case "u32": return uint.Parse(text);
                case "u64": return ulong.Parse(text);
                default: throw new ArgumentException("unknown value type '" + type + "'");
            }
        }

        /// <summary>
        /// Stores the tree's value at path and each child's below path/childName.
        /// </summary>
        private void StoreTree(string path, SMLTree tree)
        {
            if (tree.parameterValue != null)
                Store(path, tree.parameterValue);
            if (tree.child_List != null)
            {
                foreach (SMLTree child in tree.child_List)
                {
                    StoreTree(path + "/" + Convert.ToHexString(child.parameterName), child);
                }
            }
        }

        private void Store(string key, SMLProcParValue value)
        {
            if (!_Values.ContainsKey(key))
                _Keys.Add(key);
            _Values[key] = value;
            var single = value.Item as SMLProcParValueSmlValue;
            object shown = single == null ? value.Item : single.Item;
            _Log.WriteLine("stored " + key + " = " + (shown is byte[] ? Convert.ToHexString((byte[])shown) : shown));
        }

        private static string PathKey(byte[][] path)
        {
            var entries = new List<string>();
            foreach (byte[] entry in path)
            {
                entries.Add(Convert.ToHexString(entry));
            }
            return string.Join("/", entries);
        }

        /// <summary>
        /// The last path entry of a key, e.g. C for A/B@D/C and B for A/B@D.
        /// </summary>
        private static byte[] LastEntry(string key)
        {
            string entry = key.Substring(key.LastIndexOf('/') + 1);
            int at = entry.IndexOf('@');
            return Convert.FromHexString(at < 0 ? entry : entry.Substring(0, at));
        }

        #endregion

        #region HDLC

        /// <summary>
        /// Answers one HDLC frame from the client (flags included); frames with a wrong HCS/FCS
        /// or for another address are dropped.
        /// </summary>
        private void AnswerHdlc(byte[] frame, Line line)
        {
            int length = frame.Length;
            bool hasInfo = length > 11;
            if (frame[length - 1] != HdlcFlag
                || HdlcCS.Calculate(0xFFFF, frame, 1, 7) != (frame[8] | (frame[9] << 8))
                || (hasInfo && HdlcCS.Calculate(0xFFFF, frame, 1, length - 4) != (frame[length - 3] | (frame[length - 2] << 8))))
            {
                _Log.WriteLine("HDLC frame dropped: checksum");
                return;
            }

            int dstAddress = frame[3] >> 1;
            if (dstAddress != HdlcAddress && dstAddress != HdlcFrmAdr.ConstBroadcastAddr)
                return;

            // Answers go back to the sender's address, from this meter's address and the
            // protocol/port the client asked for.
            byte[] client = new byte[] { frame[5], frame[6] };
            byte[] meter = new byte[] { (byte)(HdlcAddress << 1), frame[4] };
            int ctrl = frame[7] & ~HdlcPFbit;

            if ((ctrl & 0x01) == 0)
            {
                // I-frame: its info is one V1-framed SML request.
                var v1 = new V1Reader(_Log);
                byte[] request = null;
                for (int i = 10; i < length - 3 && request == null; i++)
                {
                    request = v1.Add(frame[i]);
                }
                byte[] reply = request == null ? null : Answer(request);
                if (reply == null)
                    return;
                int rrr = ((ctrl >> 1) + 1) & 0x07;
                byte replyCtrl = (byte)(HdlcPFbit | (rrr << 5) | ((_HdlcSSS++ & 0x07) << 1));
                line.Write(HdlcFrame(client, meter, replyCtrl, _Transport.BuildTransferV1Message(reply)));
            }
            else if (ctrl == (int)HdlcFrmBase.Commands.UI)
            {
                line.Write(HdlcFrame(client, meter, (byte)((int)HdlcFrmBase.Commands.UI | HdlcPFbit), new byte[0]));
            }
            else if (ctrl == (int)HdlcFrmBase.Commands.SNRM || ctrl == (int)HdlcFrmBase.Commands.DISC)
            {
                _HdlcSSS = 0;
                line.Write(HdlcFrame(client, meter, (byte)((int)HdlcFrmBase.Commands.UA | HdlcPFbit), new byte[0]));
            }
            else
            {
                _Log.WriteLine("HDLC frame ignored: control " + frame[7].ToString("X2"));
            }
        }

        /// <summary>
        /// 7E | A0|len>>8, len | DST(2) | SRC(2) | CTRL | HCS | [INFO | FCS] | 7E, checksums low
        /// byte first.
        /// </summary>
        private static byte[] HdlcFrame(byte[] dst, byte[] src, byte ctrl, byte[] info)
        {
            int length = info.Length == 0 ? 9 : 11 + info.Length;
            var frame = new List<byte>() { HdlcFlag, (byte)(0xA0 | (length >> 8)), (byte)length };
            frame.AddRange(dst);
            frame.AddRange(src);
            frame.Add(ctrl);
            AddChecksum(frame);
            if (info.Length > 0)
            {
                frame.AddRange(info);
                AddChecksum(frame);
            }
            frame.Add(HdlcFlag);
            return frame.ToArray();
        }

        private static void AddChecksum(List<byte> frame)
        {
            ushort checksum = HdlcCS.Calculate(0xFFFF, frame.ToArray(), 1, frame.Count - 1);
            frame.Add((byte)checksum);
            frame.Add((byte)(checksum >> 8));
        }

        #endregion

        #region V1 transport

        /// <summary>
        /// Collects one V1 frame with DriverSML's own receiver (SMLTransportRxV1), byte by byte.
        /// </summary>
        private class V1Reader
        {
            private readonly TextWriter _Log;
            private readonly SMLTransportRxV1 _Receiver = new SMLTransportRxV1(null);
            private SMLTransportRxV1Context _Context = new SMLTransportRxV1Context();

            public V1Reader(TextWriter log)
            {
                _Log = log;
            }

            /// <summary> True between the start sequence and the end of a frame </summary>
            public bool InFrame
            {
                get { return _Context.StartStreamV1SequenceFound; }
            }

            /// <summary>
            /// The SML file once b completes a frame, else null; a wrong frame is dropped.
            /// </summary>
            public byte[] Add(byte b)
            {
                _Receiver.ProcessIncomingDataV1(new byte[] { b }, _Context);
                if (_Context.IsError)
                {
                    _Log.WriteLine("V1 frame dropped: " + _Context.ErrorMessage);
                    _Context = new SMLTransportRxV1Context();
                    return null;
                }
                if (!_Context.EndReadMessageLoop)
                    return null;

                byte[] result = _Context.MessageBuffer.ToArray();
                _Context = new SMLTransportRxV1Context();
                return result;
            }
        }

        #endregion
    }
}
