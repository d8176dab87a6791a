using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_PublicOpenReq Objects.
    ///     This message shall be sent from the client to open the communication.
    /// </summary>
    public sealed class SML_PublicOpenReq : SML_Request
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_PublicOpenReq";

        // OPTIONAL
        /// <summary>
        ///     Holds the Codepage
        /// </summary>
        private OctetString _codepage;

        /// <summary>
        ///     Holds the ClientId
        /// </summary>
        private OctetString _clientId;

        /// <summary>
        ///     Holds the ReqFileId
        /// </summary>
        private OctetString _reqFileId;

        /// <summary>
        ///     Holds the ServerId
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        ///     Holds the Username
        /// </summary>
        private OctetString _username;

        /// <summary>
        ///     Holds the Password
        /// </summary>
        private OctetString _password;

        /// <summary>
        ///     Holds the smlVersion
        /// </summary>
        private Unsigned8 _smlVersion;

        /// <summary>
        ///     Sets/Returns the Codepage
        ///     OctetString codepage = [OPTIONAL]
        /// </summary>
        public OctetString CodePage
        {
            get => _codepage;
            set => SetCodepage(value);
        }

        /// <summary>
        ///     Sets/Returns the ClientId
        ///     OctetString clientId
        /// </summary>
        public OctetString ClientId
        {
            get => _clientId;
            set => SetClientId(value);
        }

        /// <summary>
        ///     Sets/Returns the ReqFileId
        ///     OctetString reqFileId
        /// </summary>
        public OctetString ReqFileId
        {
            get => _reqFileId;
            set => SetReqFileId(value);
        }

        /// <summary>
        ///     Sets/Returns the ServerId
        ///     OctetString serverId = [OPTIONAL]
        /// </summary>
        public OctetString ServerId
        {
            get => _serverId;
            set => SetServerId(value);
        }

        /// <summary>
        ///     Sets/Returns the Username
        ///     OctetString username = [OPTIONAL]
        /// </summary>
        public OctetString Username
        {
            get => _username;
            set => SetUserName(value);
        }

        /// <summary>
        ///     Sets/Returns the Password
        ///     OctetString password = [OPTIONAL]
        /// </summary>
        public OctetString Password
        {
            get => _password;
            set => SetPassword(value);
        }

        /// <summary>
        ///     Sets/Returns the smlVersion
        ///     Unsigned8 smlVersion = [OPTIONAL]
        /// </summary>
        public Unsigned8 SmlVersion
        {
            get => _smlVersion;
            set => SetSmlVersion(value);
        }

        /// <summary>
        ///     Meta Object Name of SML_PublicOpenReq
        /// </summary>
        public SML_PublicOpenReq() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// This is used when the request sits inside another structure; it sets the element and
        /// variable names along with the object name.
        /// </summary>
        internal SML_PublicOpenReq(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        ///     Minimal constructor
        /// </summary>
        /// <param name="codepage">OctetString codepage</param>
        /// <param name="clientId">OctetString clientId</param>
        /// <param name="reqFileId">OctetString reqFileId</param>
        /// <param name="serverId">OctetString serverId</param>
        /// <param name="username">OctetString username</param>
        /// <param name="password">OctetString password</param>
        /// <param name="smlVersion">SmlVersion</param>
        public SML_PublicOpenReq(OctetString codepage, OctetString clientId, OctetString reqFileId, OctetString serverId,
            OctetString username, OctetString password, Unsigned8 smlVersion) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            // The setters write slots 0 to 6 in the same order that CreateMembers builds
            // _SeqArray.
            SetCodepage(codepage);
            SetClientId(clientId);
            SetReqFileId(reqFileId);
            SetServerId(serverId);
            SetUserName(username);
            SetPassword(password);
            SetSmlVersion(smlVersion);
        }

        /// <summary>
        ///     Sets the Codepage member to a new value.
        /// </summary>
        /// <param name="codepage">
        ///     <see cref="OctetString" />
        /// </param>
        private void SetCodepage(OctetString codepage)
        {
            _codepage = SetMember(_codepage, codepage);
            // Slot 0 holds the codepage, which is optional.
            _SeqArray[0] = _codepage;
        }

        /// <summary>
        ///     Sets the Client ID member to a new value.
        /// </summary>
        /// <param name="clientId">
        ///     <see cref="OctetString" />
        /// </param>
        private void SetClientId(OctetString clientId)
        {
            _clientId = SetMember(_clientId, clientId);
            // Slot 1 holds clientId, which is the mandatory field in this request.
            _SeqArray[1] = _clientId;
        }

        /// <summary>
        ///     Sets the ReqFileID member to a new value.
        /// </summary>
        /// <param name="reqFileId">
        ///     <see cref="OctetString" />
        /// </param>
        private void SetReqFileId(OctetString reqFileId)
        {
            _reqFileId = SetMember(_reqFileId, reqFileId);
            // Slot 2 holds reqFileId, which is mandatory but may carry an empty value.
            _SeqArray[2] = _reqFileId;
        }

        /// <summary>
        ///     Sets the ServerID member to a new value.
        /// </summary>
        /// <param name="serverId">
        ///     <see cref="OctetString" />
        /// </param>
        private void SetServerId(OctetString serverId)
        {
            _serverId = SetMember(_serverId, serverId);
            // Slot 3 holds serverId, which is optional in the request.
            _SeqArray[3] = _serverId;
        }

        /// <summary>
        ///     Set the Username member to a new value.
        /// </summary>
        /// <param name="username">
        ///     <see cref="OctetString" />
        /// </param>
        private void SetUserName(OctetString username)
        {
            _username = SetMember(_username, username);
            _SeqArray[4] = _username;
        }

        /// <summary>
        ///     Send the Password member to a new value.
        /// </summary>
        /// <param name="password">
        ///     <see cref="OctetString" />
        /// </param>
        private void SetPassword(OctetString password)
        {
            _password = SetMember(_password, password);
            // Slot 5 holds the password, which is optional.
            _SeqArray[5] = _password;
        }

        /// <summary>
        ///     Set the smlVersion member to a new value.
        /// </summary>
        /// <param name="smlVersion">Unsigned8 smlVersion</param>
        private void SetSmlVersion(Unsigned8 smlVersion)
        {
            _smlVersion = SetMember(_smlVersion, smlVersion);
            // Slot 6 holds smlVersion, the last field in the sequence.
            _SeqArray[6] = _smlVersion;
        }

        private void CreateMembers()
        {
            // OPTIONAL
            _codepage = new OctetString(Resources.XML_EN_codepage, "codepage", true);

            // MANDATORY FIELDS
            _clientId = new OctetString(Resources.XML_EN_clientId, "clientId", false);

            // NULL is allowed
            _reqFileId = new OctetString(Resources.XML_EN_reqFileId, "reqFileId", false);

            // OPTIONAL
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", true);
            // The username, password and smlVersion are optional, so a minimal open request needs
            // only clientId and reqFileId.
            _username = new OctetString(Resources.XML_EN_username, "username", true);
            _password = new OctetString(Resources.XML_EN_password, "password", true);
            _smlVersion = new Unsigned8(Resources.XML_EN_smlVersion, "smlVersion", true);
            // This order sets the order on the wire and must match the slot indices 0 to 6 used by
            // the setters.
            _SeqArray = new SMLObject[] {_codepage, _clientId, _reqFileId, _serverId, _username, _password, _smlVersion};
        }
    }
}
