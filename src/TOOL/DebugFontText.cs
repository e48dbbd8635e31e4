using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// DrawText flags beyond DebugFont.FontFlags.
	/// </summary>
	public class FontDrawFlags
	{
		/// <summary>
		/// The text ends at the origin's y instead of starting there.
		/// </summary>
		public const uint Bottom = 0x00000010;
	}

	public partial class DebugFont
	{
		/// <summary>
		/// c0 of the font vertex shader: scales pixel positions to -1..1 with y pointing down.
		/// </summary>
		public void SetScreenRes(int width, int height)
		{
			this.shaderConstant0 = new Vector4(2.0f / width, -2.0f / height, 1.0f, 1.0f);
		}

		/// <summary>
		/// Lays out the first cchText characters from the origin in pixels, one quad per glyph
		/// from its texture rectangle, Offset and Width; the cursor moves by Offset + Advance (as
		/// GetTextExtent counts) and a '\n' starts the next line FontYAdvance lower. The cursor is
		/// left after the last glyph, where DrawText(color, ...) goes on.
		/// </summary>
		public void DrawTextEx(float OriginX, float OriginY, Color color, string Text, int cchText, uint Flags, float MaxPixelWidth)
		{
			float Width = 0, Height = 0;
			this.GetTextExtent(Text, cchText, ref Width, ref Height, false);
			if ((Flags & (uint)FontFlags.Right) != 0)
				OriginX -= Width;
			else if ((Flags & (uint)FontFlags.Center_X) != 0)
				OriginX -= Width / 2.0f;
			if ((Flags & (uint)FontFlags.Center_Y) != 0)
				OriginY -= Height / 2.0f;
			else if ((Flags & FontDrawFlags.Bottom) != 0)
				OriginY -= Height;
			bool truncate = (Flags & (uint)FontFlags.Truncated) != 0 && MaxPixelWidth > 0.0f;

			this.CursorX = OriginX;
			this.CursorY = OriginY;
			float glyphHeight = this.FontHeight * this.YScaleFactor;
			float slant = this.SlantFactor * glyphHeight;
			int argb = color.ToArgb();
			FontVertex[] verts = new FontVertex[cchText * 6];
			int numVerts = 0;

			for (int charCount = 0; charCount < cchText; charCount++)
			{
				char letter = Text[charCount];
				if (letter == '\n')
				{
					this.CursorX = OriginX;
					this.CursorY += this.FontYAdvance * this.YScaleFactor;
					continue;
				}

				GLYPH_ATTR glyph;
				if (letter >= this.MaxGlyph || this.TranslatorTable[letter] == 0)
					glyph = this.Glyphs[0];
				else
					glyph = this.Glyphs[this.TranslatorTable[letter]];

				float x1 = this.CursorX + glyph.Offset * this.XScaleFactor;
				float x2 = x1 + glyph.Width * this.XScaleFactor;
				float y1 = this.CursorY;
				float y2 = y1 + glyphHeight;
				this.CursorX += (glyph.Offset + glyph.Advance) * this.XScaleFactor;

				if (truncate && x2 > OriginX + MaxPixelWidth)
					continue;

				// Two triangles; the top edge leans right by the slant.
				SetVertex(verts, numVerts++, x1 + slant, y1, glyph.tu1, glyph.tv1, argb);
				SetVertex(verts, numVerts++, x2 + slant, y1, glyph.tu2, glyph.tv1, argb);
				SetVertex(verts, numVerts++, x1, y2, glyph.tu1, glyph.tv2, argb);
				SetVertex(verts, numVerts++, x2 + slant, y1, glyph.tu2, glyph.tv1, argb);
				SetVertex(verts, numVerts++, x2, y2, glyph.tu2, glyph.tv2, argb);
				SetVertex(verts, numVerts++, x1, y2, glyph.tu1, glyph.tv2, argb);
			}

			if (numVerts == 0)
				return;

			FontVertex[] used = new FontVertex[numVerts];
			Array.Copy(verts, used, numVerts);
			this.Begin();
			DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.TriangleList, numVerts / 3, used);
			this.End();
		}

		private static void SetVertex(FontVertex[] verts, int i, float x, float y, float tu, float tv, int argb)
		{
			verts[i].p = new Vector4(x, y, 0.0f, 1.0f);
			verts[i].t.X = tu;
			verts[i].t.Y = tv;
			verts[i].c = argb;
		}
	}
}
