using System;
using System.Linq;
using PELRIVIK.Core;

namespace App.Geometry
{
	/// <summary>
	/// This Matrix 4x4 class is a smaller portion of a Matrix Library I wrote in OpenGL 1.2. It has been more recently upgraded to OpenGL 2.0 using the vertex and pixel shader pipeline system.
	/// Because of the extensive GPU use, it has been simplified to more rudimentary functions. It handles binding Matricies and changing the current Matrix. Those Matricies will also be available
	/// to be sent to vertex and pixel shaders to augment processing, and provide common operational functions. This Library has undergone several iterations so be forwarned ahead of time to not depend on
	/// some of the legacy features as they may randomly be addressed.
	/// </summary>
	abstract class TransformBase
	{
		public static int InstanceCount;

		/// <summary>
		/// Returns the matrix of a trajectory.
		/// </summary>
		/// <param name="trajectory">The trajectory to convert</param>
		public Matrix4 ToMatrix(Trajectory trajectory)
		{
			// Returns the trajectory's inverse, not its forward transform.
			return trajectory.ToInverse();
		}

		/// <summary>
		/// Generates a perspective projection matrix.
		/// </summary>
		/// <param name="fieldOfView">Angle of the field of view in the y direction (in degrees)</param>
		/// <param name="aspect">Aspect ratio of the view (width / height)</param>
		/// <param name="zNear">Distance to the near clipping plane</param>
		/// <param name="zFar">Distance to the far clipping plane</param>
		/// Provide positive values for all parameters.
		public Matrix4 Perspective(float fieldOfView, float aspect, float zNear, float zFar)
		{
			// The field of view is in degrees, within (0, 180]. Distances must satisfy 0 < zNear <
			// zFar.
			if (fieldOfView <= 0f || fieldOfView > 180f)
			{
				throw new ArgumentOutOfRangeException("FieldOfView");
			}
			if (aspect <= 0f)
			{
				throw new ArgumentOutOfRangeException("aspect");
			}
			if (zNear <= 0f)
			{
				throw new ArgumentOutOfRangeException("zNear");
			}
			if (zFar <= 0f)
			{
				throw new ArgumentOutOfRangeException("zFar");
			}
			if (zNear >= zFar)
			{
				throw new ArgumentOutOfRangeException("zNear");
			}
			float radians = MathHelpers.DegreesToRadians(fieldOfView);
			// The half-height at the near plane is zNear·tan(fov/2), e.g. fov 90 and zNear 1 give
			// top 1 and bottom -1.
			float top = zNear * ((float)Math.Tan((double)(0.5f * radians)));
			float bottom = -top;
			// The horizontal extent is the vertical one scaled by aspect, e.g. aspect 2 gives left
			// -2 and right 2.
			float left = bottom * aspect;
			float right = top * aspect;
			return Frustum(left, right, bottom, top, zNear, zFar);
		}

		/// <summary>
		/// Generates a perspective projection matrix.
		/// </summary>
		/// <param name="left">Left edge of the view frustum</param>
		/// <param name="right">Right edge of the view frustum</param>
		/// <param name="bottom">Bottom edge of the view frustum</param>
		/// <param name="top">Top edge of the view frustum</param>
		/// <param name="zNear">Distance to the near clipping plane</param>
		/// <param name="zFar">Distance to the far clipping plane</param>
		/// Provide positive values for all parameters.
		public Matrix4 Frustum(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			if (zNear <= 0f)
			{
				throw new ArgumentOutOfRangeException("zNear");
			}
			if (zFar <= 0f)
			{
				throw new ArgumentOutOfRangeException("zFar");
			}
			if (zNear >= zFar)
			{
				throw new ArgumentOutOfRangeException("zNear");
			}
			// With left -2, right 2, bottom -1, top 1, near 1 and far 3 this gives scaleX 0.5,
			// scaleY 1, offsets 0, depthScale -2 and depthOffset -3.
			float scaleX = (2f * zNear) / (right - left);
			float scaleY = (2f * zNear) / (top - bottom);
			float offsetX = (right + left) / (right - left);
			float offsetY = (top + bottom) / (top - bottom);
			float depthScale = -(zFar + zNear) / (zFar - zNear);
			float depthOffset = (-2f * zFar) * zNear / (zFar - zNear);
			// Each group of four is one column, as in glFrustum; the -1 copies -z into w for the
			// perspective divide.
			float[] dataLeftAligned = new float[] { 
		scaleX, 0, 0, 0, 
		0, scaleY, 0, 0, 
		offsetX, offsetY, depthScale, -1, 
		0, 0, depthOffset, 0 };
			return new Matrix4(dataLeftAligned);
		}

		/// <summary>
		/// Build an orthographic projection matrix
		/// </summary>
		/// <param name="left">Left edge</param>
		/// <param name="bottom">Bottom edge</param>
		/// <param name="width">Width</param>
		/// <param name="height">Height</param>
		/// <param name="startZ">Starting Z (front) edge</param>
		/// <param name="endZ">Ending Z (back) edge</param>
		/// <returns>An orthographic projection matrix</returns>
		public Matrix4 OrthoRect(float left, float bottom, float width, float height, float startZ, float endZ)
		{
			// Width and height become right = left + width and top = bottom + height.
			return CreateOrtho(left, left + width, bottom, bottom + height, startZ, endZ);
		}

		/// <summary>
		/// Build an orthographic projection matrix
		/// </summary>
		/// <param name="left">Left edge</param>
		/// <param name="right">Right edge</param>
		/// <param name="bottom">Bottom edge</param>
		/// <param name="top">Top edge</param>
		/// <param name="startZ">Starting Z (front) edge</param>
		/// <param name="endZ">Ending Z (back) edge</param>
		/// <returns>A new orthographic projection matrix.</returns>
		public static Matrix4 CreateOrtho(float left, float right, float bottom, float top, float startZ, float endZ)
		{
			// Opposite edges must differ; equal ones divide by zero and give infinite entries.
			// Example: 0..800 by 0..600, z -1..1 gives m00 0.0025, m22 -1, m30 -1, m31 -1 and m32
			// 0.
			Matrix4 m = new Matrix4(0.0d);
			float invWidth = 1f / (right - left);
			float invHeight = 1f / (top - bottom);
			float invDepth = 1f / (endZ - startZ);
			m[0, 0] = 2f * invWidth;
			m[1, 1] = 2f * invHeight;
			m[2, 2] = -2f * invDepth;
			m[3, 0] = -(right + left) * invWidth;
			m[3, 1] = -(top + bottom) * invHeight;
			m[3, 2] = -(endZ + startZ) * invDepth;
			m[3, 3] = 1.0d;
			return m;
		}

		/// <summary>
		/// Returns a vector from the 3D space mapped to a portion of the screen
		/// </summary>
		/// <param name="point">Object Space Vector</param>
		/// <param name="x">Viewport left edge</param>
		/// <param name="y">Viewport bottom edge</param>
		/// <param name="width">Viewport width</param>
		/// <param name="height">Viewport height</param>
		/// <param name="view">View matrix</param>
		/// <param name="projection">Projection matrix</param>
		/// <returns>The location on the screen</returns>
		public Vector3 Project(Vector3 point, int x, int y, int width, int height, Matrix4 view, Matrix4 projection)
		{
			// W is set to 1 on the caller's own vector so the translation part of the matrices
			// applies.
			point.W = 1.0d;
			Vector3 v4 = Vector3.Multiply(Matrix4.Multiply(projection, view), point);
			// A zero w means the point lies in the eye plane and has no screen position.
			if (v4.W == 0.0d) return null;
			v4 = Vector3.Divide(Vector3.Multiply(v4, 1d), v4.W);
			// NDC -1..1 maps to the viewport and depth to 0..1, e.g. width 640 with x 0 puts NDC 0
			// at 320.
			Vector3 s = new Vector3(x + (width * (v4.X + 1d) / 2d), y + (height * (v4.Y + 1d) / 2d), (v4.Z + 1d) / 2d);
			return s;
		}

		/// <summary>
		/// Returns a vector from the 2D screen mapped to a 3D space
		/// </summary>
		/// <param name="point">Screen Space Vector</param>
		/// <param name="x">Viewport left edge</param>
		/// <param name="y">Viewport bottom edge</param>
		/// <param name="width">Viewport width</param>
		/// <param name="height">Viewport height</param>
		/// <param name="view">View matrix</param>
		/// <param name="projection">Projection matrix</param>
		/// <returns>The location in real space</returns>
		public Vector3 Unproject(Vector3 point, int x, int y, int width, int height, Matrix4 view, Matrix4 projection)
		{
			Matrix4 m = Matrix4.Multiply(projection, view);
			Matrix4 inverse = m.Invert().Transpose();
			if (inverse == null) return null;
			// Screen coordinates become NDC: position relative to the viewport maps to -1..1, and
			// point.Z is window depth 0..1.
			Vector3 v = new Vector3((double)((double)(point.X - x) / (double)(width)) * 2d - 1d, ((double)(point.Y - y) / (double)(height)) * 2d - 1d, (double)(point.Z) * 2d - 1d, 1d);
			Vector3 RES = Vector3.Multiply(v, inverse);
			if (RES.W == 0.0d) return null;
			// The result is divided by W to leave homogeneous space.
			return Vector3.Multiply(RES, 1d / RES.W);
		}

		public abstract void SetMatrix(RenderMode mode);

		public abstract void Scale(double x, double y, double z);

		public abstract void MultiplyMatrix(Matrix4 matrix);

		public abstract Matrix4 GetProjectionMatrix();

		public abstract Matrix4 GetModelViewMatrix();

		public abstract void Translate(Vector3 offset);

		public abstract void Translate(double x, double y, double z);

		public abstract void Rotate(double angle, double x, double y, double z);

		public abstract void LoadIdentity();
	}
}
