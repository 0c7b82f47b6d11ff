// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework math types): the members RotorMania
// calls, handing the work on to System.Numerics.
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X, Y;

        /// <summary>
        /// Unlike XNA's Vector2, which also adds, scales, measures and compares, this one offers
        /// only its fields, this constructor and subtraction.
        /// </summary>
        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(Vector2 v, float z) : this(v.X, v.Y, z) { }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }

        public static implicit operator SN.Vector3(Vector3 v) { return new SN.Vector3(v.X, v.Y, v.Z); }
        public static implicit operator Vector3(SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return (SN.Vector3)a + (SN.Vector3)b; }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return (SN.Vector3)a - (SN.Vector3)b; }

        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            return SN.Vector3.Transform(position, matrix.m);
        }
    }

    /// <summary>
    /// Unlike XNA's Vector4, this has no operators or methods, only its fields and a constructor.
    /// </summary>
    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    public struct Matrix
    {
        internal SN.Matrix4x4 m;

        Matrix(SN.Matrix4x4 m) { this.m = m; }

        public static Matrix Identity { get { return new Matrix(SN.Matrix4x4.Identity); } }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.m * b.m); }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return new Matrix(SN.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Matrix CreateScale(float scale) { return new Matrix(SN.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(Vector3 scale) { return new Matrix(SN.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(SN.Matrix4x4.CreateTranslation(position)); }
        public static Matrix CreateRotationX(float radians) { return new Matrix(SN.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(SN.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(SN.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up) { return new Matrix(SN.Matrix4x4.CreateLookAt(position, target, up)); }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            return new Matrix(SN.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far));
        }

        public static Matrix Invert(Matrix matrix)
        {
            SN.Matrix4x4 result;
            SN.Matrix4x4.Invert(matrix.m, out result);
            return new Matrix(result);
        }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
        public const float PiOver2 = (float)(Math.PI / 2);

        public static float ToRadians(float degrees) { return degrees * Pi / 180f; }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Right { get { return X + Width; } }
        public int Bottom { get { return Y + Height; } }
    }

    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        public Vector3 ToVector3() { return new Vector3(R / 255f, G / 255f, B / 255f); }
        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public static bool operator ==(Color a, Color b) { return a.Equals(b); }
        public static bool operator !=(Color a, Color b) { return !a.Equals(b); }
        public override bool Equals(object obj) { return obj is Color && ((Color)obj).R == R && ((Color)obj).G == G && ((Color)obj).B == B && ((Color)obj).A == A; }
        public override int GetHashCode() { return (R << 24) | (G << 16) | (B << 8) | A; }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color SkyBlue { get { return new Color(135, 206, 235); } }
        public static Color Orange { get { return new Color(255, 165, 0); } }
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }
        public static Color Purple { get { return new Color(128, 0, 128); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }
        public static Color Beige { get { return new Color(245, 245, 220); } }
        public static Color Ivory { get { return new Color(255, 255, 240); } }
        public static Color Pink { get { return new Color(255, 192, 203); } }
        public static Color DarkSlateBlue { get { return new Color(72, 61, 139); } }
    }
}
