/*
 * Starts socat with two raw, non-echoing pty ends linked into a fresh temp directory and blocks
 * until both links exist, so a test can open PathA and PathB as soon as the constructor returns.
 * Dispose kills socat if it is still running, waits for it, then deletes the directory and its
 * links.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SMLTerminal17.Tests.Helpers
{
    /// <summary>
    /// Two linked ttys made by socat (pty,raw,echo=0 on both ends) in a temp dir: what is written
    /// to PathA is read on PathB and back. Dispose stops socat and removes the dir.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        private readonly Process _Socat;
        private readonly string _Dir;

        public string PathA { get; }
        public string PathB { get; }

        public PtyPair()
        {
            _Dir = Path.Combine(Path.GetTempPath(), "pty-" + Path.GetRandomFileName());
            Directory.CreateDirectory(_Dir);
            PathA = Path.Combine(_Dir, "A");
            PathB = Path.Combine(_Dir, "B");
            var psi = new ProcessStartInfo("socat")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            // Each link= option makes socat put a symlink at that path to the pty it opens; the
            // wait loop below watches for these two files.
            foreach (string arg in new[] { "-d", "-d", "pty,raw,echo=0,link=" + PathA, "pty,raw,echo=0,link=" + PathB })
                psi.ArgumentList.Add(arg);
            _Socat = Process.Start(psi);
            // Both redirected streams are read asynchronously and discarded, so a filled pipe
            // cannot stall socat.
            _Socat.ErrorDataReceived += (s, e) => { };
            _Socat.OutputDataReceived += (s, e) => { };
            _Socat.BeginErrorReadLine();
            _Socat.BeginOutputReadLine();

            var watch = Stopwatch.StartNew();
            while (!(File.Exists(PathA) && File.Exists(PathB)))
            {
                // Fails after 10 s, or as soon as socat exits; Dispose runs first because the
                // caller never receives an object to dispose.
                if (_Socat.HasExited || watch.ElapsedMilliseconds > 10000)
                {
                    Dispose();
                    throw new InvalidOperationException("socat did not create the pty pair");
                }
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            try
            {
                if (!_Socat.HasExited)
                {
                    _Socat.Kill();
                    _Socat.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            _Socat.Dispose();
            try
            {
                Directory.Delete(_Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
