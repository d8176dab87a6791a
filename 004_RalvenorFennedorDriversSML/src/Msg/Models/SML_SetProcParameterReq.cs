using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Usually this action shall be used to force a (e.g. the gateway) internal procedure
    ///     that sets a parameter like e.g. the set public key, write register or set a configuration entry.
    /// </summary>
    public sealed class SML_SetProcParameterReq : SML_Request
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_SetProcParameterReq";

        // OPTIONAL
        /// <summary>
        ///     Holds the ServerID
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
        ///     Holds the parameterTreePath
        /// </summary>
        private SML_TreePath _parameterTreePath;

        /// <summary>
        ///     Holds the parameterTree
        /// </summary>
        private SML_Tree _parameterTree;

        /// <summary>
        ///     Sets/Returns the ServerID
        ///     OctetString socd server id = [OPTIONAL]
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
        /// This is the mandatory tree path and takes slot 3.
        /// </summary>
        public SML_TreePath ParameterTreePath
        {
            get => _parameterTreePath;
            set => SetParameterTreePath(value);
        }

        /// <summary>
        /// This is the mandatory parameter tree and takes slot 4.
        /// </summary>
        public SML_Tree ParameterTree
        {
            get => _parameterTree;
            set => SetParameterTree(value);
        }

        /// <summary>
        ///     Meta Object Name of SML_SetProcParameterReq
        /// </summary>
        public SML_SetProcParameterReq() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        ///     Meta Object Name of SML_SetProcParameterReq
        /// </summary>
        public SML_SetProcParameterReq(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        ///     Create the message.
        /// </summary>
        /// <param name="serverId">Server ID.</param>
        /// <param name="username">User name.</param>
        /// <param name="password">Password.</param>
        /// <param name="parameterTreePath">Tree path.</param>
        /// <param name="parameterTree">Procedure tree.</param>
        public SML_SetProcParameterReq(OctetString serverId, OctetString username, OctetString password,
            SML_TreePath parameterTreePath, SML_Tree parameterTree) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            // The setters write slots 0 to 4 in the same order that CreateMembers builds
            // _SeqArray.
            SetServerId(serverId);
            SetUserName(username);
            SetPassword(password);
            SetParameterTreePath(parameterTreePath);
            SetParameterTree(parameterTree);
        }

        private void SetServerId(OctetString serverId)
        {
            _serverId = SetMember(_serverId, serverId);
            // Slot 0 holds serverId, which is optional.
            _SeqArray[0] = _serverId;
        }

        private void SetUserName(OctetString username)
        {
            _username = SetMember(_username, username);
            _SeqArray[1] = _username;
        }

        private void SetPassword(OctetString password)
        {
            _password = SetMember(_password, password);
            _SeqArray[2] = _password;
        }

        private void SetParameterTreePath(SML_TreePath parameterTreePath)
        {
            _parameterTreePath = SetMember(_parameterTreePath, parameterTreePath);
            // Slot 3 holds the tree path, which is mandatory.
            _SeqArray[3] = _parameterTreePath;
        }

        private void SetParameterTree(SML_Tree parameterTree)
        {
            _parameterTree = SetMember(_parameterTree, parameterTree);
            // Slot 4 holds the parameter tree, which is mandatory.
            _SeqArray[4] = _parameterTree;
        }

        private void CreateMembers()
        {
            // serverId, username and password are optional, so only the tree path and the tree
            // must be present.
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", true);
            _username = new OctetString(Resources.XML_EN_username, "username", true);
            _password = new OctetString(Resources.XML_EN_password, "password", true);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _parameterTree = new SML_Tree(Resources.XML_EN_parameterTree, "parameterTree", false);
            // This order sets the order on the wire and must match the slot indices used by the
            // setters.
            _SeqArray =
                new SMLObject[] {_serverId, _username, _password, _parameterTreePath, _parameterTree};
        }
    }
}
