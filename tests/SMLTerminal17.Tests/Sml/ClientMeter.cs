/*
 * Runs MeterStandIn.Program.Run on a thread-pool task, with a cancellation token and a TextWriter
 * that collects its log, and blocks the constructor until a listening line appears. Port is parsed
 * from that line. Dispose cancels the token and waits up to 5 s for the task.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SMLTerminal17.Tests.Sml
{
    /// <summary>
    /// Runs the stand-in meter (stubs/MeterStandIn) in-process on a background task until
    /// disposed; Port is its TCP port when started with "--tcp 0".
    /// </summary>
    internal sealed class ClientMeter : IDisposable
    {
        private readonly CancellationTokenSource _Cancel = new CancellationTokenSource();
        private readonly LogWriter _Log = new LogWriter();
        private readonly Task<int> _Task;

        public int Port { get; }

        public ClientMeter(params string[] args)
        {
            _Task = Task.Run(() => MeterStandIn.Program.Run(args, _Log, _Cancel.Token));
            // The exception carries the whole log, so a failed start shows why.
            if (!_Log.Listening.Wait(10000))
                throw new TimeoutException("stand-in meter did not start: " + _Log);
            string log = _Log.ToString();
            int colon = log.IndexOf("listening on 127.0.0.1:", StringComparison.Ordinal);
            if (colon >= 0)
                Port = int.Parse(log.Substring(colon + 23).Split('\n')[0].Trim());
        }

        public void Dispose()
        {
            _Cancel.Cancel();
            try
            {
                // An AggregateException from a faulted or cancelled task is ignored.
                _Task.Wait(5000);
            }
            catch (AggregateException)
            {
            }
            _Cancel.Dispose();
        }

        private sealed class LogWriter : TextWriter
        {
            private readonly StringBuilder _Text = new StringBuilder();

            /// <summary> Set once the meter has written where it listens </summary>
            public ManualResetEventSlim Listening { get; } = new ManualResetEventSlim();

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                lock (_Text)
                {
                    _Text.Append(value);
                    // Set only at a newline, so the whole line with the port number is in the
                    // buffer before the constructor parses it.
                    if (value == '\n' && _Text.ToString().Contains("listening on "))
                        Listening.Set();
                }
            }

            public override string ToString()
            {
                lock (_Text)
                {
                    return _Text.ToString();
                }
            }
        }
    }
}
