/*
 * Times an interval with the Windows high-resolution performance counter: Start and Stop each
 * record a raw tick count, and Duration turns their difference into seconds using the counter
 * frequency read once in the constructor.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace TOOL
{
	class HiPerfTimer
	{
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);

		private long startTime, stopTime;
		private long freq;
	
		// Constructor
		public HiPerfTimer()
		{
			startTime = 0;
			stopTime  = 0;

			if (QueryPerformanceFrequency(out freq) == false)
			{
				// high-performance counter not supported
				throw new Win32Exception();
			}
		}

		public void Start()
		{
			// lets do the waiting threads there work
			Thread.Sleep(0);

			QueryPerformanceCounter(out startTime);
		}

		public void Stop()
		{
			QueryPerformanceCounter(out stopTime);
		}

		public double Duration
		{
			get
			{
				// For example, 3,000,000 ticks at a frequency of 10,000,000 gives 0.3 seconds.
				return (double) (stopTime - startTime) / (double) freq;
			}
		}

	}
}
