using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using TOOL;
using Xunit;

public class ConsoleJobsTests
{
	// A console folder for the xbdm stand-in.
	static string ConsoleFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "consolejobs" + Guid.NewGuid().ToString("N"));
		// The variable is set for the whole process, so later tests in the same run also write to
		// this folder until another test replaces it.
		Environment.SetEnvironmentVariable("XBDM_CONSOLE_DIR", Path.Combine(dir, "console"));
		Directory.CreateDirectory(Path.Combine(dir, "console"));
		return dir;
	}

	// Beside it the install folder (stubs/xdk plus the xbreboot stand-in) that the registry setting names.
	static string Setup()
	{
		string dir = ConsoleFolder(), install = Path.Combine(dir, "xdk");
		// Mono keeps its registry in files under MONO_REGISTRY_PATH, so the InstallPath written
		// next stays inside this temp folder.
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
		Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Xbox\\2.0\\SDK").SetValue("InstallPath", install);
		foreach (string file in Directory.GetFiles(Path.Combine(Editor.Repo, "stubs/xdk"), "*", SearchOption.AllDirectories))
		{
			// The substring keeps the part below stubs/xdk, starting with its separator, so
			// stubs/xdk/bin/a.txt is copied to <install>/bin/a.txt.
			string to = install + file.Substring(Path.Combine(Editor.Repo, "stubs/xdk").Length);
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		Directory.CreateDirectory(Path.Combine(install, "bin/win32"));
		File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xbreboot.exe"), Path.Combine(install, "bin/win32/xbreboot.exe"));
		return dir;
	}

	[Fact]
	public void PreviewCopiesTheSceneItsFilesAndTheViewerAndLaunchesIt()
	{
		string dir = Setup(), cwd = Directory.GetCurrentDirectory();
		mainView view = Editor.View;
		view.ResetTool(false);
		// a texture and a shader beside the scene, registered as the .xdx import registers them
		Directory.SetCurrentDirectory(dir);
		File.Copy(Path.Combine(Editor.Repo, "src/TOOL/enginetextures/white.bmp"), "wall.bmp");
		File.WriteAllText("wall.vsh", "float4 vs_main() : POSITION { return 0; }");
		File.WriteAllText("wall.psh", "float4 ps_main() : COLOR { return 1; }");
		TextureNode texture = new TextureNode();
		texture.Filename = "wall.bmp";
		texture.samplerState = new System.Collections.ArrayList();
		new XmlTextureNode("wall").AddTexture(texture, XmlTextureType.Texture2D);
		XmlShaderNode shader = new XmlShaderNode("wall");
		shader.AddVertexShader("wall.vsh", "vs_main");
		shader.AddPixelShader("wall.psh", "ps_main");
		// The private default file name is set so that File > Save writes dir/scene.xedx, the file
		// the asserts compare.
		view.GetType().GetField("strDefaultFilename", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, Path.Combine(dir, "scene.xedx"));
		Editor.Click("menuFileSave_Click");
		// The working directory is restored before Preview and before dir is deleted, so later
		// tests do not run in a removed folder.
		Directory.SetCurrentDirectory(cwd);

		Editor.Click("buttonPreview_Click");

		string viewer = Path.Combine(dir, "console/xE/samples/sceneviewer");
		Assert.Equal(File.ReadAllText(Path.Combine(dir, "scene.xedx")), File.ReadAllText(Path.Combine(viewer, "media/default.xedx")));
		foreach (string file in new[] { "wall.bmp", "wall.vsh", "wall.psh" })
			Assert.Equal(File.ReadAllBytes(Path.Combine(dir, file)), File.ReadAllBytes(Path.Combine(viewer, "media", file)));
		Assert.True(File.Exists(Path.Combine(viewer, "sceneviewer.exe")));
		Assert.Contains(@"launch xE:\samples\sceneviewer\sceneviewer.exe", File.ReadAllText(Path.Combine(dir, "console/console.log")));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void ViewTogglesSendTheirCommandsToTheConsoleFolder()
	{
		string dir = ConsoleFolder();
		foreach (string handler in new[] { "menuViewDrawStyleWireframe_Click", "menuViewDebugDrawBounds_Click", "menuViewDebugDrawLights_Click", "menuViewDebugDrawNormals_Click", "menuViewPerformanceStats_Click" })
			Editor.Click(handler);
		// Each handler adds one "XCMD!D <code>" command after a "__connect__" command, in click
		// order: W, OB, L, RM, S. The expected text begins mid-line, so Contains matches whatever
		// precedes the first command.
		Assert.Contains("XCMD!D W\ncommand XCMD!__connect__\ncommand XCMD!D OB\ncommand XCMD!__connect__\ncommand XCMD!D L\ncommand XCMD!__connect__\ncommand XCMD!D RM\ncommand XCMD!__connect__\ncommand XCMD!D S\n",
			File.ReadAllText(Path.Combine(dir, "console/console.log")));
		Directory.Delete(dir, true);
	}
}
