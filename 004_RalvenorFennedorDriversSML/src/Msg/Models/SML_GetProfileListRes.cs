using Ralvenor.Fennedor.Drivers.SML.Properties;


namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    /// SML_GetProfileListRes class
    /// <code>
    /// SML_GetProfileListRes ::= SEQUENCE 
    /// {
    ///     serverId                 OCTET STRING (SIZE(1..32)) OPTIONAL,
    ///     actTime                  SML_Time,
    ///     regPeriod                Unsigned32,
    ///     parameterTreePath        SML_TreePath,
    ///     valTime                  SML_Time,
    ///     status                   Unsigned64,
    ///     period_List              SML_List,
    ///     rawdata                  OCTET STRING (SIZE(1..65000)) OPTIONAL,
    ///     periodSignature          SML_Signature OPTIONAL
    /// }
    /// </code>
    /// </summary>
    public sealed class SML_GetProfileListRes : SML_Response
    {
        /// <summary>
        /// Represents the ASN class name.
        /// </summary>
        public const string ConstSMLObjName = "SML_GetProfileListRes";

        /// <summary>
        /// Each field below is held at a fixed slot in _SeqArray, and that slot order is the order
        /// the fields are encoded and decoded in.
        /// </summary>
        private OctetString _serverId = null;
        
        private SML_Time _actTime = null;
        
        private Unsigned32 _regPeriod = null;
        
        private SML_TreePath _parameterTreePath = null;
        
        private SML_Time _valTime = null;
        
        private Unsigned64 _status = null;

        private List_of_SML_PeriodEntry _period_List = null;
        
        private OctetString _rawdata = null;
        
        private SML_Signature _periodSignature = null;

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
        /// Gets or sets the val time.
        /// </summary>
        /// <value>The val time.</value>
        public SML_Time ValTime
        {
            get
            {
                return _valTime;
            }
            set
            {
                SetValTime(value);
            }
        }


        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public Unsigned64 Status
        {
            get
            {
                return _status;
            }
            set
            {
                SetStatus(value);
            }
        }


        /// <summary>
        /// Gets or sets the period_ list.
        /// </summary>
        /// <value>The period_ list.</value>
        public List_of_SML_PeriodEntry PeriodList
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
        /// Gets or sets the period signature.
        /// </summary>
        /// <value>The period signature.</value>
        public SML_Signature PeriodSignature
        {
            get
            {
                return _periodSignature;
            }
            set
            {
                SetPeriodSignature(value);
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_GetProfileListRes" /> class.
        /// </summary>
        public SML_GetProfileListRes()
        {
            // The object name must be set before CreateMembers, so the members are built under a
            // named object.
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        /// <summary>
        /// This constructor is used when the response is nested as a member of a larger message. It
        /// records the element name, variable name and optional flag before the members are built.
        /// </summary>
        internal SML_GetProfileListRes(string xmlElemNames, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemNames, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        /// Creates an instance of <see cref="SML_GetProfileListRes" /> class.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="actTime">The act time.</param>
        /// <param name="regPeriod">The reg period.</param>
        /// <param name="parameterTreePath">The parameter tree path.</param>
        /// <param name="valTime">The val time.</param>
        /// <param name="status">The status.</param>
        /// <param name="periodList">The period_ list.</param>
        /// <param name="rawdata">The rawdata.</param>
        /// <param name="periodSignature">The period signature.</param>
        public SML_GetProfileListRes(
                OctetString serverId,
                SML_Time actTime,
                Unsigned32 regPeriod,
                SML_TreePath parameterTreePath,
                SML_Time valTime,
                Unsigned64 status,
                List_of_SML_PeriodEntry periodList,
                OctetString rawdata,
                SML_Signature periodSignature)
                : this()
        {
            // Each setter replaces both the field and its _SeqArray slot. The calls can run in any
            // order, because each writes only its own slot.
            SetServerId(serverId);
            SetActTime(actTime);
            SetRegPeriod(regPeriod);
            SetParameterTreePath(parameterTreePath);
            SetValTime(valTime);
            SetStatus(status);
            SetPeriod_List(periodList);
            SetRawdata(rawdata);
            SetPeriodSignature(periodSignature);
        }

        /// <summary>
        /// SetMember gets the current placeholder and the new value, and its result becomes the
        /// field. The same object is then written to slot 0, so the field and the array can't drift
        /// apart.
        /// </summary>
        private void SetServerId(OctetString serverId)
        {
            _serverId = SetMember(_serverId, serverId);
            // Slot 0 must stay serverId. Encoding walks _SeqArray by index, so a wrong slot would
            // swap fields on the wire.
            _SeqArray[0] = _serverId;
        }

        private void SetActTime(SML_Time actTime)
        {
            _actTime = SetMember(_actTime, actTime);
            // Slot 1 holds actTime, right after serverId in the sequence.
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

        private void SetValTime(SML_Time valTime)
        {
            _valTime = SetMember(_valTime, valTime);
            // Slot 4 holds valTime.
            _SeqArray[4] = _valTime;
        }

        private void SetStatus(Unsigned64 status)
        {
            _status = SetMember(_status, status);
            // Slot 5 holds status.
            _SeqArray[5] = _status;
        }

        private void SetPeriod_List(List_of_SML_PeriodEntry period_List)
        {
            _period_List = SetMember(_period_List, period_List);
            // Slot 6 holds the period list.
            _SeqArray[6] = _period_List;
        }

        private void SetRawdata(OctetString rawdata)
        {
            _rawdata = SetMember(_rawdata, rawdata);
            // Slot 7 holds rawdata, which is optional.
            _SeqArray[7] = _rawdata;
        }

        private void SetPeriodSignature(SML_Signature periodSignature)
        {
            _periodSignature = SetMember(_periodSignature, periodSignature);
            // Slot 8 holds the signature, the last field of the sequence.
            _SeqArray[8] = _periodSignature;
        }

        /// <summary>
        /// Builds one placeholder per field, with its element name, variable name and optional
        /// flag, then lays them out in sequence order. A setter called before this would write into
        /// a null array.
        /// </summary>
        private void CreateMembers()
        {
            _serverId = new OctetString(Resources.XML_EN_serverId, "serverId", false);
            _actTime = new SML_Time(Resources.XML_EN_actTime, "actTime", false);
            _regPeriod = new Unsigned32(Resources.XML_EN_regPeriod, "regPeriod", false);
            _parameterTreePath = new SML_TreePath(Resources.XML_EN_parameterTreePath, "parameterTreePath", false);
            _valTime = new SML_Time(Resources.XML_EN_valTime, "valTime", false);
            _status = new Unsigned64(Resources.XML_EN_status, "status", false);
            _period_List = new List_of_SML_PeriodEntry(Resources.XML_EN_period_List, "period_List", false);
            // Only rawdata and periodSignature are built as optional here. Every other member is
            // built as required.
            _rawdata = new OctetString(Resources.XML_EN_rawdata, "rawdata", true);
            _periodSignature = new SML_Signature(Resources.XML_EN_periodSignature, "periodSignature", true);

            // This array order sets the protocol order of the fields. The slot indexes used in the
            // setters above must match it.
            _SeqArray = new SMLObject[]{
                _serverId
                ,_actTime
                ,_regPeriod
                ,_parameterTreePath
                ,_valTime
                ,_status
                ,_period_List
                ,_rawdata
                ,_periodSignature
            };

        }
    } // end class
} // end namespace
