using System;
using System.IO;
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

	[Fact]
	public void ConsoleObjectCopiesIntoTheConsoleFolderAndLogsCommands()
	{
		string console = Path.Combine(Path.GetTempPath(), "console" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(console);
		Environment.SetEnvironmentVariable("XBDM_CONSOLE_DIR", console);
		string scene = Path.Combine(console, "scene.xedx");
		File.WriteAllText(scene, "scene");

		GODXboxObject box = new GODXboxObject();
		Assert.True(box.MakeDir(@"xE:\samples\sceneviewer\media\"));
		Assert.True(box.MakeDir(@"xE:\samples\sceneviewer\media\"));
		Assert.True(box.CopyFile(scene, @"xE:\samples\sceneviewer\media\default.xedx", true));
		Assert.False(box.CopyFile(scene + ".missing", @"xE:\samples\sceneviewer\media\other.xedx", true));
		Assert.True(box.Connect());
		Assert.True(box.SendCommand("D W"));
		box.Disconnect();

		Assert.Equal("scene", File.ReadAllText(Path.Combine(console, "xE/samples/sceneviewer/media/default.xedx")));
		Assert.Contains("XCMD!D W", File.ReadAllText(Path.Combine(console, "console.log")));
		Directory.Delete(console, true);
	}
}
