/*
 * Models an attention response with four members in a fixed order: serverId, attentionNo, the
 * optional attentionMsg and the optional attentionDetails. CreateMembers builds a default, named
 * instance of each member and places them in _SeqArray. Every setter passes the current and new
 * member to the base SetMember and writes the result back into both the field and the matching
 * _SeqArray slot, so the constructors call CreateMembers before any setter.
 */
namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// Settings
    ///   SML_name = SML_AttentionRes;
    ///   SML_typeID = 0109;
    ///   SML_typeTL = 0109;
    ///
    /// SML_member[0]: serverId;
    /// SML_member[1]: attentionNo;
    /// SML_member[2]: optional attentionMsg;
    /// SML_member[3]: optional attentionDetails;
    /// </summary>
    public sealed class SML_AttentionRes : SML_Response
    {
        #region Constants
        /// <summary>
        /// The new modifier hides the base constant of the same name, so this type reports its own
        /// object name.
        /// </summary>
        public new const string ConstSMLObjName = "SML_AttentionRes";
        #endregion

        #region Properties

        private OctetString _serverId;
        public OctetString ServerId 
        { 
            get { return _serverId; }
            set { SetServerId(value); }
        }

        private OctetString _attentionNo;
        public OctetString AttentionNo
        {
            get { return _attentionNo; }
            set { SetAttentionNo(value); }
        }

        private OctetString _attentionMsg;
        public OctetString AttentionMsg
        {
            get { return _attentionMsg; }
            set { SetAttentionMsg(value); }
        }

        private SML_Tree _attentionDetails;
        public SML_Tree AttentionDetails
        {
            get { return _attentionDetails; }
            set { SetAttentionDetails(value); }
        }

        #endregion

        #region Constructors

        public SML_AttentionRes() 
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        internal SML_AttentionRes(string xmlElemName, string varName, bool isOptional) 
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        public SML_AttentionRes(OctetString serverId, OctetString attentionNo, OctetString attentionMsg, SML_Tree attentionDetails)
        {
            SetMetaObjName(ConstSMLObjName);
            // This call must come before the setters, because each setter hands the existing
            // member to SetMember and indexes into _SeqArray, both of which CreateMembers
            // prepares.
            CreateMembers();
            SetServerId(serverId);
            SetAttentionNo(attentionNo);
            SetAttentionMsg(attentionMsg);
            SetAttentionDetails(attentionDetails);
        }

        #endregion

        #region Private Methods
        private void SetServerId(OctetString serverId)
        {
            _serverId = this.SetMember<OctetString>(_serverId, serverId);
            // The slot indexes 0 to 3 must match the order CreateMembers uses for _SeqArray.
            // Otherwise a member would sit at the wrong position in the sequence.
            _SeqArray[0] = _serverId;
        }

        private void SetAttentionNo(OctetString attentionNo)
        {
            _attentionNo = this.SetMember<OctetString>(_attentionNo, attentionNo);
            _SeqArray[1] = _attentionNo;
        }

        private void SetAttentionMsg(OctetString attentionMsg)
        {
            _attentionMsg = this.SetMember<OctetString>(_attentionMsg, attentionMsg);
            _SeqArray[2] = _attentionMsg;
        }

        private void SetAttentionDetails(SML_Tree attentionDetails)
        {
            _attentionDetails = this.SetMember<SML_Tree>(_attentionDetails, attentionDetails);
            _SeqArray[3] = _attentionDetails;
        }

        private void CreateMembers()
        {
            // Only attentionMsg and attentionDetails are created optional; serverId and
            // attentionNo are required.
            _serverId = new OctetString(Properties.Resources.XML_EN_serverId, "serverId", false);
            _attentionNo = new OctetString(Properties.Resources.XML_EN_attentionNo, "attentionNo", false);
            _attentionMsg = new OctetString(Properties.Resources.XML_EN_attentionMsg, "attentionMsg", true);
            _attentionDetails = new SML_Tree(Properties.Resources.XML_EN_attentionDetails, "attentionDetails", true);

            // The array order is the member order, from index 0 for serverId through index 3 for
            // attentionDetails.
            _SeqArray = new SMLObject[] { _serverId, _attentionNo, _attentionMsg, _attentionDetails };
        }

        #endregion
    }
}
