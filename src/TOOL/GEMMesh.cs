/*
 * Wraps one shared mesh entry and adds texture-basis generation, highlighted subset drawing and
 * stencil-shadow data building. The entry lives in the static XmlMeshNode.MeshList under
 * BaseMeshId and is looked up again on every access to baseMesh. RenderSubset draws one material
 * subset only when its tree node is selected and checked, alternating its textures with white for
 * a short time. CalcTextureBasisSpace computes per-vertex tangent, binormal and their cross
 * product from positions, UVs and normals, then rebuilds each vertex buffer that has no Tangent
 * element with 36 extra bytes per vertex. MakeShadowMesh calls BuildShadowMeshData, which calls
 * CalculateMeshShadowData, which calls BuildShadowMesh; together they weld vertices, pair faces
 * across shared edges and store a "GPUStencil" vertex and index buffer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for GEMMesh.
	/// </summary>
	public class GEMMesh
	{
		/// <summary>
		/// Key into XmlMeshNode.MeshList. Several GEMMesh objects can share one entry, which is
		/// reference counted by CleanupResources.
		/// </summary>
		private string    BaseMeshId;
		private string    MeshId;
		private XmlMeshType MeshType;
		/// <summary>
		/// Static, so a single remembered selection is shared by every GEMMesh. A flash that has
		/// started keeps timing no matter which mesh renders next.
		/// </summary>
		private static TreeNode lastTreeNodeSelected = null;

		private bool          NormalsRequested;
		private bool          BinormalsRequested;
		private bool          TangentsRequested;
		/// <summary>
		/// These lists are only stored and returned by the properties below. CalcTextureBasisSpace
		/// reads its data from baseMesh into locals and never touches them.
		/// </summary>
		private ArrayList     Points=null;
		private ArrayList     Normals=null;
		private ArrayList     Binormals=null;
		private ArrayList     Tangents=null;

		public GEMMesh(string meshNodeId, string resourceId)
		{
			BaseMeshId     = resourceId;
			MeshId         = meshNodeId;
			MeshType       = XmlMeshType.Basic;
		}

		// Some convenience functions 
		private VertexBuffer GetVB(String vb)
		{
			// The buffer helpers below resolve names through baseMesh, so they need the MeshList
			// entry to be present.
			return baseMesh.GetVB(vb);
		}

		private VertexDeclaration GetVBDecl(String vb)
		{
			return baseMesh.GetVBDecl(vb);
		}

		private short GetStride(String vb)
		{
			return baseMesh.GetStride(vb);
		}

		private IndexBuffer GetIB(String ib)
		{
			return baseMesh.GetIB(ib);
		}
		public XmlMeshNode baseMesh
		{
			get
			{
				// The lookup is not cached. Once CleanupResources removes the entry, this cast
				// yields whatever MeshList returns for a missing key.
				return((XmlMeshNode) (XmlMeshNode.MeshList[BaseMeshId]));
			}
		}
		public string meshId
		{
			get
			{
				return(MeshId);
			}
			set
			{
				MeshId = value;
			}
		}

		public string baseMeshId
		{
			get
			{
				return(BaseMeshId);
			}
			set
			{
				BaseMeshId = value;
			}
		}

		public XmlMeshType meshType
		{
			get
			{
				return(MeshType);
			}
			set
			{
				MeshType = value;
			}
		}

		public System.Collections.ArrayList points
		{
			get
			{
				return(Points);
			}
			set
			{
				Points = value;
			}
		}
		public System.Collections.ArrayList tangents
		{
			get
			{
				return(Tangents);
			}
			set
			{
				Tangents = value;
			}
		}
		public System.Collections.ArrayList normals
		{
			get
			{
				return(Normals);
			}
			set
			{
				Normals = value;
			}
		}
		public System.Collections.ArrayList binormals
		{
			get
			{
				return(Binormals);
			}
			set
			{
				Binormals = value;
			}
		}
		public bool normalsRequested
		{
			get
			{
				return(NormalsRequested);
			}
			set
			{
				NormalsRequested = value;
			}
		}

		public bool tangentsRequested
		{
			get
			{
				return(TangentsRequested);
			}
			set
			{
				TangentsRequested = value;
			}
		}

		public bool binormalsRequested
		{
			get
			{
				return(BinormalsRequested);
			}
			set
			{
				BinormalsRequested = value;
			}
		}

		// Do not dispose or release any references here, this is not the owner of the resources
		public void RenderSubset(string materialId, TreeNode tMeshNode, TOOLModel tModel, ref TreeView treeView)
		{
			SortedList meshSubsets;
			meshSubsets = baseMesh.meshSubsets;
			// Subsets are keyed by material id. If nothing is stored under materialId, the method
			// does nothing at all.
			IndexBufferSubset renderSubset = (IndexBufferSubset)meshSubsets[materialId];
			
			if (renderSubset != null)
			{
				Boolean flash = false;
				// If the selection has not changed since a flash began and that node is still
				// checked, FlashTime keeps growing by the frame time. Otherwise the mesh node's
				// children are searched for a checked node whose text equals the subset's
				// material. If that node is the selected one, it is remembered and the flash
				// restarts at 0.
				if ((!treeView.IsDisposed) && (lastTreeNodeSelected != null) && 
					(lastTreeNodeSelected == treeView.SelectedNode))
				{
					if (treeView.SelectedNode.Checked)
					{
						flash = true;
						renderSubset.FlashTime += mainView.frameTime;
					}
				}
				else
				{
					foreach (TreeNode sm in tMeshNode.Nodes)
					{
						if ((sm.Text == renderSubset.materialId) && sm.Checked)
						{
							flash = true;
							if ((!treeView.IsDisposed) && (sm == treeView.SelectedNode))
							{
								lastTreeNodeSelected = treeView.SelectedNode;
								renderSubset.FlashTime = 0;
							}
							break;
						}
					}				
				}

				// Inside the window FlashTime < 5, the value is truncated and odd results bind
				// white to texture stages 0 to 5. For example, 1.4 becomes 1 and draws white,
				// while 2.7 becomes 2 and leaves the textures unchanged. This produces the blink.
				if (renderSubset.FlashTime<5)
				{
					int i = (int)renderSubset.FlashTime;
					if ((i%2) == 1 )
					{
						DXWindow.d3dDevice.SetTexture(0, DXWindow.white);
						DXWindow.d3dDevice.SetTexture(1, DXWindow.white);
						DXWindow.d3dDevice.SetTexture(2, DXWindow.white);
						DXWindow.d3dDevice.SetTexture(3, DXWindow.white);
						DXWindow.d3dDevice.SetTexture(4, DXWindow.white);
						DXWindow.d3dDevice.SetTexture(5, DXWindow.white);
					}
				}
				// A subset is drawn only when one of the checks above set flash.
				if (flash == true)
				{

					VertexBuffer vb;
					VertexDeclaration vd;
					int stride;
    
					vb = GetVB(renderSubset.vb);
					vd = GetVBDecl(renderSubset.vb);
					stride = GetStride(renderSubset.vb);

					DXWindow.d3dDevice.VertexDeclaration = vd;
					DXWindow.d3dDevice.SetStreamSource(0, vb, 0, stride);
					DXWindow.d3dDevice.Indices = GetIB(renderSubset.ib);

					// Point lists are not drawn but are still added to polyCount. Both the draw
					// and the count use count/3, so 36 indices give 12 triangles.
					if (renderSubset.primitiveType != PrimitiveType.PointList)
					{
						DXWindow.d3dDevice.DrawIndexedPrimitives(renderSubset.primitiveType, 
							0, 
							0, 
							renderSubset.numVertices,
							renderSubset.start,
							(renderSubset.count/3));
					}
					DXWindow.polyCount += (renderSubset.count/3);
					vd.Dispose();
				}
			}
		}
		/// <summary>
		/// Drops one reference to the shared entry and removes it from MeshList when the count
		/// reaches zero. After that, baseMesh no longer finds it.
		/// </summary>
		public void CleanupResources()
		{
			XmlMeshNode meshNode = (XmlMeshNode) XmlMeshNode.MeshList[BaseMeshId];
			if (meshNode!=null)
			{
				meshNode.DecrmentRefCount();
				if (meshNode.refCount == 0) 
				{
					XmlMeshNode.MeshList.Remove(BaseMeshId);
				}
			}

		}
		/// <summary>
		/// Copies count 16-bit indices from the start of a stream that is already locked. The
		/// caller must keep the stream locked during the copy and unlock it afterwards. count must
		/// not exceed the number of indices in the buffer.
		/// </summary>
		public unsafe ushort[] GetIndexBuffer(GraphicsStream ibStream, int count)
		{
			ushort[] indexBuffer = new ushort[count];
			ushort *pInd = (ushort *)ibStream.InternalData.ToPointer();

			int i;
			for (i=0; i<count; i++)
			{
				indexBuffer[i] = *pInd;
				pInd++;
			}
			return (indexBuffer);
		}

		/// <summary>
		/// Per-vertex basis. s is the accumulated tangent (position change per u), t the binormal
		/// (per v), and sxt their cross product, flipped to lie on the same side as the vertex
		/// normal.
		/// </summary>
		public struct TangentSpace
		{
			public Vector3 s;
			public Vector3 t;
			public Vector3 sxt;
		}
    
		/// <summary>
		/// Returns false and changes nothing if any data list is empty or any subset is not a
		/// triangle list. Buffers are only rewritten in the last step, so an early return discards
		/// all the sums made so far.
		/// </summary>
		public bool CalcTextureBasisSpace()
		{
            
			// The range 0..6 in steps of 1 matches the six PerformStep calls made on the
			// successful path.
			ProgressBar progressBar = new ProgressBar("Calculating Texture Basis Space...", 0, 6, 1);
			progressBar.Show();

			progressBar.labelText = "Retrieving Vertex Data...";
			ArrayList Positions = baseMesh.GetPositions();
			ArrayList UVs = baseMesh.GetUVs();
			// This local hides the Normals field, which stays as it was.
			ArrayList Normals = baseMesh.GetNormals();
			Vector3[] Pos = (Vector3 [])Positions.ToArray(typeof(Vector3));
			Vector3[] Nor = (Vector3 [])Normals.ToArray(typeof(Vector3));
			Vector2[] Uvs = (Vector2 [])UVs.ToArray(typeof(Vector2));

			if ((Positions.Count == 0) || (UVs.Count == 0) || (Normals.Count == 0))
			{
				progressBar.Close();
				return(false);
			}

			progressBar.PerformStep();
			// One basis is kept per vertex index, and every index taken from the index buffers is
			// used directly to address it.
			TangentSpace[] tsA = new TangentSpace [Normals.Count];

			progressBar.labelText = "Tangents and Binormals...";
			// Step one - Calculate tangents and binormals for each face

			foreach (DictionaryEntry sm in baseMesh.meshSubsets)
			{
				IndexBufferSubset sm1 = (IndexBufferSubset) sm.Value;

				// Only TriangleList sets owningPoly to 3. With 3, the loop at the next level runs
				// once: the body lowers the counter to 2 and the loop step lowers it to 1, which
				// ends the loop.
				int owningPoly = -1;
				// trinagle lists only for now 
				if (sm1.primitiveType == PrimitiveType.TriangleList)
				{
					owningPoly = 3;
				} 
				else 
				{
					// no other support
					progressBar.Close();
					return (false);
				}

				IndexBufferData ibD = (IndexBufferData)baseMesh.indexBuffers[sm1.ib];

				// The whole index buffer is copied and unlocked before any face is processed, so
				// no lock is held while the maths runs.
				GraphicsStream ibStream = ibD.indexBuffer.Lock(0, 0, LockFlags.NoSystemLock);
				ushort[] indexBuffer = GetIndexBuffer(ibStream, ibD.count);
				ibD.indexBuffer.Unlock();

				for (int face = 0; face < sm1.faceCount; face ++)
				{
					for (int owningPolyCount = owningPoly; owningPolyCount >= 3; owningPolyCount--)
					{
						// Face f of a subset uses indices start+3f, start+3f+1 and start+3f+2.
						int i0 = indexBuffer[sm1.start + (face*owningPoly) + 0];
						int i1 = indexBuffer[sm1.start + (face*owningPoly) + 1];
						int i2 = indexBuffer[sm1.start + (face*owningPoly) + 2];
					
						owningPolyCount--;

						// A triangle is skipped when i0 is past the positions, i1 past the UVs or
						// i2 past the normals.
						if ((i0 >= Positions.Count) || (i1 >= UVs.Count) || (i2 >= Normals.Count))
						{
							continue;
						}

						Vector3 tangent;
						Vector3 binormal;
						Vector3 deltaPos;

						tangent = new Vector3(0.0f, 0.0f, 0.0f);
						binormal = new Vector3(0.0f, 0.0f, 0.0f);
						deltaPos = new Vector3 (0.0f, 0.0f, 0.0f);

						// just skip degenerate cases
						if ((Math.Abs(Pos[i0].X - Pos[i1].X) < 0.000001f) && 
							(Math.Abs(Pos[i0].Y - Pos[i1].Y) < 0.000001f) && 
							(Math.Abs(Pos[i0].Z - Pos[i1].Z) < 0.000001f))
						{
							continue;
						}
						if ((Math.Abs(Pos[i1].X - Pos[i2].X) < 0.000001f) && 
							(Math.Abs(Pos[i1].Y - Pos[i2].Y) < 0.000001f) && 
							(Math.Abs(Pos[i1].Z - Pos[i2].Z) < 0.000001f))
						{
							continue;
						} 
						if ((Math.Abs(Pos[i2].X - Pos[i0].X) < 0.000001f) && 
							(Math.Abs(Pos[i2].Y - Pos[i0].Y) < 0.000001f) && 
							(Math.Abs(Pos[i2].Z - Pos[i0].Z) < 0.000001f))
						{
							continue;
						}

						// BinormalX / TangentU
						Vector3 v0 = new Vector3(Pos[i1].X - Pos[i0].X, Uvs[i1].X - Uvs[i0].X, Uvs[i1].Y - Uvs[i0].Y);
						Vector3 v1 = new Vector3(Pos[i2].X - Pos[i0].X, Uvs[i2].X - Uvs[i0].X, Uvs[i2].Y - Uvs[i0].Y);
						deltaPos = Vector3.Cross(v0, v1);

						if (Math.Abs(deltaPos.X) > 0.00000001f)
						{
							tangent.X = -(deltaPos.Y / deltaPos.X);
							binormal.X = -(deltaPos.Z / deltaPos.X);
						}
		
						// BinormalY / TangentV
						v0 = new Vector3(Pos[i1].Y - Pos[i0].Y, Uvs[i1].X - Uvs[i0].X, Uvs[i1].Y - Uvs[i0].Y);
						v1 = new Vector3(Pos[i2].Y - Pos[i0].Y, Uvs[i2].X - Uvs[i0].X, Uvs[i2].Y - Uvs[i0].Y);
						deltaPos = Vector3.Cross(v0, v1);

						if (Math.Abs(deltaPos.X) > 0.00000001f)
						{
							tangent.Y = -(deltaPos.Y / deltaPos.X);
							binormal.Y = -(deltaPos.Z / deltaPos.X);
						}

						// BinormalZ / TangentN
						v0 = new Vector3(Pos[i1].Z - Pos[i0].Z, Uvs[i1].X - Uvs[i0].X, Uvs[i1].Y - Uvs[i0].Y);
						v1 = new Vector3(Pos[i2].Z - Pos[i0].Z, Uvs[i2].X - Uvs[i0].X, Uvs[i2].Y - Uvs[i0].Y);
						deltaPos = Vector3.Cross(v0, v1);

						if (Math.Abs(deltaPos.X) > 0.00000001f)
						{
							tangent.Z = -(deltaPos.Y / deltaPos.X);
							binormal.Z = -(deltaPos.Z / deltaPos.X);
						}

						// The unnormalized face gradients are added to all three corners. A vertex
						// shared by several faces therefore sums all of them.
						tsA[i0].s += tangent;
						tsA[i1].s += tangent;
						tsA[i2].s += tangent;

						tsA[i0].t += binormal;
						tsA[i1].t += binormal;
						tsA[i2].t += binormal;
					}
				}
			}

			progressBar.PerformStep();
			progressBar.labelText = "Calculating SxT...";
			// First normalization. The sign of sxt is chosen against the normalized vertex normal,
			// so it lies on the surface's front side.
			for (int i = 0; i < Positions.Count; i ++)
			{
				tsA[i].s.Normalize();
				tsA[i].t.Normalize();

				tsA[i].sxt = Vector3.Cross(tsA[i].s, tsA[i].t);

				Vector3 n = Nor[i];
				n.Normalize();

				if (Vector3.Dot(tsA[i].sxt, n) < 0.0f)
				{
					tsA[i].sxt = -tsA[i].sxt;
				}
			}

			progressBar.PerformStep();
			// Step Two - Average common verts			
			bool[] vertElim = new bool[Normals.Count];
			for (int i = 0; i < Normals.Count; i++)
			{
				progressBar.labelText =  "Averaging Vertex " + i.ToString() + " of " + Normals.Count.ToString();
				if (vertElim[i] == false)
				{

					Vector3 averageTs = tsA[i].s;
					Vector3 averageTt = tsA[i].t;

					for (int j = i+1; j < Normals.Count; j++)
					{
						Vector3 v = Pos[i] - Pos[j];
						float dist = v.Length();
						float ndot = Vector3.Dot(Nor[i], Nor[j]);
						if ((dist < 0.000001f) && (ndot >0.939693f))
						{
							averageTs += tsA[j].s;
							averageTt += tsA[j].t;
						}
					}

					// The merge happens only if vertex i and every group member keep a dot product
					// above 0.939693 with the normalized group average, for both s and t.
					// Otherwise everything is left as it was.
					bool allAligned = true;

					Vector3 tempVs = averageTs;
					Vector3 tempVt = averageTt;
					tempVs.Normalize();
					tempVt.Normalize();
			
					Vector3 tempV1s = tsA[i].s;
					Vector3 tempV1t = tsA[i].t;
					tempV1s.Normalize();
					tempV1t.Normalize();

					float alignedDot = Vector3.Dot(tempV1s, tempVs);

					float alignedDot2 = Vector3.Dot(tempV1t, tempVt);

					if ((alignedDot <= 0.939693f) || (alignedDot2 <= 0.939693f))
					{
						allAligned = false;
					}
	
					for (int j = i+1; j < Normals.Count; j++)
					{
						Vector3 v = Pos[i] - Pos[j];
						float dist = v.Length();
						float ndot = Vector3.Dot(Nor[i], Nor[j]);
						if ((dist < 0.000001f) && (ndot >0.939693f))
						{

							tempV1s = tsA[j].s;
							tempV1t = tsA[j].t;
							tempV1s.Normalize();
							tempV1t.Normalize();

							alignedDot = Vector3.Dot(tempV1s, tempVs);
							alignedDot2  = Vector3.Dot(tempV1t, tempVt);

							if ((alignedDot <= 0.939693f) || (alignedDot2 <= 0.939693f))
							{
								allAligned = false;
								break;
							}
						}
					}
					// Each member gets the raw sum, not a unit vector. Step three normalizes it.
					if (allAligned == true)
					{
					   for (int j = i+1; j < Normals.Count; j++)
						{
							Vector3 v = Pos[i] - Pos[j];
							float dist = v.Length();
							float ndot = Vector3.Dot(Nor[i], Nor[j]);
							if ((dist < 0.000001f) && (ndot >0.939693f))
							{
								tsA[j].s = averageTs;
								tsA[j].t = averageTt;
							}
						}
                    
						tsA[i].s = averageTs;
						tsA[i].t = averageTt;
					} else {
					   // A group that fails the check is marked as a whole, so no member starts a
					   // new group later. Members of a merged group are not marked and may start
					   // their own group later.
					   for (int j = i+1; j < Normals.Count; j++)
					   {
							Vector3 v = Pos[i] - Pos[j];
							float dist = v.Length();
							float ndot = Vector3.Dot(Nor[i], Nor[j]);
							if ((dist < 0.000001f) && (ndot >0.939693f) )
							{
								vertElim[j] = true;
							}
						}
						vertElim[i] = true;
					}
				}
			}
			// Step Three - Recalculate SxT
			progressBar.PerformStep();
			progressBar.labelText = "Recalc SxT...";
			// Rebuilds sxt from the merged vectors. The sign test uses the stored normal as it is;
			// its length does not change the sign.
			for (int i = 0; i < Normals.Count; i ++)
			{
				tsA[i].s.Normalize();
				tsA[i].t.Normalize();

				tsA[i].sxt = Vector3.Cross(tsA[i].s, tsA[i].t);
                                   
				tsA[i].sxt.Normalize();

				Vector3 n = (Vector3)Normals[i];
				if (Vector3.Dot(tsA[i].sxt, n) < 0.0f)
				{
					tsA[i].sxt = -tsA[i].sxt;
				}
			}
			// Step Four - Write us a nice new Vertex Buffer with Texture basis space baked in
			progressBar.PerformStep();
			progressBar.labelText = "Writing New Vertex Buffer...";
			// A buffer that already has a Tangent element is left alone. If several subsets share
			// one buffer, the first rebuilds it and the rest see the Tangent element and skip it.
			foreach (DictionaryEntry sm in baseMesh.meshSubsets)
			{
				IndexBufferSubset SM = (IndexBufferSubset) sm.Value;

				VertexBufferData vbd = (VertexBufferData)baseMesh.vertexBuffers[SM.vb];
				
				Boolean uvfield = false;

				VertexElement[] VD = vbd.vbDeclaration;
				foreach (VertexElement ve in VD)
				{
					if (ve.DeclarationUsage == DeclarationUsage.Tangent)
					{
						uvfield = true;
						break;
					}
				}

				if (uvfield == false)
				{
					// hack
					ArrayList newVbDecl = new ArrayList();
					
					foreach(VertexElement ve in VD)
					{
						// The declaration end marker uses stream 255. Dropping it lets the new
						// elements go before a fresh end marker is added.
						if (ve.Stream != 255)
						{
							newVbDecl.Add(ve);
						}
					}
		
					// Three Float3 elements are appended after the old data. For a 32-byte stride,
					// the tangent sits at 32, the binormal at 44 and sxt as TexCoord1 at 56,
					// giving a new stride of 68.
					VertexElement NewVE = new VertexElement((short)0, (short)vbd.stride, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Tangent, (byte)0);
					newVbDecl.Add(NewVE);
					VertexElement NewVE1 = new VertexElement((short)0, (short)(vbd.stride+12), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.BiNormal, (byte)0);
					newVbDecl.Add(NewVE1);
					VertexElement NewVE2 = new VertexElement((short)0, (short)(vbd.stride+24), DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, (byte)1);
					newVbDecl.Add(NewVE2);
					newVbDecl.Add(VertexElement.VertexDeclarationEnd);

					int newStride=vbd.stride+36;
					int newBufSize = vbd.count*newStride;

					VertexBuffer newVb = new VertexBuffer(
						DXWindow.d3dDevice,
						newBufSize,
						Usage.None,
						VertexFormats.None,
						Pool.Managed);

					GraphicsStream ptr = newVb.Lock(0, 0, LockFlags.NoSystemLock);
					GraphicsStream ptrv = vbd.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

					// Step five write out all the old vertex data, the new UV and TextureBasisSpace
					for (int i = 0; i < vbd.count; i++)
					{
						for (int j = 0; j < vbd.stride; j ++)
						{
							ptr.Write(ptrv.Read(typeof(byte)));
						}

						// The write order is s (the tangent), then t (the binormal), then sxt. This
						// is what fills the Tangent, BiNormal and TexCoord1 slots declared above.
						ptr.Write(tsA[i].s.X);
						ptr.Write(tsA[i].s.Y);
						ptr.Write(tsA[i].s.Z);
						ptr.Write(tsA[i].t.X);
						ptr.Write(tsA[i].t.Y);
						ptr.Write(tsA[i].t.Z);
						ptr.Write(tsA[i].sxt.X);
						ptr.Write(tsA[i].sxt.Y);
						ptr.Write(tsA[i].sxt.Z);
					}

					newVb.Unlock();
					vbd.vertexBuffer.Unlock();

					// The rebuilt buffer takes the old name, so subsets that refer to SM.vb pick
					// up the new layout.
					baseMesh.vertexBuffers.Remove(SM.vb);
					
					baseMesh.AddVertexBuffer(SM.vb, newVb, newVbDecl, (short) newStride, vbd.count);
				} 
			}

			progressBar.PerformStep();
			progressBar.Close();

			return(true);
		}
		/// <summary>
		/// V holds three welded vertex indices in the triangle's winding order. plane is the face
		/// plane built from the first corner.
		/// </summary>
		public struct SHADOWMESH_FACE
		{
			public ushort[] V;
			public Plane plane;
		}
		/// <summary>
		/// V is stored in Face0's winding order. Face1 stays uint.MaxValue until a second face
		/// using the edge in the reverse direction is found.
		/// </summary>
		public struct SHADOWMESH_EDGE
		{
			public ushort[] V;
			public uint Face0;
			public uint Face1;
		}
        
		/// <summary>
		/// Reads the first index buffer and first vertex buffer of the base mesh as 16-bit triangle
		/// lists, starting at index 0, for Faces.Length triangles. Returns false with both buffers
		/// unlocked if an edge is shared by more than two faces or belongs to only one.
		/// </summary>
		static public unsafe bool BuildShadowMesh(ref GEMMesh shadowMesh, ref Vector3[] Verts, ref SHADOWMESH_EDGE[] Edges, ref SHADOWMESH_FACE[] Faces, ref uint NumEdges)
        {
			uint numVerts = 0;
			NumEdges = 0;

			IndexBufferData indexBuffer = (IndexBufferData)shadowMesh.baseMesh.indexBuffers.GetByIndex(0);
			GraphicsStream indexPtr = indexBuffer.indexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

			unsafe
			{
				ushort *pind = (ushort *)indexPtr.InternalData.ToPointer();

				VertexBufferData vbd = (VertexBufferData)shadowMesh.baseMesh.vertexBuffers.GetByIndex(0);

				GraphicsStream vptr = vbd.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);

                ArrayList list = new ArrayList();
  				int vcount=1;
                uint v=0, offsetxyz=0;

				// vcount reaches the declaration length while the second-to-last element is being
				// processed, so the stride v comes from that element. With 3 elements, element 1
				// gives v, for example Float2 at offset 24 gives 32. The final element, such as an
				// end marker, is only recorded. offsetxyz keeps the Position offset.
				foreach (VertexElement element in vbd.vbDeclaration)
				{
                    if (vcount != vbd.vbDeclaration.Length)
                    {
                        list.Add(element.DeclarationType.ToString());
                        vcount++;

                        if (element.DeclarationUsage == DeclarationUsage.Position)
                          offsetxyz = (uint)element.Offset;

                    }
                    if (vcount == vbd.vbDeclaration.Length)
                    {
                        v = (uint)element.Offset;
                        vcount++;
                        switch (element.DeclarationType)
                        {

                            case DeclarationType.Unused:
                                break;
                            case DeclarationType.Color:
                                v += 4;
                                break;
                            case DeclarationType.Float1:
                                v += 4;
                                break;
                            case DeclarationType.Float2:
                                v += 8;
                                break;
                            case DeclarationType.Float3:
                                v += 12;
                                break;
                            case DeclarationType.Float4:
                                v += 16;
                                break;

                            default:
                                // An unsupported type is reported, and the loop continues with v
                                // equal to that element's offset alone.
                                mainView.ErrorMessage("Shadow VertexBuffer contains unsupported data type '" + element.DeclarationType.ToString() + "'", "Data Format Error ");
                                break;

                        }

                    }

				}

				for (uint i = 0; i != Faces.Length; i++)
				{
					Faces[i].V = new ushort[3];

					for (uint j = 0; j < 3; j++)
					{
						ushort index = *(pind + (i*3+j));

						Vector3 vert = new Vector3();

						// Vertex index × stride + Position offset locates the position.
						vptr.Seek((int)((v*index)+offsetxyz), System.IO.SeekOrigin.Begin);
						vert.X= (float)vptr.Read(typeof(float)); 
						vert.Y= (float)vptr.Read(typeof(float));
						vert.Z= (float)vptr.Read(typeof(float));

						// Welding uses a linear search for exact equality, so identical positions
						// share one Verts slot. Verts is sized by vertex count, so every distinct
						// position has room.
						ushort vi;
						for (vi = 0; vi < numVerts; vi++)
						{
		                    if (vert == Verts[vi])
								break;
						}
						if (vi == numVerts)
						{
			                Verts[vi] = vert;
							numVerts++;
						}
			            
						Faces[i].V[j] = vi;
					}

					Vector3 e0 = Verts[(int)Faces[i].V[0]];
					Vector3 e1 = Verts[(int)Faces[i].V[1]];
					Vector3 e2 = Verts[(int)Faces[i].V[2]];

					Vector3 n = Vector3.Cross(e2 - e1, e1 - e0);

					n.Normalize();

					Faces[i].plane = Plane.FromPointNormal(e0, n);

					// With v0 starting at 2, the pairs visited are (V2,V0), (V0,V1) and (V1,V2).
					// An existing edge matches only when it was stored in the opposite direction,
					// as it is for a neighbour wound the same way.
					uint v0 = 2; //Last index is left in v0
					for (uint v1 = 0; v1 < 3; v1++) //Do all run by 1 triangle.
					{
 						ushort i0 = Faces[i].V[v0]; //Translate the index first.
						ushort i1 = Faces[i].V[v1];
						uint j;
						for (j = 0; j < NumEdges; j++) //See if we can find an existing edge.
						{
							if (Edges[j].V[0] == i1 && Edges[j].V[1] == i0) //Edges must be reversed.
								break;
						}

						// Only the reverse-direction match at 778 leads here. A second face that
						// uses the edge in the same direction creates a new edge instead, and that
						// edge fails the open-edge check at 809.
						if (j < NumEdges) //This edge has been defined once before, add facing triangle.
						{
							if (Edges[j].Face1 != uint.MaxValue)
							{
								//An edge MAY NOT be used by more than 2 triangles.
								vbd.vertexBuffer.Unlock();
								indexBuffer.indexBuffer.Unlock();

								return (false);
							}
							Edges[j].Face1 = i;
						} 
						else //New edge, define it now.
						{				    
							Edges[j].V = new ushort[2];
							Edges[j].V[0] = i0;
							Edges[j].V[1] = i1;
							Edges[j].Face0 = i;
							Edges[j].Face1 = uint.MaxValue;
							NumEdges++;
						}
						v0 = v1;
					}
				}
                // validate no edges go unused
				for (uint ed = 0; ed < NumEdges; ed ++)
				{
					if ((Edges[ed].Face0 == uint.MaxValue) || (Edges[ed].Face1 == uint.MaxValue))
					{
						vbd.vertexBuffer.Unlock();
						indexBuffer.indexBuffer.Unlock();
						return (false);
					}
				}

				vbd.vertexBuffer.Unlock();
				indexBuffer.indexBuffer.Unlock();
			
                return(true);
			}
        }
		/*
		 * Creates a 'shdowable' vertex buffer. A strippable edge will be considered a,
		 * silhouette edge.
		 */

		public struct SHADOWVERTEX
		{
			public Vector3 Pos;
			public Plane plane;
		}
		 
		public struct GPUSHADOW_DATA
		{
			public SHADOWVERTEX[]   Vertices;
			public ushort[] Indices;
		}

		
		public static bool CalculateMeshShadowData(ref GEMMesh shadowMesh, ref GPUSHADOW_DATA ShadowData)
		{
			// With 36 indices there are 12 faces and room for 36 edges, since each face adds at
			// most three.
			uint NumFaces = (uint)shadowMesh.baseMesh.indexCount / 3;
			Vector3[] Verts = new Vector3[shadowMesh.baseMesh.vertexCount];
			SHADOWMESH_EDGE[] Edges = new SHADOWMESH_EDGE[NumFaces*3];
			SHADOWMESH_FACE[] Faces = new SHADOWMESH_FACE[NumFaces];

			uint NumEdges=0;
			bool manifold = BuildShadowMesh(ref shadowMesh, ref Verts, ref Edges, ref Faces, ref NumEdges);

			if (manifold == false)
			{
				return (manifold);
			}

			// Vertices are unwelded so that each face gets three copies carrying its own plane. A
			// closed 12-face mesh gives 36 vertices, and its 18 edges give 108 indices.
			uint NumVerts = (uint)(Faces.Length*3);
			ShadowData.Vertices= new SHADOWVERTEX[NumVerts];

			uint j, i;
			for (i=0; i < Faces.Length; i++)
				for (j = 0; j < 3; j++)
				{
					ShadowData.Vertices[i*3+j].Pos     = Verts[Faces[i].V[j]];
					ShadowData.Vertices[i*3+j].plane   = Faces[i].plane;
				}

            
			ShadowData.Indices = new ushort[NumEdges*6];
			j=0;

			for (i = 0; i < NumEdges; i++)
			{
				ushort[] v = new ushort[4];
				ushort Face0 = (ushort)Edges[i].Face0;
				ushort Face1 = (ushort)Edges[i].Face1;

				// Get verticies from first quad

				ushort k = 2;
				// Finds the corner pair k→l of Face0 that runs V0→V1. v[0] is the copy of V1 and
				// v[1] the copy of V0.
				for (ushort l = 0; l < 3; k = l++)
				{
					if (Edges[i].V[0] == Faces[Face0].V[k] && Edges[i].V[1] == Faces[Face0].V[l])
					{
						v[0] = (ushort)(Face0*3 + l); //General silhoutte edge.
						v[1] = (ushort)(Face0*3 + k); //General silhoutte edge.
						break;
					}
				}
               
				k = 2;
				// In Face1 the edge runs V1→V0, so v[2] is the copy of V0 and v[3] the copy of V1.
				for (ushort l = 0; l < 3; k = l++)
				{
					if (Edges[i].V[1] == Faces[Face1].V[k] && Edges[i].V[0] == Faces[Face1].V[l])
					{
						v[2] = (ushort)(Face1*3 + l); //General silhoutte edge.
						v[3] = (ushort)(Face1*3 + k); //General silhoutte edge.
						break;
					}
				}
                
				// Two triangles (v0,v1,v2) and (v0,v2,v3) form a quad along the edge. As stored it
				// has zero area, because each endpoint appears twice and the two copies differ
				// only in the face plane they carry.
				ShadowData.Indices[j] = v[0];
				ShadowData.Indices[j+1] = v[1];
				ShadowData.Indices[j+2] = v[2];
				ShadowData.Indices[j+3] = v[0];
				ShadowData.Indices[j+4] = v[2];
				ShadowData.Indices[j+5] = v[3];
				
				j+=6;
			}
			return(true);
		}

		static public bool BuildShadowMeshData(ref GEMMesh shadowMesh)
		{
			GPUSHADOW_DATA ShadowData = new GPUSHADOW_DATA();

			bool manifold = CalculateMeshShadowData(ref shadowMesh, ref ShadowData);

			if (manifold == true)
			{
				// The total index count must stay below 65535 for the 16-bit index buffer.
				// Otherwise nothing is stored and false is returned.
				if (ShadowData.Indices.Length < 65535)
				{
					// Each vertex takes 28 bytes: a Float3 position followed by the four Float4
					// plane coefficients, stored as texture coordinate 0.
					int size =  ShadowData.Vertices.Length*28;
					VertexBuffer vb = new VertexBuffer(DXWindow.d3dDevice, size, Usage.None, VertexFormats.None, Pool.Managed) ;
					GraphicsStream gs = vb.Lock(0, 0, LockFlags.NoSystemLock);
					for (int i=0; i<ShadowData.Vertices.Length; i++)
					{
						gs.Write(ShadowData.Vertices[i].Pos.X);
						gs.Write(ShadowData.Vertices[i].Pos.Y);
						gs.Write(ShadowData.Vertices[i].Pos.Z);
						gs.Write(ShadowData.Vertices[i].plane.A);
						gs.Write(ShadowData.Vertices[i].plane.B);
						gs.Write(ShadowData.Vertices[i].plane.C);
						gs.Write(ShadowData.Vertices[i].plane.D);
					}
					vb.Unlock();

					size = ShadowData.Indices.Length*2;

					// The final true requests 16-bit indices, which is why the size is two bytes
					// per index.
					IndexBuffer ib= new IndexBuffer(DXWindow.d3dDevice, size, Usage.None, Pool.Managed, true);
					ib.SetData(ShadowData.Indices, 0, LockFlags.NoSystemLock);
	
					ArrayList VD = new ArrayList();
					VertexElement VE = new VertexElement();
					VE.Offset = 0;
					VE.Stream = 0;
					VE.DeclarationMethod = DeclarationMethod.Default;
					VE.DeclarationType   = DeclarationType.Float3;
					VE.DeclarationUsage  = DeclarationUsage.Position;
					VE.UsageIndex        = 0;
					VD.Add(VE);

					VE = new VertexElement();
					VE.Offset = 12;
					VE.Stream = 0;
					VE.DeclarationMethod = DeclarationMethod.Default;
					VE.DeclarationType   = DeclarationType.Float4;
					VE.DeclarationUsage  = DeclarationUsage.TextureCoordinate;
					VE.UsageIndex        = 0;
					VD.Add(VE);

			
					VD.Add(VertexElement.VertexDeclarationEnd);

					// Both buffers use the name "GPUStencil", which MakeShadowMesh checks to avoid
					// rebuilding.
					shadowMesh.baseMesh.AddVertexBuffer("GPUStencil", vb, VD, (short)28, ShadowData.Vertices.Length);
					shadowMesh.baseMesh.AddIndexBuffer("GPUStencil", ib, ShadowData.Indices.Length);
					return(true);
				}
			}
			return (false);
		}
		static public bool MakeShadowMesh(ref TreeNode meshNode)
		{
			// The tree node's Tag must hold a GEMMesh.
			GEMMesh ShadowMesh = (GEMMesh)meshNode.Tag;

			// If both stencil buffers exist, earlier work is reused. A failed build adds nothing,
			// so a later call tries again.
			if ((ShadowMesh.baseMesh.vertexBuffers.Contains("GPUStencil")) && (ShadowMesh.baseMesh.indexBuffers.Contains("GPUStencil")))
			{
				return (true);
			}
			bool manifold = BuildShadowMeshData(ref ShadowMesh);
			return(manifold);
		}
	}
}
