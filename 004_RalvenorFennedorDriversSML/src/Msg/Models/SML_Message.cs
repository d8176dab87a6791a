/*
 * Models one framed SML message as a six-slot sequence: transaction id, group number, abort flag,
 * message body, CRC16 and end marker. The members are held both in typed fields and in the
 * inherited _SeqArray. Property setters and the four-argument constructor go through private
 * setters that swap a member and write it back into its fixed slot, which keeps the two views in
 * step. Encode and the MemoryStream constructor both leave the last four encoded bytes out of the
 * CRC16, which covers everything before them.
 */
using System;
using System.IO;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_Message : SMLSequence
    {

        public const string ConstSMLObjName = "SML_Message";

        private OctetString _transactionId;
        private Unsigned8 _groupNo;
        private Unsigned8 _abortOnError;
        private SML_MessageBody _messageBody;
        private Unsigned16 _crc16;
        private EndOfSMLMessage _endOfSmlMsg;


        /// <summary>
        /// Stream offsets used only by the MemoryStream constructor to cut out the checksummed byte
        /// range; they keep their values on the object afterwards.
        /// </summary>
        private Int64 crc_start_position = 0;
        private Int64 crc_end_position = 0;
        private Int64 stream_position = 0;


        public OctetString TransactionId
        {
            get { return _transactionId; }
            set { SetTransactionId(value); }
        }

        public Unsigned8 GroupNo
        {
            get { return _groupNo; }
            set { SetGroupNo(value); }
        }

        public Unsigned8 AbortOnError
        {
            get { return _abortOnError; }
            set { SetAbortOnError(value); }
        }

        public SML_MessageBody MessageBody
        {
            get { return _messageBody; }
            set { SetMessageBody(value); }
        }

        /// <summary>
        /// Crc16 and EndOfSmlMsg have no setters; Encode writes the CRC value into the existing
        /// member itself.
        /// </summary>
        public Unsigned16 Crc16
        {
            get { return _crc16; }
        }

        public EndOfSMLMessage EndOfSmlMsg
        {
            get { return _endOfSmlMsg; }
        }

        public SML_Message() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        internal SML_Message(string xmlElemNames, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional); CreateMembers();
        }


        /// <summary>
        /// Members are created first so that each setter has a slot in _SeqArray to overwrite; the
        /// CRC and end marker keep their defaults until Encode.
        /// </summary>
        public SML_Message(OctetString transactionId, Unsigned8 groupNo, Unsigned8 abortOnError, SML_MessageBody messageBody)
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();

            SetTransactionId(transactionId);
            SetGroupNo(groupNo);
            SetAbortOnError(abortOnError);
            SetMessageBody(messageBody);
        }

        private void SetTransactionId(OctetString transactionId)
        {
            _transactionId = SetMember(_transactionId, transactionId);
            // SetMember's result replaces the field, so the array slot is refreshed too; otherwise
            // encoding would still walk the old member.
            _SeqArray[0] = _transactionId;
        }

        private void SetGroupNo(Unsigned8 groupNo)
        {
            _groupNo = SetMember(_groupNo, groupNo);
            _SeqArray[1] = _groupNo;
        }

        private void SetAbortOnError(Unsigned8 abortOnError)
        {
            _abortOnError = SetMember(_abortOnError, abortOnError);
            _SeqArray[2] = _abortOnError;
        }

        private void SetMessageBody(SML_MessageBody messageBody)
        {
            _messageBody = SetMember(_messageBody, messageBody);
            _SeqArray[3] = _messageBody;
        }

        /// <summary>
        /// Decodes one message from the stream's current position and checks its checksum. Example:
        /// starting at position 10 and stopping at 60 gives crc_end_position 56, so the 46 bytes at
        /// 10..55 are hashed and compared with the decoded CRC value; a mismatch throws
        /// SMLDecodeException.
        /// </summary>
        public SML_Message(System.IO.MemoryStream stream)
        {

            SetMetaObjName(ConstSMLObjName);
            CreateMembers();

            crc_start_position = stream.Position;

            Decode(stream);

            stream_position = stream.Position;
            crc_end_position = stream_position - 4;

            byte[] checkbuf_crc = new byte[crc_end_position - crc_start_position];
            // The stream is rewound to reread the raw bytes and then set back to where Decode
            // stopped, so it ends positioned just after this message.
            stream.Seek(crc_start_position, SeekOrigin.Begin);
            stream.Read(checkbuf_crc, 0, checkbuf_crc.Length);
            stream.Seek(stream_position, SeekOrigin.Begin);

            if (CRC16.Compute(checkbuf_crc) != _crc16.Value)
            {
                throw new SMLDecodeException("SML_Message - Checksum error");
            }
        }

        public override MemoryStream Encode()
        {

            MemoryStream buffer;

            buffer = base.Encode();
            ushort crc_result = 0;
            // The checksum covers all but the last four bytes; the value is also stored in _crc16
            // so that the object matches what is written.
            crc_result = CRC16.Compute(buffer.ToArray(), 0, (int) buffer.Length - 4);
            _crc16.Value = crc_result;

            // On a little-endian machine GetBytes(0x1234) yields {0x34, 0x12}, so 0x12 lands at
            // Length-3 and 0x34 at Length-2, high byte first; the final byte and the byte at
            // Length-4 are left as base.Encode wrote them.
            byte[] crc_bytes = BitConverter.GetBytes(crc_result);

            buffer.Seek(buffer.Length - 3, SeekOrigin.Begin);
            buffer.WriteByte(crc_bytes[1]);
            buffer.Seek(buffer.Length - 2, SeekOrigin.Begin);
            buffer.WriteByte(crc_bytes[0]);

            return buffer;
        }

        /// <summary>
        /// Builds default members in wire order. Every constructor calls this first because the
        /// setters index into _SeqArray, which is assigned here.
        /// </summary>
        private void CreateMembers()
        {
            _transactionId = new OctetString(Resources.XML_EN_transactionId, "transactionId", false);
            _groupNo = new Unsigned8(Resources.XML_EN_groupNo, "groupNo", false);
            _abortOnError = new Unsigned8(Resources.XML_EN_abortOnError, "abortOnError", false);
            _messageBody = new SML_MessageBody(ConstImplicit, "messageBody", false);
            // The CRC starts at 0; it and the end marker use the VarXmlExclude names, unlike the
            // other four members.
            _crc16 = new Unsigned16(0, Resources.XML_EN_valUnsigned16, VarXmlExcludeCRC16, false);
            _endOfSmlMsg = new EndOfSMLMessage(ConstNoName, VarXmlExcludeENDofMSG, false);
            _SeqArray = new SMLObject[] { _transactionId, _groupNo, _abortOnError, _messageBody, _crc16, _endOfSmlMsg };
        }
    }
}
