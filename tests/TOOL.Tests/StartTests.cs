using System;
using System.Threading;
using TOOL;
using Xunit;

public class StartTests
{
	[Fact]
	public void HiPerfTimerMeasuresThroughTheKernel32Shim()
	{
		Type type = typeof(mainView).Assembly.GetType("TOOL.HiPerfTimer");
		object timer = Activator.CreateInstance(type, true);
		type.GetMethod("Start").Invoke(timer, null);
		Thread.Sleep(20);
		type.GetMethod("Stop").Invoke(timer, null);
		Assert.InRange((double)type.GetProperty("Duration").GetValue(timer), 0.015, 5.0);
	}
}
