/*
 * Builds an axis-aligned box around a list of boxed Vector3 points. One pass tracks the smallest
 * and largest X, Y and Z, and the box is kept as a midpoint and half-size that the two read-only
 * properties return.
 */
using System.Collections;
using Microsoft.DirectX;

namespace TOOL
{
	public class AxisAlignedBoundingBox
	{
		private Vector3 Center;
		private Vector3 Extents;

		// ---------------------------------------------------------------------------------
		// NAME     : ComputeAABB()
		// DESC     : AABBを求める
		// INPUT    : 頂点配列
		// RETURN   : AABB
		// COMMENT  :
		// ---------------------------------------------------------------------------------
			public static AxisAlignedBoundingBox ComputeAABB(ArrayList Points)
		{
			Vector3 min_vertex, max_vertex;
			// Both corners start at the first point, so an empty list throws here.
			min_vertex = max_vertex = (Vector3)Points[0];
	
			// 中心(MIN点とMAX点の中点)を算出する
			int i;
			Vector3 tempPoint, temp;
			for (i = 1; i < Points.Count; i++)
			{
				tempPoint = (Vector3)Points[i];
	
				temp.X = (max_vertex.X > tempPoint.X ? max_vertex.X : tempPoint.X);
				temp.Y = (max_vertex.Y > tempPoint.Y ? max_vertex.Y : tempPoint.Y);
				temp.Z = (max_vertex.Z > tempPoint.Z ? max_vertex.Z : tempPoint.Z);
				max_vertex = temp;
	
				temp.X = (min_vertex.X < tempPoint.X ? min_vertex.X : tempPoint.X);
				temp.Y = (min_vertex.Y < tempPoint.Y ? min_vertex.Y : tempPoint.Y);
				temp.Z = (min_vertex.Z < tempPoint.Z ? min_vertex.Z : tempPoint.Z);
				min_vertex = temp;
			}
	
			AxisAlignedBoundingBox aabb = new AxisAlignedBoundingBox();
			aabb.Center = (min_vertex + max_vertex) * 0.5f;
			// Extents are half the side lengths: points (0,0,0) and (2,4,6) give center (1,2,3)
			// and extents (1,2,3).
			aabb.Extents = (max_vertex - min_vertex) * 0.5f;
			return aabb;
		}
		
			public Vector3 center {
			get { return Center; }
		}
		
			public Vector3 extents {
			get { return Extents; }
		}



	}
}
