/*
 * Measures elapsed seconds with the Windows high-resolution performance counter. Start stores the
 * current tick count in the struct, and Finish reads the counter again and divides the tick
 * difference by the counter frequency. Because this is a struct, Finish must be called on the same
 * variable that Start was called on.
 */
using System.Runtime.InteropServices;


namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public struct PerfCounter
    {
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(ref long performanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(ref long frequency);

        private long _start;


        public void Start()
        {
            _start = 0;

            QueryPerformanceCounter(ref _start);
        }

        public float Finish()
        {
            // Finish counter:
            long finish = 0;
            QueryPerformanceCounter(ref finish);

            // Frequency:
            long frq = 0;
            QueryPerformanceFrequency(ref frq);

            // Example: 3,000,000 elapsed ticks at a frequency of 10,000,000 per second gives 0.3
            // seconds.
            return 1.0f * (finish - _start) / frq;
        }
    }
}
