using System.Collections.Generic;
using System.IO;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
using Xunit;

namespace SMLTerminal17.Tests.Trace
{
    public class IOTracerTests
    {
        [Fact]
        public void Trace_ReachesEventAndFileUpToTheirLevels()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            IIOTracer tracer = new IOTracer();
            tracer.Setup(dir, "trace.log", IOTraceDataDefinition.Information, IOTraceDataDefinition.Verbose);
            var seen = new List<string>();
            tracer.IOTraceDataEvent += (s, e) => seen.Add(e.TraceData.Message);

            tracer.Trace(tracer.CreateMessage("test", "info", IOTraceData.Directions.None));
            tracer.Trace(tracer.CreateHexMessage("test", new byte[] { 0x1B, 0xAB }, IOTraceData.Directions.Out), IOTraceDataDefinition.Verbose);
            tracer.Trace(tracer.CreateMessage("test", "debug", IOTraceData.Directions.In), IOTraceDataDefinition.Debug);

            Assert.Equal(new[] { "info" }, seen);
            string[] lines = File.ReadAllLines(Path.Combine(dir, "trace.log"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("--         test info", lines[0]);
            Assert.EndsWith("->         test 1B AB", lines[1]);
        }

        [Fact]
        public void CreateHexMessage_PrintableSliceAndLevelZeroIsOff()
        {
            IIOTracer tracer = new IOTracer();
            tracer.Setup(Path.GetTempPath(), Path.GetRandomFileName(), 0, 0);
            bool raised = false;
            tracer.IOTraceDataEvent += (s, e) => raised = true;
            tracer.FormatToPrintableString = true;

            IOTraceData rec = tracer.CreateHexMessage("p", new byte[] { 0x00, 0x41, 0x0D, 0x7A, 0x7F }, 1, 3, IOTraceData.Directions.In);
            tracer.Trace(rec, IOTraceDataDefinition.Errors);

            Assert.Equal("A.z", rec.Message);
            Assert.Equal("<-", rec.InOut);
            Assert.False(raised);
        }
    }
}
