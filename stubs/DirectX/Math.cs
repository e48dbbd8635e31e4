// Part of the Managed DirectX 1.1 stand-in (a renderer): D3DX math (left-handed, row vectors) and DirectXException.
using System;

namespace Microsoft.DirectX
{
	public class DirectXException : ApplicationException
	{
		public DirectXException(string message) : base(message) { }
	}

	public struct Vector2
	{
		public float X, Y;
	}

	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}
		public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
		public void Normalize()
		{
			float l = Length();
			if (l > 0) { X /= l; Y /= l; Z /= l; }
		}
		public static Vector3 TransformCoordinate(Vector3 v, Matrix m)
		{
			float x = v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41;
			float y = v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42;
			float z = v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43;
			float w = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44;
			return new Vector3(x / w, y / w, z / w);
		}
		public void TransformCoordinate(Matrix m) { this = TransformCoordinate(this, m); }
		public void TransformNormal(Matrix m)
		{
			this = new Vector3(X * m.M11 + Y * m.M21 + Z * m.M31, X * m.M12 + Y * m.M22 + Z * m.M32,
				X * m.M13 + Y * m.M23 + Z * m.M33);
		}
		public static Vector3 operator *(Vector3 v, float s) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
		public static Vector3 operator *(float s, Vector3 v) { return v * s; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3 operator -(Vector3 v) { return new Vector3(-v.X, -v.Y, -v.Z); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
	}

	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W); }
		public void Normalize()
		{
			float l = Length();
			if (l > 0) { X /= l; Y /= l; Z /= l; W /= l; }
		}
		public void Transform(Matrix m)
		{
			this = new Vector4(X * m.M11 + Y * m.M21 + Z * m.M31 + W * m.M41, X * m.M12 + Y * m.M22 + Z * m.M32 + W * m.M42,
				X * m.M13 + Y * m.M23 + Z * m.M33 + W * m.M43, X * m.M14 + Y * m.M24 + Z * m.M34 + W * m.M44);
		}
	}

	public struct Quaternion
	{
		public float X, Y, Z, W;
		public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

		public static Quaternion RotationMatrix(Matrix m)
		{
			float t = m.M11 + m.M22 + m.M33, s;
			if (t > 0)
			{
				s = (float)Math.Sqrt(t + 1) * 2;
				return new Quaternion((m.M23 - m.M32) / s, (m.M31 - m.M13) / s, (m.M12 - m.M21) / s, 0.25f * s);
			}
			if (m.M11 > m.M22 && m.M11 > m.M33)
			{
				s = (float)Math.Sqrt(1 + m.M11 - m.M22 - m.M33) * 2;
				return new Quaternion(0.25f * s, (m.M12 + m.M21) / s, (m.M13 + m.M31) / s, (m.M23 - m.M32) / s);
			}
			if (m.M22 > m.M33)
			{
				s = (float)Math.Sqrt(1 + m.M22 - m.M11 - m.M33) * 2;
				return new Quaternion((m.M12 + m.M21) / s, 0.25f * s, (m.M23 + m.M32) / s, (m.M31 - m.M13) / s);
			}
			s = (float)Math.Sqrt(1 + m.M33 - m.M11 - m.M22) * 2;
			return new Quaternion((m.M13 + m.M31) / s, (m.M23 + m.M32) / s, 0.25f * s, (m.M12 - m.M21) / s);
		}

		// As D3DX: the axis is the vector part as it stands, the angle 2*acos(w).
		public static void ToAxisAngle(Quaternion q, ref Vector3 axis, ref float angle)
		{
			axis = new Vector3(q.X, q.Y, q.Z);
			angle = 2 * (float)Math.Acos(q.W);
		}
	}

	public struct Plane
	{
		public float A, B, C, D;

		public static Plane FromPointNormal(Vector3 point, Vector3 normal)
		{
			Plane p;
			p.A = normal.X; p.B = normal.Y; p.C = normal.Z;
			p.D = -Vector3.Dot(point, normal);
			return p;
		}
	}

	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity
		{
			get
			{
				Matrix m = new Matrix();
				m.M11 = m.M22 = m.M33 = m.M44 = 1;
				return m;
			}
		}

		float this[int r, int c]
		{
			get
			{
				switch (r * 4 + c)
				{
					case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
					case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
					case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
					case 12: return M41; case 13: return M42; case 14: return M43; default: return M44;
				}
			}
			set
			{
				switch (r * 4 + c)
				{
					case 0: M11 = value; break; case 1: M12 = value; break; case 2: M13 = value; break; case 3: M14 = value; break;
					case 4: M21 = value; break; case 5: M22 = value; break; case 6: M23 = value; break; case 7: M24 = value; break;
					case 8: M31 = value; break; case 9: M32 = value; break; case 10: M33 = value; break; case 11: M34 = value; break;
					case 12: M41 = value; break; case 13: M42 = value; break; case 14: M43 = value; break; default: M44 = value; break;
				}
			}
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			Matrix m = new Matrix();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}

		// Cofactor of element (r, c): signed determinant of the 3x3 minor.
		float Cofactor(int r, int c)
		{
			int r0 = r == 0 ? 1 : 0, r1 = r <= 1 ? 2 : 1, r2 = r <= 2 ? 3 : 2;
			int c0 = c == 0 ? 1 : 0, c1 = c <= 1 ? 2 : 1, c2 = c <= 2 ? 3 : 2;
			float d = this[r0, c0] * (this[r1, c1] * this[r2, c2] - this[r1, c2] * this[r2, c1])
				- this[r0, c1] * (this[r1, c0] * this[r2, c2] - this[r1, c2] * this[r2, c0])
				+ this[r0, c2] * (this[r1, c0] * this[r2, c1] - this[r1, c1] * this[r2, c0]);
			return ((r + c) & 1) == 0 ? d : -d;
		}

		public float Determinant
		{
			get { return M11 * Cofactor(0, 0) + M12 * Cofactor(0, 1) + M13 * Cofactor(0, 2) + M14 * Cofactor(0, 3); }
		}

		// A singular matrix has no inverse: D3DX then leaves the result unwritten (zero here).
		public static Matrix Invert(Matrix source)
		{
			Matrix m = new Matrix();
			float det = source.Determinant;
			if (det == 0) return m;
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[c, r] = source.Cofactor(r, c) / det;
			return m;
		}
		public void Invert()
		{
			if (Determinant != 0) this = Invert(this);
		}

		public void Transpose(Matrix source)
		{
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					this[r, c] = source[c, r];
		}

		public static Matrix LookAtLH(Vector3 eye, Vector3 at, Vector3 up)
		{
			Vector3 z = at - eye; z.Normalize();
			Vector3 x = Vector3.Cross(up, z); x.Normalize();
			Vector3 y = Vector3.Cross(z, x);
			Matrix m = Identity;
			m.M11 = x.X; m.M12 = y.X; m.M13 = z.X;
			m.M21 = x.Y; m.M22 = y.Y; m.M23 = z.Y;
			m.M31 = x.Z; m.M32 = y.Z; m.M33 = z.Z;
			m.M41 = -Vector3.Dot(x, eye); m.M42 = -Vector3.Dot(y, eye); m.M43 = -Vector3.Dot(z, eye);
			return m;
		}

		public static Matrix PerspectiveFovLH(float fovY, float aspect, float zn, float zf)
		{
			float ys = 1 / (float)Math.Tan(fovY / 2);
			Matrix m = new Matrix();
			m.M11 = ys / aspect; m.M22 = ys;
			m.M33 = zf / (zf - zn); m.M34 = 1;
			m.M43 = -zn * zf / (zf - zn);
			return m;
		}

		public static Matrix OrthoLH(float w, float h, float zn, float zf)
		{
			Matrix m = Identity;
			m.M11 = 2 / w; m.M22 = 2 / h;
			m.M33 = 1 / (zf - zn); m.M43 = zn / (zn - zf);
			return m;
		}

		public static Matrix RotationQuaternion(Quaternion q)
		{
			Matrix m = Identity;
			m.M11 = 1 - 2 * (q.Y * q.Y + q.Z * q.Z); m.M12 = 2 * (q.X * q.Y + q.Z * q.W); m.M13 = 2 * (q.X * q.Z - q.Y * q.W);
			m.M21 = 2 * (q.X * q.Y - q.Z * q.W); m.M22 = 1 - 2 * (q.X * q.X + q.Z * q.Z); m.M23 = 2 * (q.Y * q.Z + q.X * q.W);
			m.M31 = 2 * (q.X * q.Z + q.Y * q.W); m.M32 = 2 * (q.Y * q.Z - q.X * q.W); m.M33 = 1 - 2 * (q.X * q.X + q.Y * q.Y);
			return m;
		}

		public static Matrix RotationX(float a)
		{
			Matrix m = Identity;
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			m.M22 = c; m.M23 = s; m.M32 = -s; m.M33 = c;
			return m;
		}
		public static Matrix RotationY(float a)
		{
			Matrix m = Identity;
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c;
			return m;
		}
		public static Matrix RotationZ(float a)
		{
			Matrix m = Identity;
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			m.M11 = c; m.M12 = s; m.M21 = -s; m.M22 = c;
			return m;
		}
		public static Matrix Scaling(float x, float y, float z)
		{
			Matrix m = Identity;
			m.M11 = x; m.M22 = y; m.M33 = z;
			return m;
		}
		public static Matrix Translation(float x, float y, float z)
		{
			Matrix m = Identity;
			m.M41 = x; m.M42 = y; m.M43 = z;
			return m;
		}
	}
}

namespace Microsoft.DirectX.Direct3DX
{
	// The callers import this namespace; nothing in it is used.
	internal static class Placeholder { }
}
