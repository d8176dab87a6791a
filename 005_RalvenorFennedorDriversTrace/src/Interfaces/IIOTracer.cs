/*
 * Describes a tracer that is configured through Setup, receives entries through Trace with an
 * optional level, builds entries through the Create methods and hands entries to subscribers of
 * IOTraceDataEvent.
 */
using System;

namespace Ralvenor.Fennedor.Drivers.Trace.Interfaces
{
    public interface IIOTracer
    {
        #region Public events

        event EventHandler<IOTraceDataEventArgs> IOTraceDataEvent;

        #endregion

        #region Public methods

        void Setup(string traceFilePath, string traceFileName, int traceLevel, bool traceToFile);
        /// <summary>
        /// Unlike the overload above, this one takes separate levels for UI and log instead of one
        /// level plus a file flag.
        /// </summary>
        void Setup(string traceFilePath, string traceFileName, int traceLevelUI, int traceLevelLOG);

        void Trace(IOTraceData traceData);
        void Trace(IOTraceData traceData, int onTraceLevel);

        IOTraceData CreateHexMessage(string source, byte[] bytes, IOTraceData.Directions dir);
        IOTraceData CreateHexMessage(string source, byte[] bytes, int start, int count, IOTraceData.Directions dir);
        IOTraceData CreateMessage(string source, string msg, IOTraceData.Directions dir);
        #endregion

        #region Public properties

        bool FormatToPrintableString { get; set; }
        long TicksMS { get; }

        int TraceLevel { get; }
        #endregion

    }

  
}
