/*
 * Holds one mesh's vertex buffers, index buffers and drawable subsets, each in a SortedList keyed
 * by string id, and registers every new node in a static list keyed by mesh id. Buffers and
 * subsets are added once per id, and later adds with the same id are ignored. Queries scan the
 * vertex declarations for normals, tangents and binormals, read positions, normals and first
 * texture coordinates back out of the locked vertex buffers, and derive face, vertex and index
 * counts. ComputeBoundingSphere must run before boundingSphere returns anything but null.
 */
using System;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for MeshNode.
	/// </summary>
	public class XmlMeshNode : IRefCounted
	{
		/// <summary>
		/// This list is shared across all nodes and created by the first constructor call;
		/// GetSubset throws NullReferenceException if no node was ever built.
		/// </summary>
		public static SortedList MeshList	 = null;

		private SortedList VertexBuffers;
		private SortedList IndexBuffers;
		private SortedList MeshSubsets;

		private string	MeshId;
		private BoundingSphere Sphere = null;

		public XmlMeshNode(string meshId)
		{
			if(MeshList == null)
				MeshList = new SortedList();

			VertexBuffers = new SortedList();
			IndexBuffers = new SortedList();
			MeshSubsets = new SortedList();
			MeshId = meshId;
			// Every new node starts with a reference count of one.
			RefCount = 1;

			// With a duplicate mesh id, the earlier node stays registered and this one is not
			// added to MeshList.
			if(!MeshList.Contains(MeshId))
				MeshList.Add(MeshId, this);
		}
		//Find a subset in this file
		public static IndexBufferSubset GetSubset(string name)
		{
			// Searches registered meshes in mesh id order and returns the first subset with that
			// id, or null when none has it.
			foreach(DictionaryEntry meshNode in MeshList)
			{
				XmlMeshNode tmpNode = (XmlMeshNode)meshNode.Value;
				if(tmpNode.MeshSubsets.Contains(name))
					return (IndexBufferSubset)tmpNode.MeshSubsets[name];
			}

			return null;
		}

		public void ComputeBoundingSphere()
		{
			ArrayList positions = GetPositions();

			// Uses positions from all vertex buffers together; the result is what boundingSphere
			// returns afterwards.
			Sphere = BoundingSphere.ComputeBoundingSphere(positions);
		}

		public bool hasNormals
		{
			get
			{
				// True as soon as any element of any vertex buffer's declaration is a normal; the
				// tangent and binormal checks below work the same way.
				foreach(DictionaryEntry vb in VertexBuffers)
				{
					VertexBufferData vData = (VertexBufferData)vb.Value;
					foreach(VertexElement element in vData.vbDeclaration)
					{
						if(element.DeclarationUsage == DeclarationUsage.Normal)
							return true;
					}
				}

				return false;
			}
		}


		public bool hasTangents
		{
			get
			{
				foreach(DictionaryEntry vb in VertexBuffers)
				{
					VertexBufferData vData = (VertexBufferData)vb.Value;
					foreach(VertexElement element in vData.vbDeclaration)
					{
						if(element.DeclarationUsage == DeclarationUsage.Tangent)
							return true;
					}
				}

				return false;
			}
		}

		public bool hasBinormals
		{
			get
			{
				foreach(DictionaryEntry vb in VertexBuffers)
				{
					VertexBufferData vData = (VertexBufferData)vb.Value;
					foreach(VertexElement element in vData.vbDeclaration)
					{
						if(element.DeclarationUsage == DeclarationUsage.BiNormal)
							return true;
					}
				}

				return false;
			}
		}


		public ArrayList GetPositions()
		{
			ArrayList positions = new ArrayList();

			foreach(DictionaryEntry vb in VertexBuffers)
			{
				int textureStartIndex = -1;
				VertexBufferData vData = (VertexBufferData)vb.Value;

				foreach(VertexElement element in vData.vbDeclaration)
				{
					if(element.DeclarationUsage == DeclarationUsage.Position)
					{
						// This is the element's byte offset within each vertex; buffers without a
						// position element add nothing.
						textureStartIndex = element.Offset;
						break;
					}					
				}

				if(textureStartIndex != -1)
				{
					// Locking with offset and size 0 covers the whole buffer; it is unlocked once
					// every vertex has been read.
					GraphicsStream gs = vData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);
					// Counts the bytes after the 12-byte position up to the next vertex: with a
					// 32-byte stride and the position at offset 0, 20 bytes are skipped.
					int padding = vData.stride - 12 - textureStartIndex;
					
					for(int i=0; i<vData.count; i++)
					{
						// Skip to the position inside the current vertex, read three floats, then
						// skip the padding so the stream lands on the next vertex.
						for(int j=0; j<textureStartIndex;j++)
							gs.Read(typeof(Byte));

						Microsoft.DirectX.Vector3 vect = new Microsoft.DirectX.Vector3();						
						vect.X = (float)gs.Read(typeof(float));
						vect.Y = (float)gs.Read(typeof(float));
						vect.Z = (float)gs.Read(typeof(float));

						positions.Add(vect);
						
						for(int j=0; j<padding;j++)
							gs.Read(typeof(Byte));
					}
					
					vData.vertexBuffer.Unlock();
				}
			}

			// Positions from every buffer are appended in vertex buffer id order.
			return positions;
		}

		public ArrayList GetNormals()
		{
			ArrayList normals = new ArrayList();

			foreach(DictionaryEntry vb in VertexBuffers)
			{
				int textureStartIndex = -1;
				VertexBufferData vData = (VertexBufferData)vb.Value;
				
				foreach(VertexElement element in vData.vbDeclaration)
				{
					if(element.DeclarationUsage == DeclarationUsage.Normal)
					{
						textureStartIndex = element.Offset;
						break;
					}					
				}

				if(textureStartIndex != -1)
				{
					GraphicsStream gs = vData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);
					// With a 32-byte stride and the normal at offset 12, 32 - 12 - 12 leaves 8
					// bytes to skip per vertex.
					int padding = vData.stride - 12 - textureStartIndex;
					
					for(int i=0; i<vData.count; i++)
					{
						for(int j=0; j<textureStartIndex;j++)
							gs.Read(typeof(Byte));

						Microsoft.DirectX.Vector3 vect = new Microsoft.DirectX.Vector3();						
						vect.X = (float)gs.Read(typeof(float));
						vect.Y = (float)gs.Read(typeof(float));
						vect.Z = (float)gs.Read(typeof(float));

						normals.Add(vect);
						
						for(int j=0; j<padding;j++)
							gs.Read(typeof(Byte));
					}
					
					vData.vertexBuffer.Unlock();
				}
			}

			return normals;
		}

		public ArrayList GetUVs()
		{
			ArrayList uvs = new ArrayList();
			
			foreach(DictionaryEntry vb in VertexBuffers)
			{
				int textureStartIndex = -1;
				VertexBufferData vData = (VertexBufferData)vb.Value;
				
				foreach(VertexElement element in vData.vbDeclaration)
				{
					// Only the first texture coordinate set, usage index 0, is read.
					if(element.DeclarationUsage == DeclarationUsage.TextureCoordinate
						&& element.UsageIndex == 0)
					{
						textureStartIndex = element.Offset;
						break;
					}					
				}

				if(textureStartIndex != -1)
				{
					GraphicsStream gs = vData.vertexBuffer.Lock(0, 0, LockFlags.NoSystemLock);
					// Two floats take 8 bytes, so a 32-byte stride with coordinates at offset 24
					// leaves no padding.
					int padding = vData.stride - 8 - textureStartIndex;
					
					for(int i=0; i<vData.count; i++)
					{
						for(int j=0; j<textureStartIndex;j++)
							gs.Read(typeof(Byte));

						Microsoft.DirectX.Vector2 vect = new Microsoft.DirectX.Vector2();						
						vect.X = (float)gs.Read(typeof(float));
						vect.Y = (float)gs.Read(typeof(float));
						uvs.Add(vect);
						
						for(int j=0; j<padding;j++)
							gs.Read(typeof(Byte));
					}
					
					vData.vertexBuffer.Unlock();
				}
			}

			return uvs;
		}
////////////////////////////////////////////////

		//***********************************************
		public Microsoft.DirectX.Direct3D.VertexBuffer GetVB(string vb)
		{
			// IndexOfKey gives -1 for an unknown id, so GetByIndex throws
			// ArgumentOutOfRangeException; GetVBDecl, GetStride and GetIB behave the same.
			return ((VertexBufferData)VertexBuffers.GetByIndex(VertexBuffers.IndexOfKey(vb))).vertexBuffer;
		}

		//***********************************************
		public Microsoft.DirectX.Direct3D.VertexDeclaration GetVBDecl(string vb)
		{
			VertexBufferData vbData = (VertexBufferData)VertexBuffers.GetByIndex(VertexBuffers.IndexOfKey(vb));

			VertexElement[] elements = vbData.vbDeclaration;
			// A new VertexDeclaration is created on the shared device on every call.
			Microsoft.DirectX.Direct3D.VertexDeclaration decl = new Microsoft.DirectX.Direct3D.VertexDeclaration(DXWindow.d3dDevice, elements);

			return decl;
		}

		//***********************************************
		public short GetStride(string vb)
		{
			return ((VertexBufferData)VertexBuffers.GetByIndex(VertexBuffers.IndexOfKey(vb))).stride;
		}

		//***********************************************
		public Microsoft.DirectX.Direct3D.IndexBuffer GetIB(string ib)
		{
			return ((IndexBufferData)IndexBuffers.GetByIndex(IndexBuffers.IndexOfKey(ib))).indexBuffer;
		}

		//***********************************************
		public void AddVertexBuffer(string id, Microsoft.DirectX.Direct3D.VertexBuffer vb, ArrayList vbDecl, short stride, int count)
		{
			if(!VertexBuffers.Contains(id))
			{
				// Throws InvalidCastException if the list holds anything other than VertexElement
				// values.
				VertexElement[] elements = (VertexElement[])vbDecl.ToArray(typeof(VertexElement));

				VertexBufferData vbData = new VertexBufferData(vb, elements, stride, count);
				VertexBuffers.Add(id, vbData);
			}
		}

		//***********************************************
		public void AddIndexBuffer(string id, Microsoft.DirectX.Direct3D.IndexBuffer ib, int count)
		{
			if(!IndexBuffers.Contains(id))
			{
				IndexBufferData ibData = new IndexBufferData(ib, count);
				IndexBuffers.Add(id, ibData);
			}
		}

		//***********************************************
		public void AddSubset(IndexBufferSubset ibSubset)
		{
			if(!MeshSubsets.Contains(ibSubset.id))
				MeshSubsets.Add(ibSubset.id, ibSubset);
		}

		//***********************************************
		public int faceCount
		{
			get
			{
				int numFaces = 0;
				// Uses the same rule as IndexBufferSubset.faceCount, summed: a 300-index list and
				// a 10-index strip give 100 + 8 = 108, and other types add 0.
				foreach(DictionaryEntry subset in MeshSubsets)
				{
					IndexBufferSubset ibSubset = (IndexBufferSubset)subset.Value;
					if(ibSubset.primitiveType == PrimitiveType.TriangleList)
						numFaces += (ibSubset.count / 3);
					else if(ibSubset.primitiveType == PrimitiveType.TriangleStrip)
						numFaces += (ibSubset.count - 2);
				}

				return numFaces;
			}
		}

		//***********************************************
		public int vertexCount
		{
			get
			{
				int numVerts = 0;
				// Only the first vertex buffer in id order is counted; with no buffers, GetByIndex
				// throws ArgumentOutOfRangeException.
				numVerts = ((VertexBufferData)VertexBuffers.GetByIndex(0)).count;
				return numVerts;
			}
		}

		//***********************************************
		public int indexCount
		{
			get
			{
				int numIndices = 0;
				// Likewise reports only the first index buffer's count.
				IndexBufferData ibData = (IndexBufferData)IndexBuffers.GetByIndex(0);
				numIndices += ibData.count;
				return numIndices;
			}
		}

		//***********************************************
		public SortedList meshSubsets{
			get{
				return MeshSubsets;
			}		
		}

		//***********************************************
		public string meshId{
			get{
				return MeshId;
			}
		}

		//***********************************************
		public SortedList vertexBuffers{
			get{
				return VertexBuffers;
			}		
		}

		//***********************************************
		public SortedList indexBuffers{
			get{
				return IndexBuffers;
			}		
		}

		//***********************************************
		public SortedList indexBufferSubsets{
			// Returns the same list as meshSubsets, not a copy, so changes made by callers affect
			// this node.
			get{
				return MeshSubsets;
			}		
		}

		public BoundingSphere boundingSphere{
			get{
				return Sphere;
			}
		}

	}
}
