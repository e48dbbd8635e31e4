/*
 * Builds a tiny font on disk, an image file and a binary .abc file, and loads it through
 * DebugFont.Create with the base directory pointed at it. After DrawText, it reads the private
 * cursor fields by reflection. The table maps 'a', 'b' and 'c' to glyphs 1 to 3 and every other
 * character to glyph 0.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using TOOL;
using Xunit;

public class DebugFontTests
{
	static float Field(DebugFont font, string name)
	{
		return (float)typeof(DebugFont).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(font);
	}

	[Fact]
	public void DrawTextAdvancesByTheGlyphMetricsAndBreaksLines()
	{
		string dir = Path.Combine(Path.GetTempPath(), "debugfont" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		byte[] tga = new byte[22];
		tga[2] = 2; tga[12] = 1; tga[14] = 1; tga[16] = 32;
		File.WriteAllBytes(Path.Combine(dir, "f.tga"), tga);
		using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "f.abc"))))
		{
			w.Write(5u); w.Write(16f); w.Write(0f); w.Write(0f); w.Write(20f);
			w.Write((short)128);
			for (int c = 0; c < 128; c++)
				w.Write((short)(c >= 'a' && c <= 'c' ? c - 'a' + 1 : 0));
			w.Write((ushort)0);
			w.Write(4u);
			for (short g = 0; g < 4; g++)
			{
				w.Write(0f); w.Write(0f); w.Write(1f); w.Write(1f);
				// By the expected totals, glyph g moves the cursor by g plus 10·g, the first and
				// third shorts written here.
				w.Write(g); w.Write((short)8); w.Write((short)(10 * g)); w.Write((short)0);
			}
		}
		string cwd = Directory.GetCurrentDirectory(), baseDirectory = mainView.BaseDirectory;
		mainView.BaseDirectory = dir;
		DXWindow.d3dDevice = new Device(0, DeviceType.Hardware, new Panel(), CreateFlags.HardwareVertexProcessing, new PresentParameters());
		DebugFont font = new DebugFont();
		font.Create("f");
		// The working directory and base directory are restored and the files deleted right after
		// Create, so the font must already hold everything DrawText uses.
		Directory.SetCurrentDirectory(cwd);
		mainView.BaseDirectory = baseDirectory;
		Directory.Delete(dir, true);
		font.SetScreenRes(640, 480);

		// 'a' moves 1+10, 'b' 2+20; the newline returns to x 5 one FontYAdvance lower; 'c' moves 3+30.
		font.DrawText(5, 7, Color.White, "ab\nc", 0, 0.0f);
		// x: 5 + (1+10) + (2+20) = 38; after the newline, 5 + (3+30) = 38.
		Assert.Equal(38f, Field(font, "CursorX"));
		// y: 7 plus one line advance of 20, the 20f written in the header, gives 27.
		Assert.Equal(27f, Field(font, "CursorY"));
	}
}
