/*
 * Read-only bundle of a Direct3D vertex buffer with its element declaration, its stride in bytes
 * and its vertex count. XmlMeshNode keys these by id, scans the declaration for normals, tangents
 * and binormals, and uses the stride and count to step through the locked buffer vertex by vertex.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for VertexBufferData.
	/// </summary>
	public struct VertexBufferData
	{
		private VertexElement[] VBDeclaration;
		private VertexBuffer	VB;
		short	Stride;
		int		Count;

		//***************************************************************
		public VertexBufferData(Microsoft.DirectX.Direct3D.VertexBuffer vb, VertexElement[] vbDecl, short stride, int count)
		{
			VBDeclaration = vbDecl;
			VB		= vb;
			Stride  = stride;
			Count	= count;
		}

		//***************************************************************
		public VertexBuffer vertexBuffer{
			get{
				return VB;
			}
		}

		//***************************************************************
		public VertexElement[] vbDeclaration{
			get{
				return VBDeclaration;
			}
		}
		//***************************************************************
		public short stride{
			get{
				return Stride;
			}
		}
		//***************************************************************
		public int count{
			get{
				return Count;
			}
		}
	}
}
