/*
 * Renders bitmap-font text with Direct3D. Create loads a .tga glyph texture and a binary .abc
 * metrics file, then builds the vertex and pixel shaders that all instances share. GetTextExtent
 * measures a string from each glyph's Offset and Advance, picking glyphs through TranslatorTable.
 * CreateTexture uses that size to render a string into a new render-target texture. Begin and End
 * set up and restore device state around drawing and may nest; only the outermost pair touches the
 * device. Create must run before text is measured or drawn, since it fills the glyph tables and
 * the shaders.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL{
	/////////////////////////////////////////////////////////////////////
	public partial class DebugFont{
		
        /// <summary>
        /// Shared by every DebugFont and built once, by the first CreateShaders call; Destroy
        /// leaves them in place.
        /// </summary>
        static VertexShader FontVertexShader = null;
		static PixelShader FontPixelShader = null;
		static VertexDeclaration FontVertexDeclaration = null;

		private float FontHeight;
		private float FontTopPadding;
		private float FontBottomPadding;
		private float FontYAdvance;
		private float XScaleFactor;
		private float YScaleFactor;
		private float SlantFactor;
		private float CursorX;
		private float CursorY;
		private short MaxGlyph;
		/// <summary>
		/// Maps a character code to an index into Glyphs. It has MaxGlyph entries, and 0 marks a
		/// code with no glyph of its own, which then uses Glyphs[0].
		/// </summary>
		private short []TranslatorTable;
		private uint NumGlyphs;
		private GLYPH_ATTR [] Glyphs;
		/// <summary>
		/// SavedState is static, so all fonts share one state block; SaveState, set by Create,
		/// decides whether Begin captures into it and End applies it.
		/// </summary>
		private bool SaveState;
		public static StateBlock SavedState;
		private Texture FontTexture;	
		/// <summary>
		/// Counts Begin calls not yet matched by End; only the change from 0 to 1 and back to 0
		/// touches the device.
		/// </summary>
		private uint NestedBeginCount;
		private Color CurrentColor;
		private Vector4 shaderConstant0;
		private string Errors;
		private Matrix ViewMatrix;
		private Matrix ProjectionMatrix;


		/// <summary>
		/// Bit flags combined into DrawText's uint Flags argument; Left is 0, meaning no alignment
		/// bit is set.
		/// </summary>
		public enum FontFlags
		{
			Left       = 0x00000000,
			Right	   = 0x00000001,
			Center_X   = 0x00000002,
			Center_Y   = 0x00000004,
			Truncated  = 0x00000008
		}
		/// <summary>
		/// Layout matches FontVertexDeclaration: a 16-byte position at offset 0, an 8-byte texture
		/// coordinate at 16 and a 4-byte packed color at 24.
		/// </summary>
		private struct FontVertex
		{
			public Vector4		p;
			public Vector2		t;
			public int			c;
		}



        private void CreateShaders()
        {
			string data;
			GraphicsStream code;
			VertexElement[] VertexDecl;
            
			// The vertex shader multiplies the incoming position by c0 and adds c1 to form the
			// output position, and passes the texture coordinate and color through unchanged.
			if(FontVertexShader == null)
            {
	            data = "vs_2_0"
					+"\n" + "dcl_position v0"
   				    +"\n" + "dcl_texcoord v1"
					+"\n" + "dcl_color v2"
            	    +"\n" + "def c0, 0.003125, -0.0041666667, 1, 1"
        	        +"\n" + "def c1, -1, 1, 0, 0"
    	            +"\n" + "mul  r0, v0, c0"
	                +"\n" + "add  oPos, r0, c1"
                    +"\n" + "mov  oT0, v1"
					+"\n" + "mov  oD0, v2 ";

				  code = ShaderLoader.FromString(data,null,null,0,out Errors);

					// Offsets 0, 16 and 24 must follow the FontVertex field sizes; changing a
					// field type means changing these offsets too.
					VertexElement[] FontVertexElements = new VertexElement[]
										 {
										    new VertexElement(0, 0, DeclarationType.Float4, DeclarationMethod.Default, DeclarationUsage.Position, 0),
											new VertexElement(0, 16, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
											new VertexElement(0, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
										    VertexElement.VertexDeclarationEnd
										 };

				VertexDecl = FontVertexElements;
											    
				FontVertexDeclaration = new VertexDeclaration(DXWindow.d3dDevice, VertexDecl);

				FontVertexShader = new VertexShader(DXWindow.d3dDevice, code);
            }

			if(FontPixelShader == null)
            {
	            // The pixel shader samples the font texture and multiplies it by the interpolated
	            // vertex color, so the color tints the glyph and scales its alpha.
	            data = "ps_2_0"
   				    +"\n" + "dcl v0"
					+"\n" + "dcl t0.xy"
					+"\n" + "dcl_2d s0"
            	    +"\n" + "def c0, 1.0, 1.0, 1.0, 1.0"
    	            +"\n" + "texld r0, t0, s0"
	                +"\n" + "mul  r0, r0, v0"
                    +"\n" + "mov  oC0, r0 ";

				  code = ShaderLoader.FromString(data,null,null,0,out Errors);
				   

				FontPixelShader = new PixelShader(DXWindow.d3dDevice, code);
            }
        }

				

		/// <summary>
		/// These defaults hold until Create reads the metrics file; TranslatorTable and Glyphs are
		/// still null, so measuring non-empty text needs Create first.
		/// </summary>
		public DebugFont()
		{
			FontHeight = 36;
			FontTopPadding = 0;
			FontBottomPadding = 0;
			FontYAdvance = 36;
			NumGlyphs = 0;
			CursorX = 0;
			CursorY = 0;
			XScaleFactor = 1.0f;
			YScaleFactor = 1.0f;
			SlantFactor = 0.0f;
			MaxGlyph = 0;
			NestedBeginCount = 0;
			CurrentColor = Color.White;
		}

        public void Create(string FontName)
		{
			// Changes the process-wide current directory so the relative .tga and .abc names
			// resolve against mainView.BaseDirectory; every later relative path in the process is
			// affected too.
			System.IO.Directory.SetCurrentDirectory(mainView.BaseDirectory);
			string XprName = FontName + ".tga";
			this.FontTexture = TextureLoader.FromFile(DXWindow.d3dDevice, XprName);



			// Open the font metrics file
			string FontPath = FontName + ".abc";
			FileInfo fileInfo = new FileInfo(FontPath);
			FileStream outfile = fileInfo.Open(FileMode.Open,FileAccess.Read);
			long fileSize = fileInfo.Length;
			// BinaryReader reads little-endian values in sequence, so the reads below must follow
			// the .abc layout exactly.
			BinaryReader binaryRead = new BinaryReader(outfile);
			UInt32 Version = binaryRead.ReadUInt32();

			// This loader only knows version 5
			if( Version == 5 )
			{
				this.FontHeight = binaryRead.ReadSingle();
				this.FontTopPadding = binaryRead.ReadSingle();
				this.FontBottomPadding = binaryRead.ReadSingle();
				this.FontYAdvance = binaryRead.ReadSingle();
				// MaxGlyph sets the table length, so only codes 0 to MaxGlyph-1 can be translated.
				this.MaxGlyph = binaryRead.ReadInt16();
				this.TranslatorTable = new short[(int)MaxGlyph];
				for ( int index=0; index< MaxGlyph; index++)
				{
					this.TranslatorTable[index] = binaryRead.ReadInt16();
				}
				// Two padding bytes end the version 5 header; reading them moves the stream to the
				// glyph count.
				UInt16 padding = binaryRead.ReadUInt16();
			}
			// When Version isn't 5 the header block is skipped: the glyph count is read straight
			// after the version and TranslatorTable stays null.
			this.NumGlyphs = binaryRead.ReadUInt32();
			this.Glyphs = new GLYPH_ATTR[this.NumGlyphs];
			// Get the glyph attributes
			for ( int index=0; index<this.NumGlyphs; ++index)
			{
				// Each glyph record is 24 bytes: four floats of texture coordinates, then Offset,
				// Width and Advance as 16-bit values, then 2 padding bytes.
				Glyphs[index].tu1 = binaryRead.ReadSingle();
				Glyphs[index].tv1 = binaryRead.ReadSingle();
				Glyphs[index].tu2 = binaryRead.ReadSingle();
				Glyphs[index].tv2 = binaryRead.ReadSingle();
				Glyphs[index].Offset = binaryRead.ReadInt16();
				Glyphs[index].Width = binaryRead.ReadInt16();
				Glyphs[index].Advance = binaryRead.ReadInt16();
				Int16 padding = binaryRead.ReadInt16();
			}
			binaryRead.Close();

			// Only the first font in the process actually builds the shaders and declaration.
			CreateShaders();

			SaveState = true;
		}

		// Destroy the texture
		public void Destroy()
		{
		    // Only this font's texture is released; the static shaders, declaration and SavedState
		    // remain for other fonts.
		    this.FontTexture.Dispose();
		}
	    
		// Get the width and height of text
		// In the cases of multiple lines,
		// the width will be the longest line
		public void GetTextExtent(string Text, ref float Width, ref float Height, bool FirstLineOnly)
		{
			this.GetTextExtent(Text, Text.Length , ref Width, ref Height, FirstLineOnly);
		}
		/// <summary>
		/// Width is the widest line's running sum and Height is FontHeight plus FontYAdvance per
		/// newline, both scaled at the end. With FontHeight 36, FontYAdvance 36 and scale 1, two
		/// lines give Height 36 + 36 = 72. Empty text leaves both at 0, because they are only set
		/// inside the loop.
		/// </summary>
		public void GetTextExtent(string Text, long cchText, ref float Width, ref float Height, bool FirstLineOnly)
		{
			Width = 0;
			Height = 0;
			float LineWidth = 0;
			float LineHeight = (this.FontHeight);

			// Compute width
			for ( int charCount = 0;  charCount < cchText; charCount++)
			{
				char glyphIndex = Text[charCount];

				// Handle the newline character
				if (glyphIndex == '\n')
				{
					// With FirstLineOnly the method returns here with the first line's values,
					// before the scale factors at the end are applied.
					if( FirstLineOnly )
						return;

					LineWidth = 0;
					LineHeight += (this.FontYAdvance);
				}

				// The newline is not skipped: it also goes through this lookup, so its glyph's
				// Offset and Advance count toward the next line's width.
				GLYPH_ATTR currGlyph;
				// Codes at or above MaxGlyph lie past the table's end; they and untranslated
				// ones fall back to glyph 0.
				if ( glyphIndex >= this.MaxGlyph ||  this.TranslatorTable[glyphIndex]==0)
					currGlyph = this.Glyphs[0];
				else
					currGlyph = this.Glyphs[this.TranslatorTable[glyphIndex]];

				// Only Offset and Advance are summed; a glyph's Width field plays no part in the
				// measured size.
				LineWidth += currGlyph.Offset;
				LineWidth += currGlyph.Advance;

				// Track the maximum width
				if (LineWidth > Width)
					Width = LineWidth;
				
				if (LineHeight > Height)
					Height = LineHeight;
			}

			Width = Width * this.XScaleFactor;
			Height = Height * this.YScaleFactor;
		}
        
		// Pixel width of a string
		public float GetTextWidth(string Text)
		{
			// Measures all lines and returns the scaled width of the widest one.
			float StringWidth=0, StringHeight=0;
			this.GetTextExtent(Text, ref StringWidth, ref StringHeight, false);
			return StringWidth;
		}


		/// <summary>
		/// Sets the origin used by the DrawText overload that takes no coordinates.
		/// </summary>
		public void SetCursorPosition(float cursorX, float cursorY)
		{
			this.CursorX = cursorX;
			this.CursorY = cursorY;
		}

		// Scale the text in a string
		public void SetScaleFactors( float ScaleFactorX, float ScaleFactorY)
		{
		    // These factors multiply the sizes GetTextExtent returns.
		    this.XScaleFactor = ScaleFactorX;
		    this.YScaleFactor = ScaleFactorY;
		}
		public void SetSlantFactor( float slantFactor)
		{
			this.SlantFactor = slantFactor;
		}

		// Create a texture image of a string
		public Texture CreateTexture(string Text, Color BackgroundColor, Color TextColor)
		{
 			float Width = 0, Height = 0;
			this.GetTextExtent(Text, ref Width, ref Height, false);
			
			// Round the size up to the nearest power of two
			int RTWidth = (int)Width;
			int RTHeight = (int)Height;

			for(int i = 1; (RTWidth & (RTWidth - 1)) != 0; i = (i << 1) + 1)
				RTWidth = (RTWidth + i) & ~i;

			for(int i = 1; (RTHeight & (RTHeight - 1)) != 0; i = (i << 1) + 1)
				RTHeight = (RTHeight + i) & ~i;

			// Set the width to be at least 16
			RTWidth = Math.Max(16, RTWidth);

			Texture RenderTexture = new Texture(DXWindow.d3dDevice, RTWidth, RTHeight, 0,
				Usage.RenderTarget, Format.A8R8G8B8, Pool.Default )
				;

			// The current render target, depth surface and viewport are saved so they can be
			// restored after drawing into the texture.
			Surface OldRT = DXWindow.d3dDevice.GetRenderTarget(0);
			Surface OldZ = DXWindow.d3dDevice.DepthStencilSurface;
			Surface NewRT = RenderTexture.GetSurfaceLevel(0);
			Viewport OldViewport;
			Viewport NewViewport = new Viewport();

			// Set a new viewport
			NewViewport.Height = RTHeight;
			NewViewport.Width = RTWidth;
			NewViewport.X = 0;
			NewViewport.Y = 0;
			NewViewport.MinZ = 0.0f;
			NewViewport.MaxZ = 1.0f;

			OldViewport = DXWindow.d3dDevice.Viewport;

			DXWindow.d3dDevice.SetRenderTarget(0,NewRT);
			DXWindow.d3dDevice.DepthStencilSurface = null;
			DXWindow.d3dDevice.Viewport = NewViewport;

			// Clears only the color target, filling the whole texture with BackgroundColor.
			DXWindow.d3dDevice.Clear(ClearFlags.Target,(int)BackgroundColor.ToArgb(),1.0f,0);

			// Text is drawn from the texture's top-left corner with no alignment flags.
			this.DrawText( 0,0, TextColor, Text, 0, 0.0f );

			DXWindow.d3dDevice.Viewport = OldViewport;
			DXWindow.d3dDevice.SetRenderTarget(0,OldRT);
		    DXWindow.d3dDevice.DepthStencilSurface = OldZ;

			// Only the surface reference is released; the returned texture becomes the caller's to
			// dispose.
			NewRT.Dispose();


			return RenderTexture;
		}



		public void Begin()
		{
			// Only the outermost Begin sets up the device; nested calls just increase the count.
			if (this.NestedBeginCount == 0)
			{
				// SavedState is static, so it is created once for all fonts and captured again
				// at every outermost Begin.
				if (this.SaveState)
				{
					if (SavedState == null)
						SavedState = new StateBlock(DXWindow.d3dDevice,StateBlockType.All);
					SavedState.Capture();
				}
				// The current view and projection matrices are copied into fields before the
				// font's state is applied.
				this.ViewMatrix = DXWindow.d3dDevice.Transform.View;
				this.ProjectionMatrix = DXWindow.d3dDevice.Transform.Projection;
                
                // Set the renderstate to something known

				DXWindow.d3dDevice.SetTexture(0,this.FontTexture);

				DXWindow.d3dDevice.VertexShader = FontVertexShader;
				DXWindow.d3dDevice.VertexDeclaration = FontVertexDeclaration;
				DXWindow.d3dDevice.PixelShader = FontPixelShader;

				// Source-alpha blending uses the texture alpha, already multiplied by the vertex
				// color in the pixel shader, to blend glyphs over what is already drawn.
				DXWindow.d3dDevice.RenderState.AlphaBlendEnable = true;
				DXWindow.d3dDevice.RenderState.SourceBlend = Blend.SourceAlpha;
				DXWindow.d3dDevice.RenderState.DestinationBlend = Blend.InvSourceAlpha;
				DXWindow.d3dDevice.RenderState.AlphaTestEnable = true;
				DXWindow.d3dDevice.RenderState.FillMode = FillMode.Solid;
				DXWindow.d3dDevice.RenderState.CullMode = Cull.None;
				DXWindow.d3dDevice.RenderState.ZBufferEnable = false;
				DXWindow.d3dDevice.RenderState.StencilEnable = false;

				DXWindow.d3dDevice.SamplerState[0].MagFilter  = TextureFilter.Linear;
				DXWindow.d3dDevice.SamplerState[0].MinFilter  = TextureFilter.Linear;

				// shaderConstant0 is set by SetScreenRes.
				DXWindow.d3dDevice.SetVertexShaderConstant(0, shaderConstant0);
			}
			++this.NestedBeginCount;
		}

		public void DrawText(Color color, string Text, uint Flags, float MaxPixelWidth)
		{
			this.DrawText(this.CursorX, this.CursorY, color, Text, Flags, MaxPixelWidth );
		}
		public void DrawText( float OriginX, float OriginY,Color color, string Text, uint Flags, float MaxPixelWidth)
		{
			this.DrawTextEx( OriginX, OriginY,color, Text, Text.Length, Flags, MaxPixelWidth );
		}

		public void End()
		{
			// An unmatched End is ignored, so the count never drops below zero.
			if( 0 == this.NestedBeginCount )
				return;

			--this.NestedBeginCount;

			if( this.NestedBeginCount > 0 ) 
				return;

			// Applies the state captured at the outermost Begin; because SavedState is static,
			// another font's Begin may have recaptured it in the meantime.
			if (this.SaveState && SavedState != null)
			{
				SavedState.Apply();
			}
		}


	};
}
