/*
 * Holds one trace entry: its direction, time values, source, message and a selection flag. Setting
 * Direction also recomputes the InOut arrow text, and ToString combines timestamp, arrow, source
 * and message into one fixed-width line. IOTraceDataEventArgs carries such an entry to event
 * handlers.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.Trace
{
    public class IOTraceData
    {
        #region Public types
        public enum Directions { None, In, Out }
        #endregion

        #region private vars

        private Directions _Direction;
        private bool _IsSelected = false;

        #endregion

        #region static method
        /// <summary>
        /// Maps a direction to its arrow text; None, and any value outside the enum, falls to the
        /// default "--".
        /// </summary>
        public static string GetInOut(Directions direction)
        {
            switch (direction)
            {
                case Directions.In: return "<-";
                case Directions.Out: return "->";
                default: return "--";
            }
        }
        #endregion

        public Directions Direction
        {
            get { return _Direction; }
            set
            {
                _Direction = value;
                // InOut is only filled here, so a new instance keeps InOut null until Direction is
                // assigned, even though _Direction already reads None.
                InOut = GetInOut(value);
            }
        }
        public string InOut { get; private set; }

        public DateTime LogDateTime { get; set; }
        public long Timestamp { get; set; }
		
		/// <summary> Irgendwer, der diese Meldung geschickt hat
		/// </summary>
		public string Source { get; set; }
		
		/// <summary> Die eigentliche Meldung
		/// </summary>
		public string Message { get; set; }

        /// <summary> Zusammensetzung von Zeit, R/T und Meldung</summary>
        public override string ToString()
        {
            // Timestamp is zero-padded to ten digits, then left-aligned in 12 columns, and Source
            // is right-aligned in 12; e.g. Timestamp 42 gives "0000000042  " before the arrow.
            return String.Format("{0,-12} {1} {2,12} {3}", Timestamp.ToString("0000000000"), InOut, Source, Message);
        }


        public bool IsSelected { get { return _IsSelected; } set { _IsSelected = value; } }
    }

    public class IOTraceDataEventArgs : EventArgs
    {
        public IOTraceData TraceData { get; set; }
    }
}
