using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    #region SML_CosemScalerUnit

    /// <summary>
    /// A combination of 'scaler' and 'unit'
    /// </summary>
    public sealed class SML_CosemScalerUnit : SMLSequence
    {
        /// <summary>
        /// Meta object name
        /// </summary>
        public const String ConstSMLObjName = "SML_CosemScalerUnit";

        #region MEMBERS

        /// <summary>
        /// Scaler
        /// </summary>
        private Integer8 _scaler;

        /// <summary>
        /// Unit
        /// </summary>
        private Unsigned8 _unit;

        #endregion

        #region GETTER_SETTER

        /// <summary>
        /// Get the scaler
        /// </summary>
        public Integer8 Scaler
    {
            get { return _scaler; }
            set { SetScaler(value); }
        }
        /// <summary>
        /// Get the Unit
        /// </summary>
        public Unsigned8 Unit
    {
            get { return _unit; }
            set { SetUnit(value); }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new SML_CosemScalerUnit
        /// </summary>
        public SML_CosemScalerUnit()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_CosemScalerUnit
        /// </summary>
        /// <param name="xmlElemName">XML node name</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        public SML_CosemScalerUnit(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_CosemScalerUnit
        /// </summary>
        /// <param name="scaler">The scaler</param>
        /// <param name="unit">The unit</param>
        public SML_CosemScalerUnit(Integer8 scaler, Unsigned8 unit)
        {
            // CreateMembers must run before the setters, because the setters write into _SeqArray,
            // which it allocates.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetScaler(scaler);
            SetUnit(unit);
        }

        #endregion
        #region SETTER

        /// <summary>
        /// Sets the scaler
        /// </summary>
        /// <param name="scaler">The scaler</param>
        void SetScaler(Integer8 scaler)
        {
            // Every setter writes both the field and its fixed slot in _SeqArray. The slot index
            // defines the encoding order: scaler at 0, unit at 1.
            _scaler = SetMember<Integer8>(_scaler, scaler);
            _SeqArray[0] = _scaler;
        }

        /// <summary>
        /// Sets the unit
        /// </summary>
        /// <param name="unit">The unit</param>
        void SetUnit(Unsigned8 unit)
        {
            _unit = SetMember<Unsigned8>(_unit, unit);
            _SeqArray[1] = _unit;
        }

        #endregion

        /// <summary>
        /// Creates all members
        /// </summary>
        private void CreateMembers()
        {
            // Both members are mandatory. The sequence array is always two elements long, with the
            // scaler first.
            _scaler = new Integer8(Resources.XML_EN_scaler, "scaler", false);
            _unit = new Unsigned8(Resources.XML_EN_unit, "unit", false);
            _SeqArray = new SMLObject[]
            {
                _scaler, _unit
            };
        }
    }

    #endregion

    #region SML_CosemValue
    /// <summary>
    /// choice
    /// </summary>
    public sealed class SML_CosemValue : SMLChoiceTag8
    {
        private static String[] ChoiceXMLElemNames = new String[] { Resources.XML_EN_scaler_unit };
        /// <summary>
        /// Object name inside message
        /// </summary>
        public const String ConstSMLObjName = "SML_CosemValue";

        /// <summary>
        /// Defines the valid choice tags
        /// </summary>
        public enum ChoiceTypes
    {
            scalerUnit = 1
        }

        /// <summary>
        /// Initializes a new SMLChoice
        /// </summary>
        public SML_CosemValue()
        {
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            // A tag is created with no value. It is filled in either by decoding or by the
            // scaler/unit setter.
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        /// Initializes a new SMLChoice
        /// </summary>
        /// <param name="xmlElemName">XML node name</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_CosemValue(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            Tag = new Unsigned8(Resources.XML_EN_valUnsigned8, "Tag", false);
        }

        /// <summary>
        /// Initializes a new SMLChoice, sets the scalerUnit
        /// </summary>
        /// <param name="scalerUnit">The scalerUnit</param>
        public SML_CosemValue(SML_CosemScalerUnit scalerUnit)
        {

            // This constructor sets no empty tag of its own, because SetScalerUnit supplies one
            // with value 1.
            SetMetaObjName(ConstSMLObjName);
            XMLChoiceElementNames = ChoiceXMLElemNames;
            SetScalerUnit(scalerUnit);
        }

        /// <summary>
        /// Sets scalerUnit
        /// </summary>
        /// <param name="scalerUnit">The scalerUnit</param>
        private void SetScalerUnit(SML_CosemScalerUnit scalerUnit)
        {
            // The tag is written together with the choice object, so that encoding emits tag 1
            // before the scaler/unit pair.
            Tag = new Unsigned8((byte)ChoiceTypes.scalerUnit, Resources.XML_EN_valUnsigned8, "Tag", false);
            // The passed object is renamed to the choice's XML element name and variable name.
            // This changes the caller's instance as well as the copy stored here.
            scalerUnit.SetMetaData(Resources.XML_EN_scaler_unit, ConstChoiceVarName);
            ChoiceObject = scalerUnit;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Entry point for generic setters
        /// </summary>
        /// <param name="choiceObject">The choice (member) to set</param>
        public override void SetChoiceObject(SMLObject choiceObject)
        {
            // Only the exact type SML_CosemScalerUnit is accepted. The check compares types
            // exactly, so a derived type would also be rejected. Any other type throws before the
            // choice is changed.
            if (choiceObject.GetType() == typeof(SML_CosemScalerUnit))
                SetScalerUnit((SML_CosemScalerUnit)choiceObject);
            else
                throw new ArgumentException(String.Format("Type '{0}' not allowed", choiceObject.GetType().ToString()));
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Create the 'ChoiceObject'
        /// </summary>
        /// <param name="tagValue">The tag</param>
        protected override void CreateChoiceObject(Byte tagValue)
        {
            // The byte read from the stream selects the member. Tag 1 is the only known choice.
            // Any other tag throws a decode exception that reports the tag value and this object's
            // name.
            switch ((ChoiceTypes)tagValue)
            {
                case ChoiceTypes.scalerUnit:
                    SetScalerUnit(new SML_CosemScalerUnit());
                    break;
                default:
                    throw new SMLDecodeException(String.Format(Resources.SMLDecodeException_UnexpectedChoice, Tag.Value, SMLObjectName));
            }
        }
        /// <summary>
        /// Returns a string that represents the current object
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override String ToString()
        {
            return formatString();
        }

    }
    #endregion

    #region SML_File

    /// <summary>
    /// File
    /// </summary>
    public sealed class SML_File : SMLSequenceOf
    {
        /// <summary>
        /// detect a valid file
        /// </summary>
        public const UInt32 ConstUInt32EscapeSeq = 0x1B1B1B1BU;

        /// <summary>
        /// Valid-Message when ConstEscapeSeq numbers are not transparent
        /// </summary>
        public const UInt32 ConstUInt32V1Seq = 0x01010101U;


        public const String ConstSMLObjName = "SML_File";

        /// <summary>
        /// Get's the list of messages in this file
        /// </summary>
        public List<SML_Message> SmlMessages
    {
            // Returns a new list on each call, so adding to or removing from the result does not
            // change the file's messages.
            get { return _SmlMessage.ToList(); }
        }

        #region MEMBERS

        /// <summary>
        /// List of sml messages
        /// </summary>
        SML_Message[] _SmlMessage { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new SML_File type
        /// </summary>
        public SML_File()
        {
            SetMetaObjName(ConstSMLObjName);
        }

        /// <summary>
        /// Initializes a new SML_File
        /// </summary>
        /// <param name="xmlElemNames">XML node name</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_File(String xmlElemNames, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
        }

        /// <summary>
        /// Initializes a new SML_File type
        /// </summary>
        public SML_File(List<SML_Message> smlMessages)
        {
            SetMetaObjName(ConstSMLObjName);
            SetValue(smlMessages);
        }

        /// <summary>
        /// Each message gets a variable name from its position, such as SmlMessage[0],
        /// SmlMessage[1] and so on. This happens before the list is copied to the array, so the
        /// names match the order in which the messages are encoded.
        /// </summary>
        public void SetValue(List<SML_Message> smlMessages)
        {
            Int32 ii = 0;
            foreach (SML_Message m in smlMessages)
            {
                m.SetMetaData(Resources.XML_EN_SmlMessage, BuildVarName(ii++));
            }
            // The typed array and the sequence array are the same instance. Encode walks
            // _SeqArray, and SmlMessages reads _SmlMessage, so both always see the same messages.
            _SmlMessage = smlMessages.ToArray();
            _SeqArray = _SmlMessage;
            IsAnyValueSet = true;
        }

        /// <summary>
        /// Encode all messages of this file, without transport protocol framing
        /// </summary>
        /// <returns>A new memory stream containing the encoded messages</returns>
        public override MemoryStream Encode()
        {
            // Only the concatenated message encodings are produced here, with no start, escape,
            // fill or checksum bytes.
            MemoryStream returnStream = new MemoryStream();
            foreach (SMLObject o in _SeqArray)
            {
                o.Encode().WriteTo(returnStream);
            }
            return returnStream;
        }

        /// <summary>
        /// Encode SML transport protocol version 1 message (v1 style)
        /// </summary>
        /// <returns>A new memory stream containing the entire message in SML transport protocol version 1 style</returns>
        private MemoryStream EncodeTransferProtocolVersion1(MemoryStream stream)
        {
            // Start of a version 1 frame: four escape bytes (0x1b) followed by four 0x01 bytes.
            // These eight bytes are written before any payload so that a receiver can find where
            // the frame begins.
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESCBeginMessageVersion1);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESCBeginMessageVersion1);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESCBeginMessageVersion1);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESCBeginMessageVersion1);


            // The messages are encoded into a separate buffer first, so that the escaping below
            // can scan every payload byte before it reaches the frame.
            MemoryStream payload = new MemoryStream();
            foreach (SMLObject o in _SeqArray)
            {
                o.Encode().WriteTo(payload);
            }

            // Escape stuffing. The count tracks how many 0x1b bytes have appeared in a row. Each
            // time a payload run reaches four, another four 0x1b bytes are written. For example,
            // payload 1B 1B 1B 1B 05 goes out as 1B 1B 1B 1B 1B 1B 1B 1B 05, so the receiver never
            // mistakes payload for a frame boundary.
            int count = 0;
            foreach (byte b in payload.ToArray())
            {
                stream.WriteByte(b);
                if (b == EscSeq.SMLEscBase.ConstESC)
                {
                    count++;
                    if (count == EscSeq.SMLEscBase.ConstESCLength)
                    {
                        // The count restarts after each stuffed group. Eight payload 0x1b bytes in
                        // a row therefore produce two separate stuffed groups, not one overlapping
                        // group.
                        count = 0;
                        stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
                        stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
                        stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
                        stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
                    }
                }
                else
                {
                    // Any byte other than 0x1b breaks the run. 1B 1B 1B 05 1B is then never
                    // stuffed.
                    count = 0;
                }
            }

            // The fill count comes from the stream length at this point, after the start sequence
            // and the escaped payload are in. It covers 0 to 3 zero bytes, and the same number is
            // written into the end sequence below.
            int padding = (4 - (int)stream.Length % 4) % 4;
            for (int ii = 0; ii < padding; ii++)
            {
                stream.WriteByte(0x00);
            }

            // End sequence: four escape bytes, then 0x1a, then the fill count. The CRC that
            // follows covers everything written so far, including these six bytes.
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESC);
            stream.WriteByte(EscSeq.SMLEscBase.ConstESCEndMessage);
            stream.WriteByte((byte)padding);

            // BitConverter follows the machine's byte order. On little-endian hosts, crc[1] is the
            // high byte, so the checksum goes out high byte first.
            byte[] crc = BitConverter.GetBytes(CRC16.Compute(stream.ToArray()));
            stream.WriteByte(crc[1]);
            stream.WriteByte(crc[0]);

            return stream;
        }

        /// <summary>
        /// Transfer protocol version 2, returns the stream unchanged
        /// </summary>
        /// <returns>The given stream</returns>
        private MemoryStream EncodeTransferProtocolVersion2(MemoryStream stream)
        {
            return stream;
        }

         /// <summary>
        /// Initializes a new SML_File type and decodes it's contents from the 'stream'
        /// </summary>
        /// <param name="stream">The memory stream containing this object (and eventually others)</param>
        public SML_File(MemoryStream stream)
        {
            SetMetaObjName(ConstSMLObjName);
            Decode(stream);
        }

        /// <summary>
        /// Reads messages back to back until the stream is exhausted. An empty stream yields no
        /// messages and leaves IsAnyValueSet false. A failing message decode throws, and no partial
        /// list is stored.
        /// </summary>
        public override void Decode(MemoryStream stream)
        {
            List<SML_Message> messages = new List<SML_Message>();
            Int32 ii = 0;
            while (stream.Position < stream.Length)
            {
                // The index used in the variable name grows by one for each message read, matching
                // the names that SetValue assigns.
                SML_Message item = new SML_Message(Resources.XML_EN_SmlMessage, BuildVarName(ii++), false);
                item.Decode(stream);
                messages.Add(item);
            }
            IsAnyValueSet = messages.Count > 0;
            _SmlMessage = messages.ToArray();
            _SeqArray = _SmlMessage;
        }

        /// <summary>
        /// Creates a specific amount of separate meter elements
        /// </summary>
        /// <param name="length">The amount</param>
        protected override void createElements(Int32 length)
        {
            // Builds empty, numbered message slots and shares the array with _SeqArray, the same
            // as SetValue does.
            _SmlMessage = new SML_Message[length];
            Int32 ii;
            for (ii = 0; ii < length; ii++)
                _SmlMessage[ii] = new SML_Message(Resources.XML_EN_SmlMessage, BuildVarName(ii), false);
            _SeqArray = _SmlMessage;
        }

        /// <summary>
        /// Create a certain element and return it
        /// </summary>
        /// <param name="n">The index</param>
        /// <returns>The new message element</returns>
        protected override SMLObject CreateElement(Int32 n)
        {
            return new SML_Message(Resources.XML_EN_SmlMessage, BuildVarName(n), false);
        }

        /// <summary>
        /// Create the SmlMessage
        /// </summary>
        protected override void CreateList()
        {
            // Rebuilds the typed array from _SeqArray. Any element that is not an SML_Message
            // becomes null because of the "as" cast. The file counts as set only when there is at
            // least one element.
            _SmlMessage = new SML_Message[_SeqArray.Length];
            for (Int32 ii = 0; ii < _SeqArray.Length; ii++)
            {
                _SmlMessage[ii] = _SeqArray[ii] as SML_Message;
            }
            IsAnyValueSet = _SeqArray.Length != 0;
        }

        /// <summary>
        /// Returns a string that represents the current object
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override String ToString()
        {
            return formatString();
        }

        /// <summary>
        /// Builds the variable name related to an array
        /// </summary>
        /// <param name="n">The index</param>
        /// <returns>Variable name 'SmlMessage[0-9]'</returns>
        private String BuildVarName(Int32 n)
        {
            // For example, n = 3 gives "SmlMessage[3]".
            return "SmlMessage[" + n + "]";
        }
    }

    #endregion

    #region SML_GetListReq

    public sealed class SML_GetListReq : SML_Request
    {
        /// <summary>
        /// Meta object name
        /// </summary>
        public const String ConstSMLObjName = "SML_GetListReq";

        #region MEMBERS

        /// <summary>
        /// Client-/writer unique id (backtracking messages)
        /// </summary>
        private OctetString _clientId;

        /// <summary>
        /// Server-/Meter unique id
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        /// Username (this member is optional, see reference doc)
        /// </summary>
        private OctetString _username;

        /// <summary>
        /// Password (this member is optional, see reference doc)
        /// </summary>
        private OctetString _password;

        /// <summary>
        /// The list name (this member is optional)
        /// </summary>
        private OctetString _listName;

        #endregion

        #region GETTER_SETTER

        /// <summary>
        /// Get the client-id
        /// </summary>
        public OctetString ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                SetClientId(value);
            }
        }

        /// <summary>
        /// Get the server-id
        /// </summary>
        public OctetString ServerId
        {
            get
            {
                return _serverId;
            }
            set
            {
                SetServerId(value);
            }
        }

        /// <summary>
        /// Username (this member is optional, see reference doc)
        /// </summary>
        public OctetString Username
        {
            get
            {
                return _username;
            }
            set
            {
                SetUserName(value);
            }
        }

        /// <summary>
        /// Password (this member is optional, see reference doc)
        /// </summary>
        public OctetString Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetPassword(value);
            }
        }

        /// <summary>
        /// The list name (this member is optional)
        /// </summary>
        public OctetString ListName
        {
            get
            {
                return _listName;
            }
            set
            {
                SetListName(value);
            }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new SML_GetListReq
        /// </summary>
        public SML_GetListReq()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetListReq
        /// </summary>
        /// <param name="xmlElemNames">XMLnode names</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_GetListReq(String xmlElemNames, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetListReq
        /// </summary>
        /// <param name="clientId">Client-/writer unique id</param>
        /// <param name="serverId">Server-/Meter unique id</param>
        /// <param name="username">Meter username</param>
        /// <param name="password">Meter password</param>
        /// <param name="listName">Name of the list to request</param>
        public SML_GetListReq(OctetString clientId, OctetString serverId, OctetString username, OctetString password, OctetString listName)
        {
            // CreateMembers runs first so that _SeqArray exists, then each setter fills its fixed
            // slot from 0 to 4.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetClientId(clientId);
            SetServerId(serverId);
            SetUserName(username);
            SetPassword(password);
            SetListName(listName);
        }

        #endregion

        #region SETTER

        /// <summary>
        /// Sets the clientId
        /// </summary>
        /// <param name="clientId">The clientId</param>
        void SetClientId(OctetString clientId)
        {
            _clientId = SetMember<OctetString>(_clientId, clientId);
            _SeqArray[0] = _clientId;
        }

        /// <summary>
        /// Sets the serverId
        /// </summary>
        /// <param name="serverId">The serverId</param>
        void SetServerId(OctetString serverId)
        {
            _serverId = SetMember<OctetString>(_serverId, serverId);
            _SeqArray[1] = _serverId;
        }

        /// <summary>
        /// Sets the username
        /// </summary>
        /// <param name="username">The username</param>
        void SetUserName(OctetString username)
        {
            _username = SetMember<OctetString>(_username, username);
            _SeqArray[2] = _username;
        }

        /// <summary>
        /// Sets the password
        /// </summary>
        /// <param name="password">The password</param>
        void SetPassword(OctetString password)
        {
            _password = SetMember<OctetString>(_password, password);
            _SeqArray[3] = _password;
        }

        /// <summary>
        /// Sets the listName
        /// </summary>
        /// <param name="listName">The listName</param>
        void SetListName(OctetString listName)
        {
            _listName = SetMember<OctetString>(_listName, listName);
            _SeqArray[4] = _listName;
        }

        #endregion

        /// <summary>
        /// Creates all members
        /// </summary>
        private void CreateMembers()
        {
            // Slot order is clientId, serverId, username, password, listName. Only clientId is
            // mandatory in this request. Changing the order changes the encoded layout.
            _clientId = new OctetString(Resources.XML_EN_clientId, "clientId", false);
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", true);
            _username = new OctetString(Resources.XML_EN_username, "username", true);
            _password = new OctetString(Resources.XML_EN_password, "password", true);
            _listName = new OctetString(Resources.XML_EN_listName, "listName", true);
            _SeqArray = new SMLObject[]
            {
                _clientId, _serverId, _username, _password, _listName
            };
        }
    }

    #endregion

    #region SML_GetListRes

    public sealed class SML_GetListRes : SML_Response
    {
        /// <summary>
        /// Meta object name
        /// </summary>
        public const String ConstSMLObjName = "SML_GetListRes";

        #region MEMBERS

        /// <summary>
        /// Client-/writer unique id (backtracking messages)
        /// </summary>
        private OctetString _clientId;

        /// <summary>
        /// Server-/Meter unique id
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        /// The list name (this member is optional)
        /// </summary>
        private OctetString _listName;

        /// <summary>
        /// Actual sensor time (optional)
        /// </summary>
        private SML_Time _actSensorTime;

        /// <summary>
        /// The value list
        /// </summary>
        private SML_List _valList;

        /// <summary>
        /// Signature (optional)
        /// </summary>
        private SML_Signature _listSignature;

        /// <summary>
        /// Actual gateway time (optional)
        /// </summary>
        private SML_Time _actGatewayTime;

        #endregion

        #region GETTER_SETTER

        /// <summary>
        /// Client-/writer unique id (backtracking messages)
        /// </summary>
        public OctetString ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                SetClientId(value);
            }
        }

        /// <summary>
        /// Server-/Meter unique id
        /// </summary>
        public OctetString ServerId
        {
            get
            {
                return _serverId;
            }
            set
            {
                SetServerId(value);
            }
        }

        /// <summary>
        /// The list name (this member is optional)
        /// </summary>
        public OctetString ListName
        {
            get
            {
                return _listName;
            }
            set
            {
                SetListName(value);
            }
        }

        /// <summary>
        /// Actual sensor time (optional)
        /// </summary>
        public SML_Time ActSensorTime
        {
            get
            {
                return _actSensorTime;
            }
            set
            {
                SetActSensorTime(value);
            }
        }

        /// <summary>
        /// The value list
        /// </summary>
        public SML_List ValList
        {
            get
            {
                return _valList;
            }
            set
            {
                SetValList(value);
            }
        }

        /// <summary>
        /// Signature (optional)
        /// </summary>
        public SML_Signature ListSignature
        {
            get
            {
                return _listSignature;
            }
            set
            {
                SetListSignature(value);
            }
        }

        /// <summary>
        /// Actual gateway time (optional)
        /// </summary>
        public SML_Time ActGatewayTime
        {
            get
            {
                return _actGatewayTime;
            }
            set
            {
                SetActGatewayTime(value);
            }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new SML_GetListRes
        /// </summary>
        public SML_GetListRes()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetListRes
        /// </summary>
        /// <param name="xmlElemNames">all possible XML node names</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_GetListRes(String xmlElemNames, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetListRes
        /// </summary>
        public SML_GetListRes(OctetString clientId, OctetString serverId, OctetString listName, SML_Time actSensorTime, SML_List valList, SML_Signature listSignature, SML_Time actGatewayTime)
        {
            // CreateMembers must run before the setters, because each setter writes a fixed index
            // from 0 to 6 in _SeqArray.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetClientId(clientId);
            SetServerId(serverId);
            SetListName(listName);
            SetActSensorTime(actSensorTime);
            SetValList(valList);
            SetListSignature(listSignature);
            SetActGatewayTime(actGatewayTime);
        }

        #endregion

        #region SETTER

        /// <summary>
        /// Sets the clientId
        /// </summary>
        /// <param name="clientId">The clientId</param>
        void SetClientId(OctetString clientId)
        {
            _clientId = SetMember<OctetString>(_clientId, clientId);
            _SeqArray[0] = _clientId;
        }

        /// <summary>
        /// Sets the serverId
        /// </summary>
        /// <param name="serverId">The serverId</param>
        void SetServerId(OctetString serverId)
        {
            _serverId = SetMember<OctetString>(_serverId, serverId);
            _SeqArray[1] = _serverId;
        }

        /// <summary>
        /// Sets the listName
        /// </summary>
        /// <param name="listName">The listName</param>
        void SetListName(OctetString listName)
        {
            _listName = SetMember<OctetString>(_listName, listName);
            _SeqArray[2] = _listName;
        }

        /// <summary>
        /// Sets the actSensorTime
        /// </summary>
        /// <param name="actSensorTime">The actSensorTime</param>
        void SetActSensorTime(SML_Time actSensorTime)
        {
            _actSensorTime = SetMember<SML_Time>(_actSensorTime, actSensorTime);
            _SeqArray[3] = _actSensorTime;
        }

        /// <summary>
        /// Sets the valList
        /// </summary>
        /// <param name="valList">The valList</param>
        void SetValList(SML_List valList)
        {
            _valList = SetMember<SML_List>(_valList, valList);
            _SeqArray[4] = _valList;
        }

        /// <summary>
        /// Sets the listSignature
        /// </summary>
        /// <param name="listSignature">The listSignature</param>
        void SetListSignature(SML_Signature listSignature)
        {
            _listSignature = SetMember<SML_Signature>(_listSignature, listSignature);
            _SeqArray[5] = _listSignature;
        }

        /// <summary>
        /// Sets the actGatewayTime
        /// </summary>
        /// <param name="actGatewayTime">The actGatewayTime</param>
        void SetActGatewayTime(SML_Time actGatewayTime)
        {
            _actGatewayTime = SetMember<SML_Time>(_actGatewayTime, actGatewayTime);
            _SeqArray[6] = _actGatewayTime;
        }

        #endregion

        /// <summary>
        /// Creates all members
        /// </summary>
        private void CreateMembers()
        {
            // Slot order is clientId, serverId, listName, actSensorTime, valList, listSignature,
            // actGatewayTime. serverId and valList are mandatory, and everything else is optional.
            _clientId = new OctetString(Resources.XML_EN_clientId, "clientId", true);
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", false);
            _listName = new OctetString(Resources.XML_EN_listName, "listName", true);
            _actSensorTime = new SML_Time(Resources.XML_EN_actSensorTime, "actSensorTime", true);
            _valList = new SML_List(Resources.XML_EN_valList, "valList", false);
            _listSignature = new SML_Signature(Resources.XML_EN_listSignature, "listSignature", true);
            _actGatewayTime = new SML_Time(Resources.XML_EN_actGatewayTime, "actGatewayTime", true);
            _SeqArray = new SMLObject[]
            {
                _clientId, _serverId, _listName, _actSensorTime, _valList, _listSignature, _actGatewayTime
            };
        }
    }

    #endregion

    #region SML_GetProcParameterReq

    public sealed class SML_GetProcParameterReq : SML_Request
    {
        /// <summary>
        /// Meta object name
        /// </summary>
        public const String ConstSMLObjName = "SML_GetProcParameterReq";

        #region MEMBERS

        /// <summary>
        /// Server-/Meter unique id (optional)
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        /// Username (optional)
        /// </summary>
        private OctetString _username;

        /// <summary>
        /// Password (optional)
        /// </summary>
        private OctetString _password;

        /// <summary>
        /// Parameter
        /// </summary>
        private SML_TreePath _parameterTreePath;

        /// <summary>
        /// attribute (optional)
        /// </summary>
        private OctetString _attribute;

        #endregion

        #region GETTER_SETTER

        /// <summary>
        /// Get the server-id
        /// </summary>
        public OctetString ServerId
        {
            get
            {
                return _serverId;
            }
            set
            {
                SetServerId(value);
            }
        }

        /// <summary>
        /// Get the username
        /// </summary>
        public OctetString Username
        {
            get
            {
                return _username;
            }
            set
            {
                SetUserName(value);
            }
        }

        /// <summary>
        /// Get the password
        /// </summary>
        public OctetString Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetPassword(value);
            }
        }

        /// <summary>
        /// Get the ParameterTreePath
        /// </summary>
        public SML_TreePath ParameterTreePath
        {
            get
            {
                return _parameterTreePath;
            }
            set
            {
                SetParameterTreePath(value);
            }
        }

        /// <summary>
        /// Get the attribute
        /// </summary>
        public OctetString Attribute
        {
            get
            {
                return _attribute;
            }
            set
            {
                SetAttribute(value);
            }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new SML_GetProcParameterReq
        /// </summary>
        public SML_GetProcParameterReq()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetProcParameterReq
        /// </summary>
        /// <param name="xmlElemName">all possible XML node names</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_GetProcParameterReq(String xmlElemName, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetProcParameterReq
        /// </summary>
        /// <param name="serverId">Server-/Meter unique id</param>
        /// <param name="username">username</param>
        /// <param name="password">password</param>
        /// <param name="parameterTreePath">parameter to request</param>
        /// <param name="attribute">attribute</param>
        public SML_GetProcParameterReq(OctetString serverId, OctetString username, OctetString password, SML_TreePath parameterTreePath, OctetString attribute)
        {
            // CreateMembers must run first, so the setters can fill slots 0 to 4 of _SeqArray.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetServerId(serverId);
            SetUserName(username);
            SetPassword(password);
            SetParameterTreePath(parameterTreePath);
            SetAttribute(attribute);
        }

        #endregion

        #region SETTER

        /// <summary>
        /// Sets the serverId
        /// </summary>
        /// <param name="serverId">The serverId</param>
        void SetServerId(OctetString serverId)
        {
            _serverId = SetMember<OctetString>(_serverId, serverId);
            _SeqArray[0] = _serverId;
        }

        /// <summary>
        /// Sets the Username
        /// </summary>
        /// <param name="username">The Username</param>
        void SetUserName(OctetString username)
        {
            _username = SetMember<OctetString>(_username, username);
            _SeqArray[1] = _username;
        }

        /// <summary>
        /// Sets the Password
        /// </summary>
        /// <param name="password">The Password</param>
        void SetPassword(OctetString password)
        {
            _password = SetMember<OctetString>(_password, password);
            _SeqArray[2] = _password;
        }

        /// <summary>
        /// Sets the ParameterTreePath
        /// </summary>
        /// <param name="parameterTreePath">The ParameterTreePath</param>
        void SetParameterTreePath(SML_TreePath parameterTreePath)
        {
            _parameterTreePath = SetMember<SML_TreePath>(_parameterTreePath, parameterTreePath);
            _SeqArray[3] = _parameterTreePath;
        }

        /// <summary>
        /// Sets the Attribute
        /// </summary>
        /// <param name="attribute">The Attribute</param>
        void SetAttribute(OctetString attribute)
        {
            _attribute = SetMember<OctetString>(_attribute, attribute);
            _SeqArray[4] = _attribute;
        }

        #endregion

        /// <summary>
        /// Creates all members
        /// </summary>
        private void CreateMembers()
        {
            // Slot order is serverId, username, password, parameterTreePath, attribute. Only the
            // tree path is mandatory.
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", true);
            _username = new OctetString(Resources.XML_EN_username, "username", true);
            _password = new OctetString(Resources.XML_EN_password, "password", true);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _attribute = new OctetString(Resources.XML_EN_attribute, "attribute", true);
            _SeqArray = new SMLObject[]
            {
                _serverId, _username, _password, _parameterTreePath, _attribute
            };
        }
    }

    #endregion

    #region SML_GetProcParameterRes

    public sealed class SML_GetProcParameterRes : SML_Response
    {
        /// <summary>
        /// Meta object name
        /// </summary>
        public const String ConstSMLObjName = "SML_GetProcParameterRes";

        #region MEMBERS

        /// <summary>
        /// Server-/Meter unique id
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        /// Parameter tree path
        /// </summary>
        private SML_TreePath _parameterTreePath;

        /// <summary>
        /// Parameter tree, including attribute values
        /// </summary>
        private SML_Tree _parameterTree;

        #endregion

        #region GETTER_SETTER


        /// <summary>
        /// Get the server-id
        /// </summary>
        public OctetString ServerId
        {
            get
            {
                return _serverId;
            }
            set
            {
                SetServerId(value);
            }
        }

        /// <summary>
        /// Get the ParameterTreePath
        /// </summary>
        public SML_TreePath ParameterTreePath
        {
            get
            {
                return _parameterTreePath;
            }
            set
            {
                SetParameterTreePath(value);
            }
        }

        /// <summary>
        /// Get the ParameterTree
        /// </summary>
        public SML_Tree ParameterTree
        {
            get
            {
                return _parameterTree;
            }
            set
            {
                SetParameterTree(value);
            }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new SML_GetProcParameterRes
        /// </summary>
        public SML_GetProcParameterRes()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetProcParameterRes
        /// </summary>
        /// <param name="xmlElemNames">XML node name, may contain variations</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_GetProcParameterRes(String xmlElemNames, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetProcParameterRes
        /// </summary>
        /// <param name="serverId">Server-/Meter unique id</param>
        /// <param name="parameterTreePath">path to the parameter</param>
        /// <param name="parameterTree">parameter response</param>
        public SML_GetProcParameterRes(OctetString serverId, SML_TreePath parameterTreePath, SML_Tree parameterTree)
        {
            // CreateMembers must run before the setters, which write slots 0 to 2.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetServerId(serverId);
            SetParameterTreePath(parameterTreePath);
            SetParameterTree(parameterTree);
        }

        #endregion

        #region SETTER

        /// <summary>
        /// Sets the serverId
        /// </summary>
        /// <param name="serverId">The serverId</param>
        void SetServerId(OctetString serverId)
        {
            _serverId = SetMember<OctetString>(_serverId, serverId);
            _SeqArray[0] = _serverId;
        }

        /// <summary>
        /// Sets the ParameterTreePath
        /// </summary>
        /// <param name="parameterTreePath">The ParameterTreePath</param>
        void SetParameterTreePath(SML_TreePath parameterTreePath)
        {
            _parameterTreePath = SetMember<SML_TreePath>(_parameterTreePath, parameterTreePath);
            _SeqArray[1] = _parameterTreePath;
        }

        /// <summary>
        /// Sets the ParameterTree
        /// </summary>
        /// <param name="parameterTree">The ParameterTree</param>
        void SetParameterTree(SML_Tree parameterTree)
        {
            _parameterTree = SetMember<SML_Tree>(_parameterTree, parameterTree);
            _SeqArray[2] = _parameterTree;
        }

        #endregion

        /// <summary>
        /// Creates all members
        /// </summary>
        private void CreateMembers()
        {
            // All three members are mandatory: serverId at 0, tree path at 1, tree at 2.
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", false);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _parameterTree = new SML_Tree(Resources.XML_EN_parameterTree, "parameterTree", false);
            _SeqArray = new SMLObject[]
            {
                _serverId, _parameterTreePath, _parameterTree
            };
        }
    }

    #endregion

    #region SML_GetProfileListReq

    public sealed class SML_GetProfileListReq : SML_Request
    {
        /// <summary>
        /// Meta object name
        /// </summary>
        public const String ConstSMLObjName = "SML_GetProfileListReq";

        #region MEMBERS

        /// <summary>
        /// Server-/Meter unique id
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        /// Username (this member is optional, see reference doc)
        /// </summary>
        private OctetString _username;

        /// <summary>
        /// Password (this member is optional, see reference doc)
        /// </summary>
        private OctetString _password;

        /// <summary>
        /// should the message be sent with raw data (optional)
        /// </summary>
        private Bool _withRawdata;

        /// <summary>
        /// the start time for the profile search (optional)
        /// </summary>
        private SML_Time _beginTime;

        /// <summary>
        /// the end time for the profile search (optional)
        /// </summary>
        private SML_Time _endTime;

        /// <summary>
        /// path to the profile
        /// </summary>
        private SML_TreePath _parameterTreePath;

        /// <summary>
        /// path to SML objects (optional)
        /// </summary>
        private List_of_SML_ObjReqEntry _object_List;

        /// <summary>
        /// used for transfer detail / configuration of the DAS (optional)
        /// </summary>
        private SML_Tree _dasDetails;

        #endregion

        #region GETTER_SETTER

        /// <summary>
        /// Get the servr-id
        /// </summary>
        public OctetString ServerId
        {
            get
            {
                return _serverId;
            }
            set
            {
                SetServerId(value);
            }
        }

        /// <summary>
        /// Username (this member is optional, see reference doc)
        /// </summary>
        public OctetString Username
        {
            get
            {
                return _username;
            }
            set
            {
                SetUserName(value);
            }
        }

        /// <summary>
        /// Password (this member is optional, see reference doc)
        /// </summary>
        public OctetString Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetPassword(value);
            }
        }

        /// <summary>
        /// should the message be sent with raw data (optional)
        /// </summary>
        public Bool WithRawdata
        {
            get
            {
                return _withRawdata;
            }
            set
            {
                SetWithRawdata(value);
            }
        }

        /// <summary>
        /// the start time for the profile search (optional)
        /// </summary>
        public SML_Time BeginTime
        {
            get
            {
                return _beginTime;
            }
            set
            {
                SetBeginTime(value);
            }
        }

        /// <summary>
        /// the end time for the profile search (optional)
        /// </summary>
        public SML_Time EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                SetEndTime(value);
            }
        }

        /// <summary>
        /// path to the profile
        /// </summary>
        public SML_TreePath ParameterTreePath
        {
            get
            {
                return _parameterTreePath;
            }
            set
            {
                SetParameterTreePath(value);
            }
        }

        /// <summary>
        /// get path to SML objects (optional)
        /// </summary>
        public List_of_SML_ObjReqEntry Object_List
        {
            get
            {
                return _object_List;
            }
            set
            {
                SetObjectList(value);
            }
        }

        /// <summary>
        /// Used for transfer detail / configuration of the DAS (optional)
        /// </summary>
        public SML_Tree DasDetails
        {
            get
            {
                return _dasDetails;
            }
            set
            {
                SetDasDetails(value);
            }
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new SML_GetProfileListReq
        /// </summary>
        public SML_GetProfileListReq()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetProfileListReq
        /// </summary>
        /// <param name="xmlElemNames">all possible XML node names</param>
        /// <param name="varName">variable-name in the task file</param>
        /// <param name="isOptional">true, if this element is optional</param>
        internal SML_GetProfileListReq(String xmlElemNames, String varName, Boolean isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Initializes a new SML_GetProfileListReq
        /// </summary>
        public SML_GetProfileListReq(OctetString serverId, OctetString username, OctetString password, Bool withRawdata, SML_Time beginTime, SML_Time endTime, SML_TreePath parameterTreePath, List_of_SML_ObjReqEntry object_List, SML_Tree dasDetails)
        {
            // CreateMembers must run before the setters, because each setter writes its fixed
            // index from 0 to 8 in _SeqArray.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetServerId(serverId);
            SetUserName(username);
            SetPassword(password);
            SetWithRawdata(withRawdata);
            SetBeginTime(beginTime);
            SetEndTime(endTime);
            SetParameterTreePath(parameterTreePath);
            SetObjectList(object_List);
            SetDasDetails(dasDetails);
        }

        #endregion

        #region SETTER

        /// <summary>
        /// Sets the serverId
        /// </summary>
        /// <param name="serverId">The serverId</param>
        void SetServerId(OctetString serverId)
        {
            _serverId = SetMember<OctetString>(_serverId, serverId);
            _SeqArray[0] = _serverId;
        }

        /// <summary>
        /// Sets the Username
        /// </summary>
        /// <param name="username">The Username</param>
        void SetUserName(OctetString username)
        {
            _username = SetMember<OctetString>(_username, username);
            _SeqArray[1] = _username;
        }

        /// <summary>
        /// Sets the Password
        /// </summary>
        /// <param name="password">The Password</param>
        void SetPassword(OctetString password)
        {
            _password = SetMember<OctetString>(_password, password);
            _SeqArray[2] = _password;
        }

        /// <summary>
        /// Sets the WithRawdata
        /// </summary>
        /// <param name="withRawdata">The WithRawdata</param>
        void SetWithRawdata(Bool withRawdata)
        {
            _withRawdata = SetMember<Bool>(_withRawdata, withRawdata);
            _SeqArray[3] = _withRawdata;
        }

        /// <summary>
        /// Sets the BeginTime
        /// </summary>
        /// <param name="beginTime">The BeginTime</param>
        void SetBeginTime(SML_Time beginTime)
        {
            _beginTime = SetMember<SML_Time>(_beginTime, beginTime);
            _SeqArray[4] = _beginTime;
        }

        /// <summary>
        /// Sets the EndTime
        /// </summary>
        /// <param name="endTime">The EndTime</param>
        void SetEndTime(SML_Time endTime)
        {
            _endTime = SetMember<SML_Time>(_endTime, endTime);
            _SeqArray[5] = _endTime;
        }

        /// <summary>
        /// Sets the ParameterTreePath
        /// </summary>
        /// <param name="parameterTreePath">The ParameterTreePath</param>
        void SetParameterTreePath(SML_TreePath parameterTreePath)
        {
            _parameterTreePath = SetMember<SML_TreePath>(_parameterTreePath, parameterTreePath);
            _SeqArray[6] = _parameterTreePath;
        }

        /// <summary>
        /// Sets the Object_List
        /// </summary>
        /// <param name="object_List">The Object_List</param>
        void SetObjectList(List_of_SML_ObjReqEntry object_List)
        {
            _object_List = SetMember<List_of_SML_ObjReqEntry>(_object_List, object_List);
            _SeqArray[7] = _object_List;
        }

        /// <summary>
        /// Sets the DasDetails
        /// </summary>
        /// <param name="dasDetails">The DasDetails</param>
        void SetDasDetails(SML_Tree dasDetails)
        {
            _dasDetails = SetMember<SML_Tree>(_dasDetails, dasDetails);
            _SeqArray[8] = _dasDetails;
        }

        #endregion

        /// <summary>
        /// Creates all members
        /// </summary>
        private void CreateMembers()
        {
            // Slot order runs from serverId through dasDetails, at indexes 0 to 8. Only
            // parameterTreePath, at index 6, is mandatory.
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", true);
            _username = new OctetString(Resources.XML_EN_username, "username", true);
            _password = new OctetString(Resources.XML_EN_password, "password", true);
            _withRawdata = new Bool(Resources.XML_EN_withRawdata, "withRawdata", true);
            _beginTime = new SML_Time(Resources.XML_EN_beginTime, "beginTime", true);
            _endTime = new SML_Time(Resources.XML_EN_endTime, "endTime", true);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _object_List = new List_of_SML_ObjReqEntry(Resources.XML_EN_object_List, "object_List", true);
            _dasDetails = new SML_Tree(Resources.XML_EN_dasDetails, "dasDetails", true);
            _SeqArray = new SMLObject[]
            {
                _serverId, _username, _password, _withRawdata, _beginTime, _endTime, _parameterTreePath, _object_List, _dasDetails
            };
        }
    }

    #endregion
}
