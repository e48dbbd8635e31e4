/*
 * Draws debug overlays through the shared Direct3D device on DXWindow: wireframe spheres, short
 * lines along mesh vertex normals, tangents and binormals, frame-rate and polygon text, and text
 * labels at light positions. Geometry helpers call SetDrawConstantColor to flatten output to one
 * color, issue line lists, then call ResetDrawStates. Screen labels need SetView to cache the
 * device's view and projection before GetScreenPosition projects world points with them. Vertex
 * attributes read from a mesh's vertex buffers are cached as lists on the mesh itself, so later
 * frames skip reading the buffers back.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.Direct3DX;
using System.Collections;
using TOOL;

namespace TOOL
{
	/// <summary>
	/// Summary description for DebugDraw.
	/// </summary>
	class DebugDraw
	{
		public DebugDraw()
		{
		}

		/// <summary>
		/// Static toggles shared by every caller, with one backing field per drawXxx property; only
		/// performance stats start enabled.
		/// </summary>
		private static bool DrawBoundingSpheres = false;
		private static bool DrawLights			= false;
		private static bool DrawCameras			= false;
		private static bool DrawShadowVolumes   = false;
		private static bool DrawNormals			= false;
		private static bool DrawBinormals		= false;
		private static bool DrawTangents		= false;
		private static bool DrawPerfStats		= true;

		/// <summary>
		/// Each of these properties only reads or writes its static field, with no side effects, so
		/// a change takes effect on the next draw call that checks the flag.
		/// </summary>
		public static bool drawBoundingSpheres
		{
			get
			{
				return DrawBoundingSpheres;
			}
			set
			{
				DrawBoundingSpheres	= value;
			}
		}

		public static bool drawLights
		{
			get
			{
				return DrawLights;
			}
			set
			{
				DrawLights	= value;
			}
		}

		public static bool drawCameras
		{
			get
			{
				return DrawCameras;
			}
			set
			{
				DrawCameras	= value;
			}
		}

		public static bool drawShadowVolumes
		{
			get
			{
				return DrawShadowVolumes;
			}
			set
			{
				DrawShadowVolumes = value;
			}
		}

		public static bool drawNormals
		{
			get
			{
				return DrawNormals;
			}
			set
			{
				DrawNormals	= value;
			}
		}

		public static bool drawBinormals
		{
			get
			{
				return DrawBinormals;
			}
			set
			{
				DrawBinormals	= value;
			}
		}

		public static bool drawTangents
		{
			get
			{
				return DrawTangents;
			}
			set
			{
				DrawTangents	= value;
			}
		}

		public static bool drawPerfStats
		{
			get
			{
				return DrawPerfStats;
			}
			set
			{
				DrawPerfStats	= value;
			}
		}

		/// <summary>
		/// Clears both shaders and selects a position-only vertex format, so plain Vector3 arrays
		/// can be drawn through the fixed-function pipeline. Stage 0 outputs only the texture
		/// factor, so every pixel gets this color. Lighting is off so vertex lighting cannot tint
		/// it. Pair each call with ResetDrawStates.
		/// </summary>
		public  static void SetDrawConstantColor(System.Drawing.Color color)
		{
			DXWindow.d3dDevice.VertexShader = null;
			DXWindow.d3dDevice.PixelShader = null;

			DXWindow.d3dDevice.VertexFormat = VertexFormats.Position;

			DXWindow.d3dDevice.TextureState[0].ColorOperation = TextureOperation.SelectArg1;
			DXWindow.d3dDevice.TextureState[0].ColorArgument1 = TextureArgument.TFactor;

			// ToArgb packs the color as a 32-bit ARGB value, which is the form TextureFactor
			// takes.
			DXWindow.d3dDevice.RenderState.TextureFactor = color.ToArgb();
			DXWindow.d3dDevice.RenderState.Lighting = false;
		}

		/// <summary>
		/// Restores stage 0 to texture color modulated by the diffuse input. Shaders, vertex format
		/// and z-buffer states are left as the drawing code set them.
		/// </summary>
		public static void ResetDrawStates()
		{
			DXWindow.d3dDevice.TextureState[0].ColorOperation = TextureOperation.Modulate;
			DXWindow.d3dDevice.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;

			// -1 sets all 32 bits, i.e. ARGB 0xFFFFFFFF, opaque white. Lighting comes back on only
			// in fixed-function render mode.
			DXWindow.d3dDevice.RenderState.TextureFactor = -1;
			DXWindow.d3dDevice.RenderState.Lighting = (DXWindow.currentRenderMode == DXWindow.RenderMode.FixedFunctionPipeline);
		}

		/// <summary>
		/// Draws the sphere as three great circles in the XY, YZ and XZ planes, each made of 20
		/// line segments. No world transform is set here, so the points are placed by whatever
		/// world matrix is current on the device.
		/// </summary>
		public static void DebugDrawSphere(BoundingSphere Sphere, System.Drawing.Color color)
		{
			Matrix	WorldMatrix = Matrix.Identity;

			SetDrawConstantColor(color);
			// Depth testing and depth writes stay on, so solid geometry can hide the lines and the
			// lines occlude anything drawn later. ResetDrawStates does not undo these.
			DXWindow.d3dDevice.RenderState.ZBufferEnable = true;
			DXWindow.d3dDevice.RenderState.ZBufferWriteEnable = true;

			int NUMVERTS = 20;
			Vector3[] v = new Vector3[NUMVERTS*2];
			int i;
			for (i = 0; i < NUMVERTS; ++i)
			{
				// Step is 2π/20, about 0.314 rad (18°). Segment i runs from 18i° to 18(i+1)°, so i
				// = 19 ends at 360° and closes the circle.
				float Step = (float)(2.0f*System.Math.PI / NUMVERTS);
				float Angle = Step * i;

				Vector3 XYVec = new Vector3((float) System.Math.Cos(Angle), (float) System.Math.Sin(Angle), 0.0f);

				v[2*i] = Sphere.center + Sphere.radius * XYVec;

				XYVec = new Vector3((float) System.Math.Cos(Angle + Step), (float) System.Math.Sin(Angle + Step), 0.0f);
			
				v[2*i + 1] = Sphere.center + Sphere.radius * XYVec;
			}

			// LineList takes a primitive count, so 20 here means 20 lines built from the 40
			// vertices. The same array is refilled for the next two planes.
			DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.LineList, NUMVERTS, v);

			for (i  = 0; i < NUMVERTS; ++i)
			{
				float Step = (float)(2.0f*System.Math.PI / NUMVERTS);
				float Angle = Step * i;

				Vector3 YZVec = new Vector3(0.0f, (float) System.Math.Sin(Angle), (float) System.Math.Cos(Angle));

				v[2*i] = Sphere.center + Sphere.radius * YZVec;

				YZVec = new Vector3(0.0f, (float) System.Math.Sin(Angle + Step), (float) System.Math.Cos(Angle + Step));
			
				v[2*i + 1] = Sphere.center + Sphere.radius * YZVec;
			}
			DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.LineList, NUMVERTS, v);

			for (i = 0; i < NUMVERTS; ++i)
			{
				float Step = (float)(2.0f*System.Math.PI / NUMVERTS);
				float Angle = Step * i;

				Vector3 XZVec = new Vector3((float) System.Math.Sin(Angle), 0.0f, (float) System.Math.Cos(Angle));

				v[2*i] = Sphere.center + Sphere.radius * XZVec;
				
				XZVec = new Vector3((float) System.Math.Sin(Angle + Step), 0.0f, (float) System.Math.Cos(Angle + Step));
			
				v[2*i + 1] = Sphere.center + Sphere.radius * XZVec;
			
			}
			DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.LineList, NUMVERTS, v);

			ResetDrawStates();
		}
        
		/// <summary>
		/// For each vertex buffer of the mesh, this finds the byte offsets of the position, normal,
		/// tangent and binormal elements. It reads each present element into a list on gMesh, then
		/// draws a line from each point along the enabled attributes: red for normals, blue for
		/// tangents, green for binormals.
		/// </summary>
		public static void DebugDrawNormals(GEMMesh gMesh)
		{
			foreach (DictionaryEntry entry in gMesh.baseMesh.vertexBuffers)
			{
				VertexBufferData vbData = (VertexBufferData)entry.Value;

				VertexBuffer vb = vbData.vertexBuffer;
				VertexElement[] vd = vbData.vbDeclaration;

				#region Fill in point, normal, and binormal lists

				// -1 marks an element the declaration lacks. If two elements share a usage, the
				// later one's offset wins.
				int ptOffset =  -1;
				int nOffset = -1;
				int tOffset = -1;
				int bOffset = -1;
				#region Set up offsets for each data (point, normal, tangent, binormal
				foreach (VertexElement ve in vd)
				{
					if (ve.DeclarationUsage == DeclarationUsage.Position)
					{
						ptOffset = ve.Offset;
					}
					else if (ve.DeclarationUsage == DeclarationUsage.Normal)
					{
						nOffset = ve.Offset;
					}
					else if (ve.DeclarationUsage == DeclarationUsage.Tangent)
					{
						tOffset = ve.Offset;
					}
					else if (ve.DeclarationUsage == DeclarationUsage.BiNormal)
					{
						bOffset = ve.Offset;
					}
				}
				#endregion

				// Each list is cached on the mesh when it has a single vertex buffer. A mesh with
				// several buffers rebuilds the lists from each buffer before drawing it.
				bool rebuildLists = gMesh.baseMesh.vertexBuffers.Count > 1;
				if (gMesh.points == null || rebuildLists)
				{
					ArrayList points = new ArrayList();

					if (ptOffset != -1)
					{
						#region Fill in points list
						GraphicsStream gs;

						// The stream is read sequentially, so for each vertex the bytes skipped
						// before, the 12 bytes read and the bytes skipped after must add up to the
						// stride. Example: stride 32 and offset 0 give skip 0, read 12, skip 20. A
						// normal at offset 12 gives skip 12, read 12, skip 8.
						int ptEnd = (vbData.stride - 12) - ptOffset;

						// Offsets of 0 lock the whole buffer. Each attribute block locks, reads
						// every vertex from the start and unlocks before the next block locks
						// again.
						gs = vbData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

						// vbData.count is used as the number of vertices to walk.
						for (int index = 0; index < vbData.count; ++index)
						{
							for (int i = 0; i < ptOffset; ++i)
							{
								// Reading single bytes and discarding them is how the stream is
								// advanced to the element's offset.
								gs.Read(typeof(System.Byte));
							}

							Vector3 pt = new Vector3();
						
							pt.X = (float) gs.Read(typeof(float));
							pt.Y = (float) gs.Read(typeof(float));
							pt.Z = (float) gs.Read(typeof(float));

							points.Add(pt);

							for (int i = 0; i < ptEnd; ++i)
							{
								gs.Read(typeof(System.Byte));
							}
						}
						
						vbData.vertexBuffer.Unlock();
						#endregion
					}

					// An empty list is stored when there is no position element, so a single-buffer
					// mesh is never scanned again.
					gMesh.points = points;
				}

				// The normal, binormal and tangent blocks repeat the position walk with their own
				// offsets. Each list has vbData.count entries when its element exists, so it can
				// be indexed in step with points.
				if (gMesh.normals == null || rebuildLists)
				{
					ArrayList normals = new ArrayList();

					if (nOffset != -1)
					{
						#region Fill in Normals list
						GraphicsStream gs;

						int nEnd = (vbData.stride - 12) - nOffset;

						gs = vbData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

						for (int index = 0; index < vbData.count; ++index)
						{
							for (int i = 0; i < nOffset; ++i)
							{
								gs.Read(typeof(System.Byte));
							}

							Vector3 normal = new Vector3();
						
							normal.X = (float) gs.Read(typeof(float));
							normal.Y = (float) gs.Read(typeof(float));
							normal.Z = (float) gs.Read(typeof(float));

							normals.Add(normal);

							for (int i = 0; i < nEnd; ++i)
							{
								gs.Read(typeof(System.Byte));
							}
						}
						
						vbData.vertexBuffer.Unlock();
						#endregion
					}

					gMesh.normals = normals;
				}

				if (gMesh.binormals == null || rebuildLists)
				{
					ArrayList binormals = new ArrayList();

					if (bOffset != -1)
					{
						#region Fill in Binormals list
						GraphicsStream gs;

						int bEnd = (vbData.stride - 12) - bOffset;

						gs = vbData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

						for (int index = 0; index < vbData.count; ++index)
						{
							for (int i = 0; i < bOffset; ++i)
							{
								gs.Read(typeof(System.Byte));
							}

							Vector3 binormal = new Vector3();
						
							binormal.X = (float) gs.Read(typeof(float));
							binormal.Y = (float) gs.Read(typeof(float));
							binormal.Z = (float) gs.Read(typeof(float));

							binormals.Add(binormal);

							for (int i = 0; i < bEnd; ++i)
							{
								gs.Read(typeof(System.Byte));
							}
						}
						
						vbData.vertexBuffer.Unlock();
						#endregion
					}

					gMesh.binormals = binormals;
				}
			
				if (gMesh.tangents == null || rebuildLists)
				{
					ArrayList tangents = new ArrayList();

					if (tOffset != -1)
					{
						#region Fill in Tangents list
						GraphicsStream gs;

						int tEnd = (vbData.stride - 12) - tOffset;

						gs = vbData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

						for (int index = 0; index < vbData.count; ++index)
						{
							for (int i = 0; i < tOffset; ++i)
							{
								gs.Read(typeof(System.Byte));
							}

							Vector3 tangent = new Vector3();
						
							tangent.X = (float) gs.Read(typeof(float));
							tangent.Y = (float) gs.Read(typeof(float));
							tangent.Z = (float) gs.Read(typeof(float));

							tangents.Add(tangent);

							for (int i = 0; i < tEnd; ++i)
							{
								gs.Read(typeof(System.Byte));
							}
						}
						
						vbData.vertexBuffer.Unlock();
						#endregion
					}

					gMesh.tangents = tangents;
				}


				#endregion

				// Lines are one eighth of the mesh's bounding-sphere radius times the vector's
				// length. With radius 16 and unit vectors, each line is 2 units long.
				float fScale = gMesh.baseMesh.boundingSphere.radius / 8;

				#region Draw normals
				if (DrawNormals && nOffset != -1)
				{
					SetDrawConstantColor(System.Drawing.Color.Red);
					DXWindow.d3dDevice.RenderState.ZBufferEnable = true;
					DXWindow.d3dDevice.RenderState.ZBufferWriteEnable = true;

					// Lines are sent in batches of at most 40 from a reused 80-vertex array. When
					// j reaches the point count, NUMVERTS becomes the size of the partial batch
					// and the loops end. For 100 points that gives batches of 40, 40 and 20. With
					// no positions, points is empty and nothing is drawn.
					Vector3[] v = new Vector3[40*2];
					int j = 0, NUMVERTS = 40;

					while (j < gMesh.points.Count)
					{
						for (int i = 0; i < 40; ++i)
						{
							v[2*i] = (Vector3)gMesh.points[j];
							// A line from the point to the point plus the scaled normal. The same
							// index j reads both lists, relying on both having one entry per
							// vertex.
							v[2*i + 1] = v[2*i] + ((Vector3)gMesh.normals[j]*fScale);

							++j;

							if (j == gMesh.points.Count)
							{
								NUMVERTS = i + 1;
								break;
							}
						}

						if (NUMVERTS != 0)
						{
							DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.LineList, NUMVERTS, v);
						}
					}
				}
				#endregion

				#region Draw tangents
				// Same batching as the normals, using tangents in blue.
				if (DrawTangents && tOffset != -1)
				{
					SetDrawConstantColor(System.Drawing.Color.Blue);
					DXWindow.d3dDevice.RenderState.ZBufferEnable = true;
					DXWindow.d3dDevice.RenderState.ZBufferWriteEnable = true;

					Vector3[] v = new Vector3[40*2];
					int j = 0, NUMVERTS = 40;

					while (j < gMesh.points.Count)
					{
						for (int i = 0; i < 40; ++i)
						{
							v[2*i] = (Vector3)gMesh.points[j];
							v[2*i + 1] = v[2*i] + ((Vector3)gMesh.tangents[j]*fScale);

							++j;

							if (j == gMesh.points.Count)
							{
								NUMVERTS = i + 1;
								break;
							}
						}

						if (NUMVERTS != 0)
						{
							DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.LineList, NUMVERTS, v);
						}
					}
				}
				#endregion

				#region Draw binormals
				// Same batching as the normals, using binormals in green.
				if (DrawBinormals && bOffset != -1)
				{
					SetDrawConstantColor(System.Drawing.Color.Green);
					DXWindow.d3dDevice.RenderState.ZBufferEnable = true;
					DXWindow.d3dDevice.RenderState.ZBufferWriteEnable = true;

					Vector3[] v = new Vector3[40*2];
					int j = 0, NUMVERTS = 40;

					while (j < gMesh.points.Count)
					{
						for (int i = 0; i < 40; ++i)
						{
							v[2*i] = (Vector3)gMesh.points[j];
							v[2*i + 1] = v[2*i] + ((Vector3)gMesh.binormals[j]*fScale);

							++j;

							if (j == gMesh.points.Count)
							{
								NUMVERTS = i + 1;
								break;
							}
						}

						if (NUMVERTS != 0)
						{
							DXWindow.d3dDevice.DrawUserPrimitives(PrimitiveType.LineList, NUMVERTS, v);
						}
					}
				}
				#endregion

				ResetDrawStates();
			}
		}

		/// <summary>
		/// Draws one white line at screenPos shifted down by offset, then advances offset by 12
		/// pixels. Repeated calls with the same ref variable stack lines vertically.
		/// </summary>
		public static void DrawText(Vector2 screenPos, ref float offset, string text)
		{
			float SPACING = 12.0f;
			DXWindow.dbgFont.DrawText(screenPos.X, screenPos.Y  + offset, System.Drawing.Color.White, text, FontDrawFlags.Bottom, 0.0f);
			offset += SPACING;
		}

		/// <summary>
		/// Snapshots filled by SetView and read by GetScreenPosition. Call SetView after the
		/// frame's camera transforms are set, or labels are projected with stale matrices.
		/// </summary>
		static Matrix View;
		static Matrix Projection;

		public static void SetView()
		{
			View = DXWindow.d3dDevice.Transform.View;
			Projection = DXWindow.d3dDevice.Transform.Projection;
		}
		public static bool GetScreenPosition(Vector3 worldPos, ref Vector2 screenPos)
		{
			// Transforms the point to clip space and divides by W to get normalized device
			// coordinates. X in -1..1 maps to 0..640, and Y is flipped into 0..480. Example: NDC
			// (0,0) gives (320,240), and NDC (1,1) gives (640,0).
			Matrix viewProjection = View * Projection;
			Vector4 screenPos4 = new Vector4(worldPos.X, worldPos.Y, worldPos.Z, 1.0f);
			screenPos4.Transform(viewProjection);
			screenPos4.X = screenPos4.X/screenPos4.W;
			screenPos4.Y = screenPos4.Y/screenPos4.W;
			screenPos4.Z = screenPos4.Z/screenPos4.W;

			screenPos.X = ((screenPos4.X + 1.0f) / 2.0f) * 640;
			screenPos.Y = ((-screenPos4.Y + 1.0f) / 2.0f) * 480;

			// Depth outside 0..1 means the point is in front of the near plane or beyond the far
			// plane. screenPos is still written before false is returned.
			if (screenPos4.Z < 0 || screenPos4.Z > 1)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Frame rate is the reciprocal of mainView.frameTime, so 0.02 shows 50. The scale is reset
		/// to 1 because DebugDrawLights leaves it at 0.5.
		/// </summary>
		public static void DebugDrawStats()
		{
			DXWindow.dbgFont.SetScaleFactors(1, 1);
			DXWindow.dbgFont.DrawText(0, 0, System.Drawing.Color.White, "Frame Rate: " + (1.0f / mainView.frameTime), 0, 0.0f);
			DXWindow.dbgFont.DrawText(0, 20, System.Drawing.Color.White, "Polys: " + DXWindow.polyCount, 0, 0.0f);
		}

		public static void DebugDrawLights(bool bShowText)
		{
			// The world matrix is reset for later drawing. GetScreenPosition uses only the cached
			// view and projection, so this does not affect the labels.
			Matrix world = Matrix.Identity;
			DXWindow.d3dDevice.Transform.World = world;

			// Only checked tree nodes are labelled, and each node's Tag must hold a GEMLight.
			foreach (System.Windows.Forms.TreeNode node in DXWindow.lights)
			{
				if (node.Checked)
				{
					GEMLight light = (GEMLight)node.Tag;

					Vector3 worldPos = light.baseLight.worldPosition;

					Vector2 screenPos = new Vector2();
					if (GetScreenPosition(worldPos, ref screenPos))
					{
						if (bShowText)
						{
							DXWindow.dbgFont.SetScaleFactors(.5F, .5F);

							// Starting at -12 places the three lines at -12, 0 and +12 pixels from
							// the projected point, with the text at half size.
							float offset = -12;

							// Channels are divided by 255 to show the 0..1 range, e.g. 255 shows 1
							// and 0 shows 0. The position text uses baseLight.position, while the
							// label is placed at worldPosition.
							string color = ((float)light.baseLight.lightColor.R / 255.0f).ToString() + "," + ((float)light.baseLight.lightColor.G / 255.0f).ToString() + "," + ((float)light.baseLight.lightColor.B / 255.0f).ToString() + "," + ((float)light.baseLight.lightColor.A / 255.0f).ToString();
							string position = ((float)light.baseLight.position.X).ToString() + "," + ((float)light.baseLight.position.Y).ToString() + "," + ((float)light.baseLight.position.Z).ToString();

							#region draw light properties
							// Only the heading differs between light types. A type not listed here
							// gets no text at all.
							switch (light.baseLight.type)
							{
								case XmlLightType.Ambient:
									DrawText(screenPos, ref offset, "Ambient Light: " + light.baseLight.lightId);
									DrawText(screenPos, ref offset, "Color: " + color);
									DrawText(screenPos, ref offset, "Position: " + position);
									break;

								case XmlLightType.Directional:
									DrawText(screenPos, ref offset, "Directional Light: " + light.baseLight.lightId);
									DrawText(screenPos, ref offset, "Color: " + color);
									DrawText(screenPos, ref offset, "Position: " + position);
									break;

								case XmlLightType.Point:
									DrawText(screenPos, ref offset, "Point Light: " + light.baseLight.lightId);
									DrawText(screenPos, ref offset, "Color: " + color);
									DrawText(screenPos, ref offset, "Position: " + position);
									break;

								case XmlLightType.Projected:
									DrawText(screenPos, ref offset, "Projected Light: " + light.baseLight.lightId);
									DrawText(screenPos, ref offset, "Color: " + color);
									DrawText(screenPos, ref offset, "Position: " + position);
									break;

								case XmlLightType.Spotlight:
									DrawText(screenPos, ref offset, "Spot Light: " + light.baseLight.lightId);
									DrawText(screenPos, ref offset, "Color: " + color);
									DrawText(screenPos, ref offset, "Position: " + position);
									break;
							}
							#endregion
						}
					}
				}
			}
		}
	}
}
