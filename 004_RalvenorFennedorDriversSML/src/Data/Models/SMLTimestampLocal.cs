/*
 * XML-serializable model of a timestamp with optional local and summer-time offsets; each setter
 * raises a property-change notification through the base class. ToString reads both offsets as
 * minutes, adds them to the timestamp and formats the result for display.
 */
using System;
using System.Xml.Serialization;

using Ralvenor.Fennedor.Drivers.SML.Utilities;


namespace Ralvenor.Fennedor.Drivers.SML.Data.Models

{
    [Serializable]
    [XmlType(Namespace = "http://www.sym2.org")]
    [XmlRoot(ElementName = "SML_TimestampLocal")]
    public class SMLTimestampLocal : SMLDataBase
    {
        private DateTime _timestamp;
        private short? _localOffset;
        private short? _summerTimeOffset;

        public DateTime timestamp
        {
            get { return _timestamp; }
            set
            {
                _timestamp = value;
                NotifyOfPropertyChange("timestamp");
            }
        }

        public short? localOffset
        {
            get { return _localOffset; }
            set
            {
                _localOffset = value;
                NotifyOfPropertyChange("localOffset");
            }
        }

        public short? summerTimeOffset
        {
            get { return _summerTimeOffset; }
            set
            {
                _summerTimeOffset = value;
                NotifyOfPropertyChange("summerTimeOffset");
            }
        }


        #region Additional structures

        public override string ToString()
        {
            // A null offset leaves its span at zero, so a missing offset does not shift the time.
            var localOffsetSpan = new TimeSpan();
            var summerTimeOffsetSpan = new TimeSpan();

            if (this.localOffset != null)
            {
                // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so
                // the offset counts as minutes.
                localOffsetSpan = new TimeSpan(0, 0, (int)this.localOffset.Value, 0, 0);
            }

            if (this.summerTimeOffset != null)
            {
                summerTimeOffsetSpan = new TimeSpan(0, 0, (int)this.summerTimeOffset.Value, 0, 0);
            }

            // Only the shown text is shifted, not the stored timestamp. For example, 10:00 with
            // localOffset 60 and summerTimeOffset 60 displays as 12:00, in the current culture's
            // DateTime format.
            return (this.timestamp + localOffsetSpan + summerTimeOffsetSpan).ToString();
        }
        #endregion
    }
}
