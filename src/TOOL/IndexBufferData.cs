/*
 * Read-only pairing of a Direct3D index buffer with its index count, stored by XmlMeshNode under a
 * string id; indexCount reads the count of the first one.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for IndexBufferData.
	/// </summary>
	public struct IndexBufferData
	{
		private IndexBuffer IB;
		private int			Count;

		//***************************************************************
		public IndexBufferData(IndexBuffer ib, int count)
		{
			IB		= ib;
			Count	= count;
		}

		//***************************************************************
		public IndexBuffer indexBuffer{
			get{
				return IB;
			}
		}

		public int count{
			get
			{
				return Count;
			}

		}

	}
}
