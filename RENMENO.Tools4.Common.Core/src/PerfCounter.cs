/*
 * Times a block of code with the Windows high-resolution performance counter. Start stores the
 * current count, and Finish reads it again and divides the tick difference by the counter
 * frequency, giving elapsed seconds.
 */
using System.Runtime.InteropServices;

namespace RENMENO.Tools4.Common.Core
{
    /// <summary>
    /// Simple measure structure to count ms for code blocks
    /// http://www.codeproject.com/KB/threads/StopWatch.aspx
    /// http://bytes.com/topic/net/insights/548794-why-instrument-code-performance-matters
    /// </summary>
    public struct PerfCounter
    {
        long _start;

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter
        (
            ref long performanceCount
        );

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency
        (
            ref long frequency
        );

        public void Start()
        {
            _start = 0;
            QueryPerformanceCounter(ref _start);
        }

        public float Finish()
        {
            long stop = 0;
            QueryPerformanceCounter(ref stop);

            long frequency = 0;
            QueryPerformanceFrequency(ref frequency);

            // Casting to float first avoids integer division: 5,000,000 ticks at 10,000,000 per
            // second gives 0.5 rather than 0.
            return ((float)(stop - _start)) / frequency;
        }
    }
}
