using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// SML_GetProfilePackRes class
    /// <code>
    /// SML_GetProfilePackRes ::= SEQUENCE 
    /// {
    ///     serverId                 OCTET STRING (SIZE(1..32)) OPTIONAL,
    ///     actTime                  SML_Time,
    ///     regPeriod                Unsigned32,
    ///     parameterTreePath        SML_TreePath,
    ///     header_List              SML_ProfObjHeader_List,
    ///     period_List              SML_ProfObjPeriod_List,
    ///     rawdata                  OCTET STRING (SIZE(1..65000)) OPTIONAL,
    ///     profileSignature         SML_Signature OPTIONAL
    /// }
    /// </code>
    /// </summary>
    public sealed class SML_GetProfilePackRes : SML_Response  
    {
        /// <summary>
        /// Represents the ASN class name.
        /// </summary>
        public const string ConstSMLObjName = "SML_GetProfilePackRes";

        /// <summary>
        /// Each field below is held at a fixed slot in _SeqArray. The setters keep field and slot
        /// in step.
        /// </summary>
        private OctetString _serverId = null;
        
        private SML_Time _actTime = null;
        
        private Unsigned32 _regPeriod = null;
        
        private SML_TreePath _parameterTreePath = null;

        private List_of_SML_ProfObjHeaderEntry _header_List = null;

        private List_of_SML_ProfObjPeriodEntry _period_List = null;
        
        private OctetString _rawdata = null;
        
        private SML_Signature _profileSignature = null;

        /// <summary>
        /// Gets or sets the sever id.
        /// </summary>
        /// <value>The sever id.</value>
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
        /// Gets or sets the act time.
        /// </summary>
        /// <value>The act time.</value>
        public SML_Time ActTime
        {
            get
            {
                return _actTime;
            }
            set
            {
                SetActTime(value);
            }
        }


        /// <summary>
        /// Gets or sets the reg period.
        /// </summary>
        /// <value>The reg period.</value>
        public Unsigned32 RegPeriod
        {
            get
            {
                return _regPeriod;
            }
            set
            {
                SetRegPeriod(value);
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
        /// Gets or sets the header_ list.
        /// </summary>
        /// <value>The header_ list.</value>
        public List_of_SML_ProfObjHeaderEntry Header_List
        {
            get
            {
                return _header_List;
            }
            set
            {
                SetHeader_List(value);
            }
        }


        /// <summary>
        /// Gets or sets the period_ list.
        /// </summary>
        /// <value>The period_ list.</value>
        public List_of_SML_ProfObjPeriodEntry Period_List
        {
            get
            {
                return _period_List;
            }
            set
            {
                SetPeriod_List(value);
            }
        }


        /// <summary>
        /// Gets or sets the rawdata.
        /// </summary>
        /// <value>The rawdata.</value>
        public OctetString Rawdata
        {
            get
            {
                return _rawdata;
            }
            set
            {
                SetRawdata(value);
            }
        }


        /// <summary>
        /// Gets or sets the profile signature.
        /// </summary>
        /// <value>The profile signature.</value>
        public SML_Signature ProfileSignature
        {
            get
            {
                return _profileSignature;
            }
            set
            {
                SetProfileSignature(value);
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_GetProfilePackRes" /> class.
        /// </summary>
        public SML_GetProfilePackRes()
        {
            // The object name is set before the members are built.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// This constructor is used when the response is nested as a member. It records the element
        /// name, variable name and optional flag before the members are built.
        /// </summary>
        internal SML_GetProfilePackRes(string xmlElemNames, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_GetProfilePackRes" /> class.
        /// </summary>
        /// <param name="serverId">The sever id.</param>
        /// <param name="actTime">The act time.</param>
        /// <param name="regPeriod">The reg period.</param>
        /// <param name="parameterTreePath">The parameter tree path.</param>
        /// <param name="header_List">The header_ list.</param>
        /// <param name="period_List">The period_ list.</param>
        /// <param name="rawdata">The rawdata.</param>
        /// <param name="profileSignature">The profile signature.</param>
        public SML_GetProfilePackRes(
                OctetString serverId,
                SML_Time actTime,
                Unsigned32 regPeriod,
                SML_TreePath parameterTreePath,
                List_of_SML_ProfObjHeaderEntry header_List,
                List_of_SML_ProfObjPeriodEntry period_List,
                OctetString rawdata,
                SML_Signature profileSignature)
                : this()
        {
            // The call to this() has already built the members, so each setter here only replaces
            // a placeholder and its slot.
            SetServerId(serverId);
            SetActTime(actTime);
            SetRegPeriod(regPeriod);
            SetParameterTreePath(parameterTreePath);
            SetHeader_List(header_List);
            SetPeriod_List(period_List);
            SetRawdata(rawdata);
            SetProfileSignature(profileSignature);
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

        private void SetActTime(SML_Time actTime)
        {
            _actTime = SetMember(_actTime, actTime);
            // Slot 1 holds actTime.
            _SeqArray[1] = _actTime;
        }

        private void SetRegPeriod(Unsigned32 regPeriod)
        {
            _regPeriod = SetMember(_regPeriod, regPeriod);
            // Slot 2 holds regPeriod.
            _SeqArray[2] = _regPeriod;
        }

        private void SetParameterTreePath(SML_TreePath parameterTreePath)
        {
            _parameterTreePath = SetMember(_parameterTreePath, parameterTreePath);
            // Slot 3 holds parameterTreePath.
            _SeqArray[3] = _parameterTreePath;
        }

        private void SetHeader_List(List_of_SML_ProfObjHeaderEntry header_List)
        {
            _header_List = SetMember(_header_List, header_List);
            // Slot 4 holds the header list, which comes before the period list in the sequence.
            _SeqArray[4] = _header_List;
        }

        private void SetPeriod_List(List_of_SML_ProfObjPeriodEntry period_List)
        {
            _period_List = SetMember(_period_List, period_List);
            // Slot 5 holds the period list.
            _SeqArray[5] = _period_List;
        }

        private void SetRawdata(OctetString rawdata)
        {
            _rawdata = SetMember(_rawdata, rawdata);
            // Slot 6 holds rawdata, which is optional.
            _SeqArray[6] = _rawdata;
        }

        private void SetProfileSignature(SML_Signature profileSignature)
        {
            _profileSignature = SetMember(_profileSignature, profileSignature);
            // Slot 7 holds profileSignature, the last of the eight slots.
            _SeqArray[7] = _profileSignature;
        }

        /// <summary>
        /// Builds the eight placeholders. Only rawdata and profileSignature are marked optional.
        /// </summary>
        private void CreateMembers()
        {
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", false);
            _actTime = new SML_Time(Resources.XML_EN_actTime, "actTime", false);
            _regPeriod = new Unsigned32(Resources.XML_EN_regPeriod, "regPeriod", false);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _header_List = new List_of_SML_ProfObjHeaderEntry(Resources.XML_EN_header_List, "header_List", false);
            _period_List = new List_of_SML_ProfObjPeriodEntry(Resources.XML_EN_period_List, "period_List", false);
            _rawdata = new OctetString(Resources.XML_EN_rawdata, "rawdata", true);
            _profileSignature = new SML_Signature(Resources.XML_EN_profileSignature, "profileSignature", true);

            // Eight entries, in protocol order. The setters' indexes 0 to 7 must match this array.
            _SeqArray = new SMLObject[]{
                _serverId
                ,_actTime
                ,_regPeriod
                ,_parameterTreePath
                ,_header_List
                ,_period_List
                ,_rawdata
                ,_profileSignature
            };

        }
    } // end class
} // end namespace
