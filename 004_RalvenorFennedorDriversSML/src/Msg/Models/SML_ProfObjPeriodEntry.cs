using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    /// <summary>
    ///     Used to create SML_ProfObjPeriodEntry Objects.
    /// </summary>
    public sealed class SML_ProfObjPeriodEntry : SMLSequence
    {
        /// <summary>
        ///     The Name of the SMLObject
        /// </summary>
        public new const string ConstSMLObjName = "SML_ProfObjPeriodEntry";

        /// <summary>
        ///     Holds the SML time
        /// </summary>
        private SML_Time _valTime;

        /// <summary>
        ///     Holds the Status
        /// </summary>
        private Unsigned64 _status;

        /// <summary>
        ///     Holds the Value List
        /// </summary>
        private List_of_SML_ValueEntry _value_List;

        /// <summary>
        ///     Holds the Period Signature
        /// </summary>
        private SML_Signature _periodSignature;

        /// <summary>
        ///     Sets/Returns the SML time
        /// </summary>
        public SML_Time ValTime
        {
            get => _valTime;
            set => SetValTime(value);
        }

        /// <summary>
        ///     Sets/Returns the Status
        /// </summary>
        public Unsigned64 Status
        {
            get => _status;
            set => SetStatus(value);
        }

        /// <summary>
        ///     Sets/Returns the Value List
        /// </summary>
        public List_of_SML_ValueEntry ValueList
        {
            get => _value_List;
            set => SetValueList(value);
        }

        /// <summary>
        ///     Sets/Returns the Period Signature
        /// </summary>
        public SML_Signature PeriodSignature
        {
            get => _periodSignature;
            set => SetPeriodSignature(value);
        }

        /// <summary>
        ///     Meta Object Name of SML_ProfObjPeriodEntry
        /// </summary>
        public SML_ProfObjPeriodEntry() : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        internal SML_ProfObjPeriodEntry(string xmlElemName, string varName, bool isOptional) : base()
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }

        /// <summary>
        ///     Full constructor
        /// </summary>
        /// <param name="valTime">
        ///     SML_Time valTime
        /// </param>
        /// <param name="status">
        ///     Unsigned64 status
        /// </param>
        /// <param name="value_List">
        ///     List_of_SML_ValueEntry value_List
        /// </param>
        /// <param name="periodSignature">
        ///     SML_Signature periodSignature
        /// </param>
        public SML_ProfObjPeriodEntry(SML_Time valTime, Unsigned64 status, List_of_SML_ValueEntry value_List,
            SML_Signature periodSignature) : base()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetValTime(valTime);
            SetStatus(status);
            SetValueList(value_List);
            SetPeriodSignature(periodSignature);
        }

        /// <summary>
        ///     Sets the SML time member to a new value.
        /// </summary>
        /// <param name="valTime">
        ///     SML_Time valTime
        /// </param>
        private void SetValTime(SML_Time valTime)
        {
            // Slot 0 holds valTime; each setter keeps its field and its array slot pointing to the
            // same object.
            _valTime = SetMember(_valTime, valTime);
            _SeqArray[0] = _valTime;
        }

        /// <summary>
        ///     Set the Status member to a new value.
        /// </summary>
        /// <param name="status">
        ///     Unsigned64 status
        /// </param>
        private void SetStatus(Unsigned64 status)
        {
            _status = SetMember(_status, status);
            // Slot 1 holds status.
            _SeqArray[1] = _status;
        }

        /// <summary>
        ///     Set the Value List member to a new value.
        /// </summary>
        /// <param name="value_List">
        ///     List_of_SML_ValueEntry value_List
        /// </param>
        private void SetValueList(List_of_SML_ValueEntry value_List)
        {
            _value_List = SetMember(_value_List, value_List);
            // Slot 2 holds the value list.
            _SeqArray[2] = _value_List;
        }

        /// <summary>
        ///     Set the Period Signature member to a new value.
        /// </summary>
        /// <param name="periodSignature">
        ///     SML_Signature periodSignature
        /// </param>
        private void SetPeriodSignature(SML_Signature periodSignature)
        {
            _periodSignature = SetMember(_periodSignature, periodSignature);
            // Slot 3 holds the signature, which is the only optional field in this sequence.
            _SeqArray[3] = _periodSignature;
        }

        private void CreateMembers()
        {
            _valTime = new SML_Time(Resources.XML_EN_valTime, "valTime", false);
            _status = new Unsigned64(Resources.XML_EN_status, "status", false);
            _value_List = new List_of_SML_ValueEntry(Resources.XML_EN_value_List, "value_List", false);
            // Only the period signature is created as optional, so it may be missing from an
            // entry. The other three fields are mandatory.
            _periodSignature = new SML_Signature(Resources.XML_EN_periodSignature, "periodSignature", true);
            // The order valTime, status, value_List, periodSignature sets the order on the wire
            // and matches the slot indices 0 to 3 used by the setters.
            _SeqArray = new SMLObject[] {_valTime, _status, _value_List, _periodSignature};
        }
    }
}
