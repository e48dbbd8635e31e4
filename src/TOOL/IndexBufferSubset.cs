/*
 * Describes one drawable range of a mesh: the ids of its vertex buffer, index buffer and material,
 * plus start, count and primitive type kept as strings and parsed on demand. The typed properties
 * turn those strings into a Direct3D PrimitiveType and integers, and faceCount derives the
 * triangle count from them. XmlMeshNode stores subsets by id and sums their triangles with the
 * same rule.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TOOL
{
	/// <summary>
	/// Summary description for IndexBufferSubset.
	/// </summary>
	public class IndexBufferSubset
	{
		private string	Id;
		private string	Primitive;
		private string	Start;
		private string	Count;
		private string	VB;
		private string	IB;
		private string	MaterialId;

		/// <summary>
		/// Starts at -1 and changes only through numVertices.
		/// </summary>
		private int		NumVertices = -1;

		private double	flashTime = 10.0;

		public string materialId { get { return MaterialId;} set { MaterialId = value; } }    

		//***************************************************************
		public string id{ 
			get{ 
				return Id;
			} 
			set{
				Id = value;
			}
		}

		//***************************************************************
		public string primitiveTypeString{
			get{
				return Primitive;
			}
			set{
				Primitive = value;
				
				// Setting "QUADLIST" shows a modal message box at once but keeps the value;
				// primitiveType then maps it to PointList.
				if(Primitive == "QUADLIST")
					System.Windows.Forms.MessageBox.Show("Quad Lists are coming SOON!\nPlease re-export from Deep Exploration with Quads unchecked!\nThe quad primitives have been filtered out.", "Quads Not Supported Yet" );

			}
		}

		//***************************************************************
		public PrimitiveType primitiveType{ 
			get
			{ 
				// The match is exact and case-sensitive; unrecognized or null strings fall through
				// to PointList, as does "QUADLIST".
				switch(primitiveTypeString)
				{
					case "TRIANGLELIST":  return PrimitiveType.TriangleList ; 
					case "TRIANGLESTRIP": return PrimitiveType.TriangleStrip; 
					case "QUADLIST":
						return PrimitiveType.PointList; //This is just filtered quads do not render, Glitching the quads having 2 vertts ruins the frame rate...
				}
				return PrimitiveType.PointList;
			} 
		}

		//***************************************************************
		public string startString{
			get{
				return Start;
			}
			set{
				Start = value;
			}
		}

		//***************************************************************
		public string countString{
			get{
				return Count;
			}
			set{
				Count = value;
			}
		}

		//***************************************************************
		public int count{
			get{
				// Convert.ToInt32 returns 0 for a null string and throws FormatException for text
				// that is not an integer; start behaves the same.
				return Convert.ToInt32(Count);
			}
		}

		//***************************************************************
		public int start{
			get{
				return Convert.ToInt32(Start);
			}
		}

		//***************************************************************
		public string ib{
			get{
				return IB;
			}
			set{
				IB = value;
			}
		}

		//***************************************************************
		public string vb{
			get{
				return VB;
			}
			set{
				VB = value;
			}
		}

		public int numVertices{
			get{
				return NumVertices;
			}
			set{
				NumVertices = value;
			}
		}

		//***************************************************************
		public int faceCount{
			get{
				// Converts the index count to triangles: a list of 36 indices gives 12, a strip of
				// 6 gives 4, and any other type gives 0.
				if(primitiveType == PrimitiveType.TriangleList)
					return count / 3;
				else if(primitiveType == PrimitiveType.TriangleStrip)
					return count - 2;

				return 0;
			}
		}

		public double FlashTime
		{
			get{
				return flashTime;
			}
			set{
				flashTime = value;
			}
		}
	}
}
