/*
 * Models an SML timestamped value as a three-member sequence of SML_Time, SML_Status and
 * SML_SimpleValue. The properties and the full constructor all route through private setters. Each
 * setter passes the new member through SetMember and puts the result into its fixed _SeqArray
 * slot, so the typed fields and the sequence array refer to the same objects.
 */
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_TimestampedValue : SMLSequence
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_TimestampedValue";
        #endregion

        #region private und protected Felder

        private SML_Time _smlTime;
        private SML_Status _status;
        private SML_SimpleValue _smlSimpleValue;

        #endregion

        #region public Properties

        public SML_Time SmlTime
        {
            get { return _smlTime; }
            set { SetTime(value); }
        }

        public SML_Status Status
        {
            get { return _status; }
            set { SetStatus(value); }
        }

        public SML_SimpleValue SmlSimpleValue
        {
            get { return _smlSimpleValue; }
            set { SetSimpleValue(value); }
        }

        #endregion

        #region Konstruktoren

        public SML_TimestampedValue()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        public SML_TimestampedValue(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }
        #region Konstruktoren

        /// <summary>
        /// CreateMembers runs first so that _SeqArray exists before the setters index into it.
        /// </summary>
        public SML_TimestampedValue(SML_Time time, SML_Status status, SML_SimpleValue simpleValue)
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetTime(time);
            SetStatus(status);
            SetSimpleValue(simpleValue);
        }

        private void SetTime(SML_Time time)
        {
            _smlTime = SetMember(_smlTime, time);
            // Slots 0, 1 and 2 hold time, status and simple value, in the order CreateMembers sets
            // up.
            _SeqArray[0] = _smlTime;
        }

        private void SetStatus(SML_Status status)
        {
            _status = SetMember(_status, status);
            _SeqArray[1] = _status;
        }

        private void SetSimpleValue(SML_SimpleValue simpleValue)
        {
            _smlSimpleValue = SetMember(_smlSimpleValue, simpleValue);
            _SeqArray[2] = _smlSimpleValue;
        }

        #endregion

        #endregion

        #region private und protected Methoden

        private void CreateMembers()
        {
            _smlTime        = new SML_Time(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_smlTime, "smlTime", false);
            _status         = new SML_Status(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_status, "status", false);
            // Unlike the other two members, the simple value gets ConstImplicit instead of an
            // element-name resource; all three are required.
            _smlSimpleValue = new SML_SimpleValue(ConstImplicit, "smlsimpleValue", false);
            _SeqArray       = new SMLObject[]{_smlTime, _status, _smlSimpleValue};
        }

        #endregion
    }
}
