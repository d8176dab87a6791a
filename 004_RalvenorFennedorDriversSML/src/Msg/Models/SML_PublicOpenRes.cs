using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_PublicOpenRes Objects.
    /// </summary>
    public sealed class SML_PublicOpenRes : SML_Response
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_PublicOpenRes";

        // OPTIONAL
        /// <summary>
        ///     Holds the Codepage
        /// </summary>
        private OctetString _codepage;

        /// <summary>
        ///     Holds the Client ID
        /// </summary>
        private OctetString _clientId;

        /// <summary>
        ///     Holds the ReqFileId
        /// </summary>
        private OctetString _reqFileId;

        /// <summary>
        ///     Holds the Server ID
        /// </summary>
        private OctetString _serverId;

        /// <summary>
        ///     Holds the reftime
        /// </summary>
        private SML_Time _refTime;

        /// <summary>
        ///     Holds the smlVersion
        /// </summary>
        private Unsigned8 _smlVersion;

        /// <summary>
        ///     Sets/Returns the Codepage
        /// </summary>
        public OctetString CodePage
        {
            get => _codepage;
            set => SetCodepage(value);
        }

        /// <summary>
        ///     Sets/Returns the ClientId
        /// </summary>
        public OctetString ClientId
        {
            get => _clientId;
            set => SetClientId(value);
        }

        /// <summary>
        ///     Sets/Returns the ReqFileId
        /// </summary>
        public OctetString ReqFileId
        {
            get => _reqFileId;
            set => SetReqFileId(value);
        }

        /// <summary>
        ///     Sets/Returns the ServerId
        /// </summary>
        public OctetString ServerId
        {
            get => _serverId;
            set => SetServerId(value);
        }

        /// <summary>
        ///     Sets/Returns the RefTime
        ///     SML_Time refTime = [OPTIONAL]
        /// </summary>
        public SML_Time RefTime
        {
            get => _refTime;
            set => SetRefTime(value);
        }

        /// <summary>
        ///     Sets/Returns the SML Version
        /// </summary>
        public Unsigned8 SmlVersion
        {
            get => _smlVersion;
            set => SetSmlVersion(value);
        }

        /// <summary>
        ///     Meta Object Name of SML_PublicOpenRes
        /// </summary>
        public SML_PublicOpenRes() : base()
        {
            // The response marks fields as optional or mandatory differently from the request.
            // Here clientId is optional and serverId is mandatory.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        ///     Meta Object Name of SML_PublicOpenRes
        /// </summary>
        public SML_PublicOpenRes(string xmlElemName, string varName, bool isOptional) : base()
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
        /// <param name="refTime">SML_Time refTime</param>
        /// <param name="smlVersion">Unsigned8 smlVersion</param>
        public SML_PublicOpenRes(OctetString codepage, OctetString clientId, OctetString reqFileId, OctetString serverId,
            SML_Time refTime, Unsigned8 smlVersion) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetCodepage(codepage);
            SetClientId(clientId);
            SetReqFileId(reqFileId);
            SetServerId(serverId);
            SetRefTime(refTime);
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
            // Slot 1 holds clientId, which is optional in the response.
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
            // Slot 3 holds serverId, which is mandatory in the response.
            _SeqArray[3] = _serverId;
        }

        /// <summary>
        ///     Sets the RefTime member to a new value.
        /// </summary>
        /// <param name="refTime">SML_Time refTime</param>
        private void SetRefTime(SML_Time refTime)
        {
            _refTime = SetMember(_refTime, refTime);
            // Slot 4 holds refTime, which is optional; the request has no field in this position.
            _SeqArray[4] = _refTime;
        }

        /// <summary>
        ///     Set the smlVersion member to a new value.
        /// </summary>
        /// <param name="smlVersion">Unsigned8 smlVersion</param>
        private void SetSmlVersion(Unsigned8 smlVersion)
        {
            _smlVersion = SetMember(_smlVersion, smlVersion);
            // Slot 5 holds smlVersion, which is the last field in the response, one slot earlier
            // than in the request.
            _SeqArray[5] = _smlVersion;
        }

        private void CreateMembers()
        {
            // OPTIONAL
            _codepage = new OctetString(Resources.XML_EN_codepage, "codepage", true);
            // The flag here is true, so a response with no clientId is allowed, unlike the
            // request.
            _clientId = new OctetString(Resources.XML_EN_clientId, "clientId", true);

            // NULL is allowed
            _reqFileId = new OctetString(Resources.XML_EN_reqFileId, "reqFileId", false);

            // MANDATORY FIELDS
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", false);

            // OPTIONAL
            _refTime = new SML_Time(Resources.XML_EN_refTime, "refTime", true);
            _smlVersion = new Unsigned8(Resources.XML_EN_smlVersion, "smlVersion", true);
            // This order sets the order on the wire and must match the slot indices 0 to 5 used by
            // the setters.
            _SeqArray = new SMLObject[] {_codepage, _clientId, _reqFileId, _serverId, _refTime, _smlVersion};
        }
    }
}
