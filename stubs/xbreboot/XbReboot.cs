// Stands in for the console reboot tool: starts a title that must exist in the console folder.
using System;
using System.IO;

static class XbReboot
{
	// The console folder is the one the xbdm stand-in uses: XBDM_CONSOLE_DIR, else <xedk>/console.
	static int Main(string[] args)
	{
		string title = args.Length > 0 ? args[args.Length - 1] : "";
		string console = Environment.GetEnvironmentVariable("XBDM_CONSOLE_DIR");
		if (string.IsNullOrEmpty(console))
			console = Path.Combine(Environment.GetEnvironmentVariable("xedk") ?? ".", "console");

		// xE:\a\b is <folder>/xE/a/b
		int colon = title.IndexOf(':');
		string path = colon > 0 ? Path.Combine(console, title.Substring(0, colon)) + "/" + title.Substring(colon + 1).Replace('\\', '/') : "";
		if (!File.Exists(path))
		{
			Console.Error.WriteLine("xbreboot: no title " + title);
			return 1;
		}
		File.AppendAllText(Path.Combine(console, "console.log"), "launch " + title + "\n");
		return 0;
	}
}
