/*
 * Fits an approximate bounding sphere to a list of boxed Vector3 points. It finds the points with
 * the smallest and largest X, Y and Z, starts the sphere on the most widely separated of those
 * three pairs, then makes one more pass that enlarges and shifts it over any point still outside.
 */
using System.Collections;
using Microsoft.DirectX;

namespace TOOL
{
	public class BoundingSphere
	{
		private Vector3 Center;
		private float Radius;

		// ---------------------------------------------------------------------------------
		// NAME     : ComputeBoundingSphere()
		// DESC     : BoundingSphereを求める
		// INPUT    : 頂点配列
		// RETURN   : BoundingSphere
		// COMMENT  :
		// ---------------------------------------------------------------------------------
		public static BoundingSphere ComputeBoundingSphere ( ArrayList Points )
		{
			BoundingSphere boundingSphere = new BoundingSphere();
			if (Points.Count == 0)
			{
				// An empty list yields the default sphere: zero center and zero radius.
				return boundingSphere;
			}

			Vector3 temp = (Vector3)Points[0];
			Vector3 maxZ = temp, maxY = temp, maxX = temp;
			Vector3 minZ = temp, minY = temp, minX = temp;
			int i;
			Vector3 point;
			for (i = 1; i < Points.Count; i++)
			{
				point = (Vector3)Points[i];

				if (point.X < minX.X)	minX = point;
				if (point.X > maxX.X)	maxX = point;
				if (point.Y < minY.Y)	minY = point;
				if (point.Y > maxY.Y)	maxY = point;
				if (point.Z < minZ.Z)	minZ = point;
				if (point.Z > maxZ.Z)	maxZ = point;
			} 

			Vector3 xRadius = maxX - minX;
			float xLength = xRadius.Length();
			Vector3 yRadius = maxY - minY;
			float yLength = yRadius.Length();
			Vector3 zRadius = maxZ - minZ;
			float zLength = zRadius.Length();
			// The comparisons are strict, so ties go to the later axis: equal X and Y spans are
			// decided between Y and Z, and three equal spans pick Z.
			if (xLength > yLength)
			{
				if (xLength > zLength)
				{
					boundingSphere.center = (maxX + minX) * 0.5f;
					boundingSphere.radius = xLength * 0.5f;
				}
				else
				{
					boundingSphere.center = (maxZ + minZ) * 0.5f;
					boundingSphere.radius = zLength * 0.5f;
				}
			}
			else
			{
				if (yLength > zLength)
				{
					boundingSphere.center = (maxY + minY) * 0.5f;
					boundingSphere.radius = yLength * 0.5f;
				}
				else
				{
					boundingSphere.center = (maxZ + minZ) * 0.5f;
					boundingSphere.radius = zLength * 0.5f;
				}
			}

			// 各点を検定
			for (i = 0; i < Points.Count; i++)
			{
				Vector3 tempPoint, tempLength;

				tempPoint = (Vector3)Points[i];
				tempLength = tempPoint - boundingSphere.center;

				float tempDist = tempLength.Length();
				if (tempDist > boundingSphere.radius)
				{
					boundingSphere.radius   = (boundingSphere.radius + tempDist) * 0.5f;
					// This must follow the radius update because it reads the new radius. For
					// example, center 0, radius 1 and a point at distance 3 on X give radius 2 and
					// a shift of (1 - 2/3) * 3 = 1.
					boundingSphere.center = boundingSphere.center + (1.0f - boundingSphere.Radius / tempDist) * tempLength;
				}
			} 
			return boundingSphere;
		}

		public Vector3 center {
			get { return Center; }
			set { Center = value; }
		}
		public float radius {
			get { return Radius; }
			set { Radius = value; }
		}
	}
}
