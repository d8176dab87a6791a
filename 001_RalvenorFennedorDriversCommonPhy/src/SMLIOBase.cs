/*
 * Gives the channel classes a millisecond clock. With a Stopwatch frequency of 10,000,000, a
 * timestamp of 25,000,000 becomes 2500 ms.
 */
using System;
using System.Diagnostics;

namespace Ralvenor.Fennedor.Drivers.CommonPhyIO
{
    public class SMLIOBase
    {
        protected long GetTicksMs()
        {
            var ticksPerMs = Stopwatch.Frequency / 1000d;
            long curCount = Stopwatch.GetTimestamp();
            var elapsed = Convert.ToInt64(curCount / ticksPerMs);

            return (elapsed);
        }
    }
}
