// Stand-in for the electricity meter that SMLTerminal17 talks to (a device this machine lacks).
// Entry point: the first argument is the mode word, which picks the device part to play; the
// line options (--tcp PORT | --tty PATH) are shared by all modes (see Lines.cs).
//   sml : the meter's SML side, plain V1 or inside HDLC, answers from its stored values (SmlMeter.cs)
//   dlt645 : the meter's boot loader, takes a firmware update and writes the file to --out (Dlt645BootLoader.cs)

#region Using Directives

using System;
using System.IO;
using System.Threading;

#endregion

namespace MeterStandIn
{
    /// <summary>
    /// Parses the command line and runs the chosen mode on the chosen line until cancelled
    /// (Ctrl+C when started as a program).
    /// </summary>
    public static class Program
    {
        #region Const

        private const string Usage =
            "usage: MeterStandIn sml (--tcp PORT | --tty PATH) [--value KEY=TYPE:VALUE]... [--values FILE] [--push MS]\n" +
            "  KEY: PATH[@ATTR][/CHILD]... in hex, PATH entries joined by '/'; TYPE: bool hex str i8 i16 i32 i64 u8 u16 u32 u64";

        #endregion

        #region Public methods

        public static int Main(string[] args)
        {
            using (var cancel = new CancellationTokenSource())
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; cancel.Cancel(); };
                return Run(args, Console.Out, cancel.Token);
            }
        }

        /// <summary>
        /// Runs one mode until the token is cancelled; returns the exit code (2 on a wrong command
        /// line). Every line of progress goes to log, the first one naming where it listens.
        /// </summary>
        public static int Run(string[] args, TextWriter log, CancellationToken token)
        {
            Options options;
            try
            {
                options = Options.Parse(args);
                switch (options.Mode)
                {
                    case "sml":
                        var meter = new SmlMeter(options, log);
                        LineHost.Run(options, meter.Serve, log, token);
                        return 0;
                    case "dlt645":
                        var bootLoader = new Dlt645BootLoader(options.Get("out") ?? throw new ArgumentException("--out FILE is missing"));
                        LineHost.Run(options, bootLoader.Serve, log, token);
                        return 0;
                    default:
                        throw new ArgumentException("unknown mode '" + options.Mode + "'");
                }
            }
            catch (ArgumentException ex)
            {
                log.WriteLine(ex.Message);
                log.WriteLine(Usage);
                return 2;
            }
        }

        #endregion
    }
}
