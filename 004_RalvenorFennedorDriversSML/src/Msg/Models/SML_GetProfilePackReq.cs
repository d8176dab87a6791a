using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// SML_GetProfilePackReq class
    /// <code>
    /// SML_GetProfilePackReq ::= SEQUENCE 
    /// {
    ///     serverId                 OCTET STRING (SIZE(1..32)) OPTIONAL,
    ///     username                 OCTET STRING (SIZE(1..32)) OPTIONAL,
    ///     password                 OCTET STRING (SIZE(1..32)) OPTIONAL,
    ///     withRawdata              SML_Bool OPTIONAL,
    ///     beginTime                SML_Time OPTIONAL,
    ///     endTime                  SML_Time OPTIONAL,
    ///     parameterTreePath        SML_TreePath,
    ///     object_List              SML_List OPTIONAL,
    ///     dasDetails               SML_Tree OPTIONAL
    /// }
    /// </code>
    /// </summary>
    public sealed class SML_GetProfilePackReq : SML_Request
    {

        /// <summary>
        /// Represents the ASN class name.
        /// </summary>
        public const string ConstSMLObjName = "SML_GetProfilePackReq";


        /// <summary>
        /// Each field below is held at a fixed slot in _SeqArray, and the setters keep field and
        /// slot in step.
        /// </summary>
        private OctetString _serverId = null;
        
        private OctetString _username = null;
        
        private OctetString _password = null;
        
        private Bool _withRawdata = null;
        
        private SML_Time _beginTime = null;
        
        private SML_Time _endTime = null;
        
        private SML_TreePath _parameterTreePath = null;
        
        private List_of_SML_ObjReqEntry _object_List = null;
        
        private SML_Tree _dasDetails = null;

        /// <summary>
        /// Gets or sets the server id.
        /// </summary>
        /// <value>The server id.</value>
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
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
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
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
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
        /// Gets or sets the with rawdata.
        /// </summary>
        /// <value>The with rawdata.</value>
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
        /// Gets or sets the begin time.
        /// </summary>
        /// <value>The begin time.</value>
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
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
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
        /// Gets or sets the parameter tree path.
        /// </summary>
        /// <value>The parameter tree path.</value>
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
        /// Gets or sets the object_ list.
        /// </summary>
        /// <value>The object_ list.</value>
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
        /// Gets or sets the das details.
        /// </summary>
        /// <value>The das details.</value>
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


        /// <summary>
        /// Creates an instance of <see cref="SML_GetProfilePackReq" /> class.
        /// </summary>
        public SML_GetProfilePackReq()
        {
            // The object name is set first, then the members are created. The constructors that
            // take values depend on those members already existing.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }


        /// <summary>
        /// This constructor is public, unlike the matching ones in the response classes. It records
        /// the element name, variable name and optional flag before the members are built.
        /// </summary>
        public SML_GetProfilePackReq(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_GetProfilePackReq" /> class.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="withRawdata">The with rawdata.</param>
        /// <param name="beginTime">The begin time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="parameterTreePath">The parameter tree path.</param>
        /// <param name="object_List">The object_ list.</param>
        /// <param name="dasDetails">The das details.</param>
        public SML_GetProfilePackReq(
                OctetString serverId,
                OctetString username,
                OctetString password,
                Bool withRawdata,
                SML_Time beginTime,
                SML_Time endTime,
                SML_TreePath parameterTreePath,
                List_of_SML_ObjReqEntry object_List,
                SML_Tree dasDetails)
        {
            // This constructor doesn't chain to this(). It repeats the same two steps itself,
            // because the setters below need _SeqArray to exist.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();

            // The setters can run in any order, because each writes only its own slot.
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

        /// <summary>
        /// SetMember gets the current placeholder and the new value, and its result becomes the
        /// field. The same object is written to slot 0.
        /// </summary>
        private void SetServerId(OctetString serverId)
        {
            _serverId = SetMember(_serverId, serverId);
            _SeqArray[0] = _serverId;
        }

        private void SetUserName(OctetString username)
        {
            _username = SetMember(_username, username);
            // Slot 1 holds username.
            _SeqArray[1] = _username;
        }

        private void SetPassword(OctetString password)
        {
            _password = SetMember(_password, password);
            // Slot 2 holds password.
            _SeqArray[2] = _password;
        }

        private void SetWithRawdata(Bool withRawdata)
        {
            _withRawdata = SetMember(_withRawdata, withRawdata);
            // Slot 3 holds withRawdata.
            _SeqArray[3] = _withRawdata;
        }

        private void SetBeginTime(SML_Time beginTime)
        {
            _beginTime = SetMember(_beginTime, beginTime);
            // Slot 4 holds beginTime.
            _SeqArray[4] = _beginTime;
        }

        private void SetEndTime(SML_Time endTime)
        {
            _endTime = SetMember(_endTime, endTime);
            // Slot 5 holds endTime.
            _SeqArray[5] = _endTime;
        }

        private void SetParameterTreePath(SML_TreePath parameterTreePath)
        {
            _parameterTreePath = SetMember(_parameterTreePath, parameterTreePath);
            // Slot 6 holds parameterTreePath, the only required field of this request.
            _SeqArray[6] = _parameterTreePath;
        }

        private void SetObjectList(List_of_SML_ObjReqEntry object_List)
        {
            _object_List = SetMember(_object_List, object_List);
            // Slot 7 holds the object list.
            _SeqArray[7] = _object_List;
        }

        private void SetDasDetails(SML_Tree dasDetails)
        {
            _dasDetails = SetMember(_dasDetails, dasDetails);
            // Slot 8 holds dasDetails, the last field.
            _SeqArray[8] = _dasDetails;
        }

        /// <summary>
        /// Every member except parameterTreePath is built as optional, matching the OPTIONAL marks
        /// in the sequence definition.
        /// </summary>
        private void CreateMembers()
        {
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", true);
            _username = new OctetString(Resources.XML_EN_username, "username", true);
            _password = new OctetString(Resources.XML_EN_password, "password", true);
            _withRawdata = new Bool(Resources.XML_EN_withRawdata, "withRawdata", true);
            _beginTime = new SML_Time(Resources.XML_EN_beginTime, "beginTime", true);
            _endTime = new SML_Time(Resources.XML_EN_endTime, "endTime", true);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _object_List = new List_of_SML_ObjReqEntry(Resources.XML_EN_object_List, "object_List", true);
            _dasDetails = new SML_Tree(Resources.XML_EN_dasDetails, "dasDetails", true);

            // This array order sets the order of the fields on the wire. The slot indexes in the
            // setters must match it.
            _SeqArray = new SMLObject[]{
                _serverId
                ,_username
                ,_password
                ,_withRawdata
                ,_beginTime
                ,_endTime
                ,_parameterTreePath
                ,_object_List
                ,_dasDetails
            };

        }
    } // end class
} // end namespace
