/*
 * Models an SML local timestamp as a three-member sequence: a timestamp followed by two signed
 * 16-bit offsets. _SeqArray holds the members in sequence order. Each private setter writes both
 * the typed field and the matching array slot, so the properties and the array refer to the same
 * objects.
 */
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Msg.Models
{
    public sealed class SML_TimestampLocal : SMLSequence
    {
        #region Konstanten (public)

        public const string ConstSMLObjName = "SML_TimestampLocal";

        #endregion

        #region private und protected Felder

        private SML_Timestamp  _timestamp;
        private Integer16      _localOffset;
        private Integer16      _summerTimeOffset;
        #endregion

        #region public Properties

        public SML_Timestamp Timestamp
        {
            get { return _timestamp; }
        }
        public Integer16 LocalOffset
        {
            get { return _localOffset; }
        }
        public Integer16 SummerTimeOffset
        {
            get { return _summerTimeOffset; }
        }

        #endregion

        #region Konstruktoren

        public SML_TimestampLocal()
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
        }

        public SML_TimestampLocal(string xmlElemName, string varName, bool isOptional)
        {
            SetMetaData(ConstSMLObjName, xmlElemName, varName, isOptional);
            CreateMembers();
        }
        #region Konstruktoren

        /// <summary>
        /// Creates default members first, because the setters write into _SeqArray by index. The
        /// given objects then replace them one by one through SetMember.
        /// </summary>
        public SML_TimestampLocal(SML_Timestamp timestamp, Integer16 localOffset, Integer16 summerTimeOffset)
        {
            SetMetaObjName(ConstSMLObjName);
            CreateMembers();
            SetTime(timestamp);
            SetLocalOffset(localOffset); 
            SetSummerTimeOffset(summerTimeOffset);
        }

        private void SetTime(SML_Timestamp timestamp)
        {
            // Slot 0 must stay the timestamp, and slots 1 and 2 the local and summer-time offsets,
            // matching the order in CreateMembers.
            _timestamp = SetMember(_timestamp, timestamp);
            _SeqArray[0] = _timestamp;
        }

        private void SetLocalOffset(Integer16 localOffset)
        {
            _localOffset = SetMember(_localOffset, localOffset);
            _SeqArray[1] = _localOffset;
        }

        private void SetSummerTimeOffset(Integer16 summerTimeOffset)
        {
            _summerTimeOffset = SetMember(_summerTimeOffset, summerTimeOffset);
            _SeqArray[2] = _summerTimeOffset;
        }
        #endregion

        #endregion

        #region private und protected Methoden

        private void CreateMembers()
        {
            // All three members are created as required (optional flag false), each with its own
            // element and variable name.
            _timestamp          = new SML_Timestamp(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_timestamp, "timestamp", false);
            _localOffset        = new Integer16(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_localOffset, "localOffset", false);
            _summerTimeOffset   = new Integer16(Ralvenor.Fennedor.Drivers.SML.Properties.Resources.XML_EN_summerTimeOffset, "summerTimeOffset", false);
            _SeqArray           = new SMLObject[]{_timestamp, _localOffset, _summerTimeOffset};
        }

        #endregion
    }
}
