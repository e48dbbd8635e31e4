/*
 * Fits an oriented box to a list of boxed Vector3 points by principal-axis analysis. ComputeOBB
 * averages the points and sums the covariance entries. CalculateEigenVectorsFromCovarianceMatrix
 * gets eigenvalues from SolveCubic and turns them into axes through CalculateEigenVectors and
 * CalculateEigenVector, falling back to the X, Y and Z axes when the roots are complex or the axes
 * degenerate. The points are then projected onto the axes to find midpoint and half-sizes, and the
 * rotation is stored as axis and angle.
 */
using System;
using System.Collections;
using Microsoft.DirectX;

namespace TOOL
{
	public class OrientedBoundingBox
	{
		private Vector3 Center;
		private Vector3 Extents;
		private Vector4 AxisAngle;
		// ---------------------------------------------------------------------------------
		// NAME     : CalculateEigenVector()
		// DESC     : 固有ベクトルを求める
		// INPUT    : 入力行列、固有値
		// RETURN   : 固有ベクトル
		// COMMENT  : 2次元
		// ---------------------------------------------------------------------------------
		public static Vector3 CalculateEigenVector(float m11, float m12, float m13,
											float m22, float m23, float m33, float e)
		{
			Vector3 v;

			// 固有ベクトルを求める※数値計算ハンドブック P.260
			v.X = m12 * m23 - m13 * (m22 - e);
			v.Y = m13 * m12 - m23 * (m11 - e);
			v.Z = (m11 - e) * (m22 - e) - m12 * m12;

			// A zero cross product means the first two rows are parallel or zero, so a vector
			// perpendicular to the first nonzero row (p, q, r) is built instead, ending at (1, 0,
			// 0) when every row is zero.
			if ((v.X == 0.0) && (v.Y == 0.0) && (v.Z == 0.0))
			{
				// 特異値
				float	p, q, r;
				if (!((m11 - e == 0.0) && (m12 == 0.0) && (m13 == 0.0)))
				{
					p = m11 - e;
					q = m12;
					r = m13;
				}
				else if (!((m12 == 0.0) && (m22 - e == 0.0) && (m23 == 0.0)))
				{
					p = m12;
					q = m22 - e;
					r = m23;
				}
				else if (!((m13 == 0.0) && (m23 == 0.0) && (m33 - e == 0.0)))
				{
					p = m13;
					q = m23;
					r = m33 - e;
				}
				else
				{
					p = 1.0f; q = 0.0f; r = 0.0f;
				}

				if (p == 0.0)
				{
					v.X = 0.0f;
				}
				else
				{
					v.X = 1.0f;
				}
				if (q == 0.0f)
				{
					v.Y = 0.0f;
				}
				else
				{
					v.Y = 1.0f;
				}
				if (r == 0.0f)
				{
					v.Z = 0.0f;
					if (m12 != 0.0f)
					{
						v.Y = -p / q;
					}
				}
				else
				{
					v.Z = -(p * v.X + q * v.Y) / r;
				}
			}

			if (v.Length() > 0.00001f)
			{
				v.Normalize();
				return v;
			}
			else
			{
				v *= 100000.0f;
				v.Normalize();
				return v;
			}
		}

		// ---------------------------------------------------------------------------------
		// NAME     : CalculateEigenVectors()
		// DESC     : 固有ベクトルを求める
		// INPUT    : 入力行列 , 固有値 , 返却用固有ベクトル
		// RETURN   : 計算が成功したらTrue
		// COMMENT  : 2次元以上対応
		// ---------------------------------------------------------------------------------
		public static bool CalculateEigenVectors(float m11, float m12, float m13,
										 float m22, float m23, float m33,
										 float e1, float e2, float e3,
										 ref Vector3 pV1, ref Vector3 pV2, ref Vector3 pV3)
		{
			// 向きベクト
			Vector3 vUp;	
			// Helper directions for completing a perpendicular axis by cross product; vLook
			// replaces vUp when the axis is parallel to Y.
			vUp.X = 0.0f; vUp.Y = 1.0f; vUp.Z = 0.0f;
			// 向きベクト
			Vector3 vLook;
			vLook.X = 1.0f; vLook.Y = 0.0f; vLook.Z = 0.0f;
		
			pV1 = CalculateEigenVector(m11, m12, m13, m22, m23, m33, e1);
			pV2 = CalculateEigenVector(m11, m12, m13, m22, m23, m33, e2);
			pV3 = CalculateEigenVector(m11, m12, m13, m22, m23, m33, e3);
			
			// ０ベクトル発見！
			bool bZero1 = false, bZero2 = false, bZero3 = false;
		
			if (pV1.X == 0.0 && pV1.Y == 0.0 && pV1.Z == 0.0)
			{
				bZero1 = true;
			}
			if (pV2.X == 0.0 && pV2.Y == 0.0 && pV2.Z == 0.0)
			{
				bZero2 = true;
			}
			if (pV3.X == 0.0 && pV3.Y == 0.0 && pV3.Z == 0.0)
			{
				bZero3 = true;
			}
			// どれか２つが同じ向きならすべて同じ座標系
			bool bSame12 = Math.Abs(Vector3.Dot( pV1, pV2 )) > 0.1f;
			bool bSame13 = Math.Abs(Vector3.Dot( pV1, pV3 )) > 0.1f;
			bool bSame23 = Math.Abs(Vector3.Dot( pV2, pV3 )) > 0.1f;

			// Pairs count as the same direction when the absolute dot product exceeds 0.1. When no
			// axis survives, or the only survivors point the same way, the plain X, Y and Z axes
			// are returned.
			if ( ( bZero1 && bZero2 && bZero3 ) || 
				 ( bSame12 && bSame13 && bSame23 ) ||
				 ( bSame12 && bZero3 ) ||
				 ( bSame13 && bZero2 ) ||
				 ( bSame23 && bZero1 ) )
			{
				// 軸が決まらないのでX軸Y軸Z軸にする
				pV1.X = 1.0f; pV1.Y = 0.0f; pV1.Z = 0.0f;
				pV2.X = 0.0f; pV2.Y = 1.0f; pV2.Z = 0.0f;
				pV3.X = 0.0f; pV3.Y = 0.0f; pV3.Z = 1.0f;
				return true;
			}
			
			// 求回転軸。外積を使って軸を求める。
			Vector3 vCross;

			// 1軸
			if (bZero1 && bZero2)
			{
				// #1と#2が０
				vCross = Vector3.Cross(vUp, pV3);

				// 外積が０になる場合もあるので表ベクトルを変更する
				if (vCross.Length() < 0.00001)
				{
					// Example: pV3 = (0, 1, 0) makes Cross(vUp, pV3) zero, so pV1 becomes (0, 0,
					// 1) and pV2 = Cross(pV3, pV1) = (1, 0, 0), a right-handed set.
					vCross = Vector3.Cross(vLook, pV3);
				}

				pV1 = vCross;
				pV1.Normalize();
				pV2 = Vector3.Cross(pV3, pV1);
				return true;
			}
			if (bZero3 && bZero1)
			{
				// #3と#1が０
				vCross = Vector3.Cross(vUp, pV2);

				// 外積が０になる場合もあるので表ベクトルを変更する
				if (vCross.Length() < 0.00001)
				{
					vCross = Vector3.Cross(vLook, pV2);
				}

				pV3 = vCross;
				pV3.Normalize();
				pV1 = Vector3.Cross(pV2, pV3);
				return true;
			}
			if (bZero2 && bZero3)
			{
				// #2と#3が０
				vCross = Vector3.Cross(vUp, pV1);

				// 外積が０になる場合もあるので表ベクトルを変更する
				if (vCross.Length() < 0.00001)
				{
					vCross = Vector3.Cross(vLook, pV1);
				}

				pV2 = vCross;
				pV2.Normalize();
				pV3 = Vector3.Cross(pV1, pV2);
				return true;
			}
			// 2軸
			if( bZero1 || bSame12 )
			{
				// One bad axis is replaced by the cross product of the other two. The checks run
				// in order, so at most one is replaced, and the method returns true either way.
				pV1 = Vector3.Cross(pV2, pV3);
				return true;
			}
			if( bZero2 || bSame23 )
			{
				pV2 = Vector3.Cross(pV3, pV1);
				return true;
			}
			if( bZero3 || bSame13 )
			{
				pV3 = Vector3.Cross(pV1, pV2);
				return true;
			}

			// どれもおかしい、何も動かさない
			return true;
		}

		// ---------------------------------------------------------------------------------
		// NAME     : SolveCubic()
		// DESC     : 三次方程式を解く
		// INPUT    : 三次方程式の係数
		// RETURN   : 三次方程式の解
		// COMMENT  : x^3 + ax^2 + bx + c = 0
		// ---------------------------------------------------------------------------------
		public static bool SolveCubic(float a, float b, float c, ref float t, ref float u, ref float v)
		{
			// Substituting x = t - a / 3 gives the depressed cubic t^3 + p t + q = 0; r is its
			// discriminant, positive when only one root is real, in which case t, u and v are left
			// unchanged.
			float	p = b - a * a / 3.0f;
			float	q = c - a * b / 3 + a * a * a * 2.0f / 27.0f;
			float	r = q * q / 4 + p * p * p / 27;
			float	x, y, theta, costh, sinth;

			// 三次方程式の係数から虚数解を持つかをチェック
			if (r > 0)
			{
				return false;
			}

			// 解
			if ((r == 0.0) && (q == 0.0))
				// 三重解
			{
				t = -a / 3;
				u = -a / 3;
				v = -a / 3;
				return true;
			}
			else
				// 単解、重解を持つ
			{
				// Trigonometric form for three real roots: x is the square root of -p^3 / 27, y
				// its cube root, and theta the angle whose cosine is -q / (2x).
				x = (float)(Math.Sqrt(q * q / 4.0f - r));
				if (x < 0)
				{
					y = -(float)Math.Pow(-x, 1.0 / 3.0);
				}
				else
				{
					y = (float)Math.Pow(x, 1.0 / 3.0);
				}
				theta = (float)Math.Acos(-q / 2 / x);
				costh = (float)Math.Cos(theta / 3.0f);
				sinth = (float)Math.Sqrt(3.0f) * (float)Math.Sin(theta / 3);
				// Example: a = -6, b = 11, c = -6 gives p = -1, q = 0, r = -1/27, y about 0.577
				// and theta = pi / 2, so t = 3, u = 1 and v = 2.
				t = 2.0f * y * costh - a / 3;
				u = -y * (costh + sinth) - a / 3;
				v = -y * (costh - sinth) - a / 3;
				return true;
			}
		}

		// ---------------------------------------------------------------------------------
		// NAME     : CalculateEigenVectorsFromCovarianceMatrix()
		// DESC     : 固有ベクトルを求める
		// INPUT    : 入力する分散共分散行列
		// RETURN   : 固有ベクトル配列
		// COMMENT  :
		// ---------------------------------------------------------------------------------
		public static bool CalculateEigenVectorsFromCovarianceMatrix(float Cxx, float Cyy, float Czz,
																	 float Cxy, float Cxz, float Cyz,
				ref Vector3 pV1, ref Vector3 pV2, ref Vector3 pV3)
		{
			// 三次方程式の係数を定義
			float	a, b, c;
			// The call at the end passes the entries as Cxx, Cxy, Cxz, Cyy, Cyz, Czz to match
			// m11..m33, which is not this method's parameter order.
			float	ea = 0.0f, eb = 0.0f, ec = 0.0f;
			// These are the coefficients of the characteristic polynomial: minus the trace, the
			// sum of the 2x2 principal minors and minus the determinant, so the roots are the
			// eigenvalues.
			a = -(Cxx + Cyy + Czz);
			b = Cxx * Cyy + Cyy * Czz + Czz * Cxx - Cxy * Cxy - Cxz * Cxz - Cyz * Cyz;
			c = Cxy * Cxy * Czz + Cxz * Cxz * Cyy + Cyz * Cyz * Cxx - Cxy * Cyz * Cxz * 2.0f - Cxx * Cyy * Czz;

			// 三次方程式を解く
			if (!OrientedBoundingBox.SolveCubic(a, b, c, ref ea, ref eb, ref ec))
			{
				// 回転ナシ
				pV1.X = 1.0f; pV1.Y = 0.0f; pV1.Z = 0.0f;
				pV2.X = 0.0f; pV2.Y = 1.0f; pV2.Z = 0.0f;
				pV3.X = 0.0f; pV3.Y = 0.0f; pV3.Z = 1.0f;
				return false;
			}

			// 固有ベクトルを求める
			return ( OrientedBoundingBox.CalculateEigenVectors(
				Cxx, Cxy, Cxz, Cyy, Cyz, Czz,
				ea, eb, ec, ref pV1, ref pV2, ref pV3) );
		}

		// ---------------------------------------------------------------------------------
		// NAME     : ComputeOBB()
		// DESC     : OBBを求める
		// INPUT    : 頂点配列
		// RETURN   : OBB
		// COMMENT  :
		// ---------------------------------------------------------------------------------
		public static OrientedBoundingBox ComputeOBB(ArrayList Points)
		{
			OrientedBoundingBox obb = new OrientedBoundingBox();
			Vector3 centerOfMass = new Vector3();
			Vector3 tempVector;

			//---------------------------
			// 計算中間結果
			int i;
			for (i = 0; i < Points.Count; i++)
			{
				tempVector = (Vector3)Points[i];
				centerOfMass += tempVector;
			}
			// An empty list gives NaN here, and the later read of Points[0] throws.
			centerOfMass.X = centerOfMass.X / Points.Count;
			centerOfMass.Y = centerOfMass.Y / Points.Count;
			centerOfMass.Z = centerOfMass.Z / Points.Count;

			// 共分散行列の要素を求める
			Vector3 diagonal = new Vector3();
			Vector3 offDiagonal = new Vector3();
			int y;
			Vector3 point, pointM, pointMswap;
			for (y = 0; y < Points.Count; y++)
			{
				point = (Vector3)Points[y];
				pointM = point - centerOfMass;
				diagonal.X += pointM.X * pointM.X;
				diagonal.Y += pointM.Y * pointM.Y;
				diagonal.Z += pointM.Z * pointM.Z;

				// The shuffles turn pointMswap into (x, x, y) and pointM into (y, z, z), so
				// offDiagonal gathers xy, xz and yz in the order the next call expects. Each pair
				// of assignments must keep its order, or a component is overwritten before it is
				// copied.
				pointMswap = pointM;
				pointMswap.Z = pointMswap.Y;
				pointMswap.Y = pointMswap.X;

				pointM.X = pointM.Y;
				pointM.Y = pointM.Z;

				offDiagonal.X += pointMswap.X * pointM.X;
				offDiagonal.Y += pointMswap.Y * pointM.Y;
				offDiagonal.Z += pointMswap.Z * pointM.Z;
			}

			//---------------------------
			// 共分散行列の固有ベクトル設定
			Vector3 pV1 = new Vector3(), pV2 = new Vector3(), pV3 = new Vector3();
			// The result is ignored; on failure the identity axes make this an axis-aligned box.
			OrientedBoundingBox.CalculateEigenVectorsFromCovarianceMatrix(diagonal.X, diagonal.Y, diagonal.Z,
				offDiagonal.X, offDiagonal.Y, offDiagonal.Z,
				ref pV1, ref pV2, ref pV3);

			// 座標系から回転を抽出
			Matrix orientation = new Matrix();
			orientation.M11 = pV1.X;
			orientation.M12 = pV1.Y;
			orientation.M13 = pV1.Z;
			orientation.M21 = pV2.X;
			orientation.M22 = pV2.Y;
			orientation.M23 = pV2.Z;
			orientation.M31 = pV3.X;
			orientation.M32 = pV3.Y;
			orientation.M33 = pV3.Z;
			Quaternion q = Quaternion.RotationMatrix(orientation);

			// 軸情報
			orientation.Transpose(orientation);
			Vector3 Min_Bound = (Vector3)Points[0];
			Vector3 Max_Bound = (Vector3)Points[0];
			Min_Bound.TransformNormal(orientation);
			Max_Bound.TransformNormal(orientation);

			int w;
			Vector3 tempPoint, maxVec;
			for (w = 1; w < Points.Count; w++)
			{
				tempPoint = (Vector3)Points[w];
				tempPoint.TransformNormal(orientation);

				maxVec.X = (Max_Bound.X > tempPoint.X ? Max_Bound.X : tempPoint.X);
				maxVec.Y = (Max_Bound.Y > tempPoint.Y ? Max_Bound.Y : tempPoint.Y);
				maxVec.Z = (Max_Bound.Z > tempPoint.Z ? Max_Bound.Z : tempPoint.Z);
				Max_Bound = maxVec;

				maxVec.X = (Min_Bound.X < tempPoint.X ? Min_Bound.X : tempPoint.X);
				maxVec.Y = (Min_Bound.Y < tempPoint.Y ? Min_Bound.Y : tempPoint.Y);
				maxVec.Z = (Min_Bound.Z < tempPoint.Z ? Min_Bound.Z : tempPoint.Z);
				Min_Bound = maxVec;
			}

			// 最大・最小確定
			Vector3 orientationAxis = new Vector3();
			float orientationAngle = 0.0f;

			// Center is the midpoint in those axis coordinates and is not rotated back into the
			// points' original frame.
			obb.Center = (Min_Bound + Max_Bound) * 0.5f;
			obb.Extents = (Max_Bound - Min_Bound) * 0.5f;
			Quaternion.ToAxisAngle(q, ref orientationAxis, ref orientationAngle);
			obb.AxisAngle.X = orientationAxis.X;
			obb.AxisAngle.Y = orientationAxis.Y;
			obb.AxisAngle.Z = orientationAxis.Z;
			obb.AxisAngle.W = orientationAngle;

			return obb;
		}
		public Vector3 center {
			get { return Center; }
		}
		public Vector3 extents {
			get { return Extents; }
		}
		public Vector4 axisAngle {
			get { return AxisAngle; }
		}
	}
}
