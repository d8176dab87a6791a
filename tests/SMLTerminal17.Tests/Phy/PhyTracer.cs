using System.Collections.Generic;
using System.IO;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace SMLTerminal17.Tests.Phy
{
    /// <summary>
    /// The tracer the ports are given, with the raw-byte level (4) on the UI side and the lines
    /// it shows collected as "&lt;direction&gt; &lt;message&gt;".
    /// </summary>
    internal static class PhyTracer
    {
        public static IIOTracer Create(List<string> seen)
        {
            IIOTracer tracer = new IOTracer();
            tracer.Setup(Path.GetTempPath(), Path.GetRandomFileName(), IOTraceDataDefinition.Verbose, 0);
            tracer.IOTraceDataEvent += (s, e) => { lock (seen) seen.Add(e.TraceData.InOut + " " + e.TraceData.Message); };
            return tracer;
        }
    }
}
