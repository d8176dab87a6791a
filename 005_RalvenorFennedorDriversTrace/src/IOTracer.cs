/*
 * Sends trace records to two sinks, each with its own threshold: a log file and the subscribers of
 * IOTraceDataEvent. Setup stores both levels and the file path under a lock. Trace compares a
 * record's level with each threshold, then appends the text, raises the event, or both.
 * CreateMessage and CreateHexMessage build the records and stamp them with the wall-clock time and
 * a millisecond tick count.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.Trace
{
    /// <summary>
    /// The one tracer of the application: hands records to the UI through IOTraceDataEvent and
    /// appends them to a log file, each up to its own level.
    /// </summary>
    [Export(typeof(IIOTracer))]
    public class IOTracer : IIOTracer
    {
        #region private vars

        private readonly object _Lock = new object();
        private int _TraceLevelUI;
        private int _TraceLevelLOG;
        private string _TraceFile;

        #endregion

        #region Public events

        public event EventHandler<IOTraceDataEventArgs> IOTraceDataEvent;

        #endregion

        #region Public methods

        public void Setup(string traceFilePath, string traceFileName, int traceLevel, bool traceToFile)
        {
            // Uses one level for both sinks, and traceToFile false sets the file threshold to 0.
            // For example, (…, 4, false) gives a UI level of 4 and no file output.
            Setup(traceFilePath, traceFileName, traceLevel, traceToFile ? traceLevel : 0);
        }

        public void Setup(string traceFilePath, string traceFileName, int traceLevelUI, int traceLevelLOG)
        {
            lock (_Lock)
            {
                _TraceLevelUI = traceLevelUI;
                _TraceLevelLOG = traceLevelLOG;
                // A relative folder is resolved against the current directory at this call, not
                // when records are later written.
                _TraceFile = Path.Combine(Path.GetFullPath(traceFilePath), traceFileName);
            }
        }

        public void Trace(IOTraceData traceData)
        {
            Trace(traceData, IOTraceDataDefinition.Information);
        }

        public void Trace(IOTraceData traceData, int onTraceLevel)
        {
            // Null records and levels of 0 or below are dropped. Before any Setup both thresholds
            // are 0 and the path is null, so nothing is written or raised.
            if (traceData == null || onTraceLevel <= 0)
                return;

            lock (_Lock)
            {
                // A record passes when its level is at most the threshold. With a file threshold
                // of 3, Errors (1) and Information (3) are written but Verbose (4) is not.
                if (onTraceLevel <= _TraceLevelLOG && _TraceFile != null)
                {
                    // The folder is recreated on every write, so one deleted meanwhile comes back.
                    // Any I/O exception reaches the caller.
                    Directory.CreateDirectory(Path.GetDirectoryName(_TraceFile));
                    File.AppendAllText(_TraceFile, traceData.ToString() + Environment.NewLine);
                }
                // Handlers run synchronously on the tracing thread while the lock is held, so file
                // and UI see records in the same order.
                if (onTraceLevel <= _TraceLevelUI)
                    IOTraceDataEvent?.Invoke(this, new IOTraceDataEventArgs { TraceData = traceData });
            }
        }

        public IOTraceData CreateHexMessage(string source, byte[] bytes, IOTraceData.Directions dir)
        {
            return CreateHexMessage(source, bytes, 0, bytes.Length, dir);
        }

        public IOTraceData CreateHexMessage(string source, byte[] bytes, int start, int count, IOTraceData.Directions dir)
        {
            var sb = new StringBuilder();
            for (int i = start; i < start + count; i++)
            {
                // Printable ASCII from 0x20 to 0x7E shows as itself and any other byte as a dot.
                // Bytes 1B 41 give ".A", or "1B 41" in hex mode, where only the first byte gets no
                // leading space.
                if (FormatToPrintableString)
                    sb.Append(bytes[i] >= 0x20 && bytes[i] <= 0x7E ? (char)bytes[i] : '.');
                else
                    sb.Append(sb.Length == 0 ? "" : " ").Append(bytes[i].ToString("X2"));
            }
            return CreateMessage(source, sb.ToString(), dir);
        }

        public IOTraceData CreateMessage(string source, string msg, IOTraceData.Directions dir)
        {
            return new IOTraceData
            {
                Source = source,
                Message = msg,
                Direction = dir,
                LogDateTime = DateTime.Now,
                Timestamp = TicksMS
            };
        }

        #endregion

        #region Public properties

        public bool FormatToPrintableString { get; set; }

        /// <summary>
        /// Milliseconds since system start, unaffected by clock changes, so the gaps between
        /// records can be measured with it.
        /// </summary>
        public long TicksMS
        {
            get { return Environment.TickCount64; }
        }

        public int TraceLevel
        {
            get { return _TraceLevelUI; }
        }

        #endregion
    }
}
