/*
 * Wraps one coordinate primitive, such as a point, angles, a pose, a trajectory, a path or a
 * matrix, plus optional center and angle offsets, and turns it into transform matrices. GetMatrix
 * combines the primitive with the offsets, and GetInverseMatrix uses the primitive's inverse; when
 * Static is true each caches its result, and setting Static clears both caches. Combine multiplies
 * a matrix into the shared scene transform, and the tween helpers pick an animation class by the
 * primitive's runtime type. Position, Angles, Target and Normal read or write through the
 * primitive's concrete type.
 */
using System;


namespace PELRIVIK.Core
{
	public class Coordinates
	{
		/// <summary>
		/// Filled only while isStatic is true; setting Primitive, CenterOffset or AngleOffset
		/// leaves it in place, and only the Static setter clears it.
		/// </summary>
		private App.Geometry.Matrix4 cachedMatrix;

		private App.Geometry.Matrix4 cachedInverse;

		private bool isStatic;

		private App.Geometry.Vector3 centerOffset;

		private App.Geometry.Angles2 angleOffset;

		private App.Geometry.CoordinatePrimitive2 primitive;

		/// <summary>
		/// The primitive type comes from the element's child node count: 3 gives Trajectory, 2
		/// Pose, 1 Angles2, and 0 or more than 3 a Vector3. ChildNodes counts every node kind, so
		/// text or comment children change the choice.
		/// </summary>
		public Coordinates(App.Geometry.ElementWrapper h)
		{
			if (h.Element.ChildNodes.Count == 3)
			{
				App.Geometry.Trajectory trajectory = new App.Geometry.Trajectory();
				trajectory.LoadXml(h.Element);
				this.Primitive = trajectory;
				return;
			}
			if (h.Element.ChildNodes.Count == 2)
			{
				App.Geometry.Pose pose = new App.Geometry.Pose();
				pose.LoadXml(h.Element);
				this.Primitive = pose;
				return;
			}
			if (h.Element.ChildNodes.Count == 1)
			{
				App.Geometry.Angles2 angles = new App.Geometry.Angles2();
				angles.LoadXml(h.Element);
				this.Primitive = angles;
				return;
			}
			App.Geometry.Vector3 vector = new App.Geometry.Vector3();
			vector.LoadXml(h.Element);
			this.Primitive = vector;
		}

		/// <summary>
		/// Angles2 returns early; the other types are tested in turn, and Matrix4 is stored
		/// directly. A primitive of none of these types leaves primitive null, which GetMatrix
		/// treats as identity.
		/// </summary>
		public Coordinates(App.Geometry.CoordinatePrimitive2 Primitive)
		{
			if (Primitive is App.Geometry.Angles2)
			{
				this.SetPrimitive((App.Geometry.Angles2)Primitive);
				return;
			}
			if (Primitive is App.Geometry.Trajectory)
			{
				this.SetPrimitive((App.Geometry.Trajectory)Primitive);
			}
			if (Primitive is App.Geometry.Vector3)
			{
				this.SetPrimitive((App.Geometry.Vector3)Primitive);
			}
			if (Primitive is App.Geometry.Pose)
			{
				this.SetPrimitive((App.Geometry.Pose)Primitive);
			}
			if (Primitive is App.Geometry.Path2)
			{
				this.SetPrimitive((App.Geometry.Path2)Primitive);
			}
			if (Primitive is App.Geometry.Matrix4)
			{
				this.primitive = Primitive;
			}
		}

		/// <summary>
		/// A null primitive yields a fresh identity matrix, which is not cached. Otherwise the
		/// primitive's matrix is multiplied first by the angle offset and then by the center
		/// offset, each as the left operand.
		/// </summary>
		public App.Geometry.Matrix4 GetMatrix()
		{
			if (this.primitive == null)
			{
				return App.Geometry.Matrix4.Identity();
			}
			if (this.cachedMatrix != null)
			{
				return this.cachedMatrix;
			}
			App.Geometry.Matrix4 matrix = this.primitive.ToMatrix();
			if (this.angleOffset != null)
			{
				matrix = App.Geometry.Matrix4.Multiply(this.angleOffset.ToMatrix(), matrix);
			}
			if (this.centerOffset != null)
			{
				matrix = App.Geometry.Matrix4.Multiply(this.centerOffset.ToMatrix(), matrix);
			}
			if (this.isStatic)
			{
				this.cachedMatrix = matrix;
			}
			return matrix;
		}

		/// <summary>
		/// The cache is checked before primitive is. The inverse comes from primitive.ToInverse
		/// alone, with neither offset applied.
		/// </summary>
		public App.Geometry.Matrix4 GetInverseMatrix()
		{
			if (this.cachedInverse != null)
			{
				return this.cachedInverse;
			}
			if (this.primitive != null)
			{
				App.Geometry.Matrix4 matrix = this.primitive.ToInverse();
				if (this.isStatic)
				{
					this.cachedInverse = matrix;
				}
				return matrix;
			}
			return App.Geometry.Matrix4.Identity();
		}

		public bool Static
		{
			get
			{
				return this.isStatic;
			}
			set
			{
				this.isStatic = value;
				this.cachedInverse = null;
				this.cachedMatrix = null;
			}
		}

		public App.Geometry.Vector3 CenterOffset
		{
			get
			{
				return this.centerOffset;
			}
			set
			{
				this.centerOffset = value;
			}
		}

		public App.Geometry.Angles2 AngleOffset
		{
			get
			{
				return this.angleOffset;
			}
			set
			{
				this.angleOffset = value;
			}
		}

		public App.Geometry.CoordinatePrimitive2 Primitive
		{
			get
			{
				return this.primitive;
			}
			set
			{
				this.primitive = value;
			}
		}

		/// <summary>
		/// The getter casts, so a non-null primitive of any other type throws InvalidCastException.
		/// </summary>
		public App.Geometry.Trajectory Trajectory
		{
			get
			{
				return (App.Geometry.Trajectory)this.primitive;
			}
			set
			{
				this.primitive = value;
			}
		}

		/// <summary>
		/// Yields null for an Angles2, Path2, Matrix4 or null primitive. The setter copies a value
		/// into a Vector3 primitive component by component, so the same instance stays the
		/// primitive; for other types the value is ignored.
		/// </summary>
		public App.Geometry.Vector3 Position
		{
			get
			{
				if (this.primitive is App.Geometry.Trajectory)
				{
					return ((App.Geometry.Trajectory)this.primitive).Position;
				}
				if (this.primitive is App.Geometry.Pose)
				{
					return ((App.Geometry.Pose)this.primitive).Position;
				}
				if (this.primitive is App.Geometry.Vector3)
				{
					return (App.Geometry.Vector3)this.primitive;
				}
				return null;
			}
			set
			{
				if (this.primitive is App.Geometry.Trajectory)
				{
					((App.Geometry.Trajectory)this.primitive).Position = value;
				}
				if (this.primitive is App.Geometry.Pose)
				{
					((App.Geometry.Pose)this.primitive).Position = value;
				}
				if (this.primitive is App.Geometry.Vector3)
				{
					((App.Geometry.Vector3)this.primitive).X = value.X;
					((App.Geometry.Vector3)this.primitive).Y = value.Y;
					((App.Geometry.Vector3)this.primitive).Z = value.Z;
				}
			}
		}

		/// <summary>
		/// Target and Normal both cast to Trajectory, so they throw InvalidCastException for any
		/// other non-null primitive.
		/// </summary>
		public App.Geometry.Vector3 Target
		{
			get
			{
				return ((App.Geometry.Trajectory)this.primitive).Target;
			}
			set
			{
				((App.Geometry.Trajectory)this.primitive).Target = value;
			}
		}

		public App.Geometry.Vector3 Normal
		{
			get
			{
				return ((App.Geometry.Trajectory)this.primitive).Normal;
			}
			set
			{
				((App.Geometry.Trajectory)this.primitive).Normal = value;
			}
		}

		/// <summary>
		/// A Pose answers with its own angles, and anything else is cast to Angles2. The setter
		/// replaces the primitive only when it already is an Angles2.
		/// </summary>
		public App.Geometry.Angles2 Angles
		{
			get
			{
				if (this.primitive is App.Geometry.Pose)
				{
					return ((App.Geometry.Pose)this.primitive).Angles;
				}
				return (App.Geometry.Angles2)this.primitive;
			}
			set
			{
				if (this.primitive is App.Geometry.Pose)
				{
					((App.Geometry.Pose)this.primitive).Angles = value;
				}
				if (this.primitive is App.Geometry.Angles2)
				{
					this.primitive = value;
				}
			}
		}

		public void Refresh()
		{
			if (this.primitive == null)
			{
				return;
			}
			this.primitive.Refresh();
		}

		/// <summary>
		/// Returns a new zero vector when Position is null, for example with an Angles2 primitive.
		/// </summary>
		public App.Geometry.Vector3 GetPositionOrOrigin()
		{
			App.Geometry.Vector3 position = this.Position;
			if (position == null)
			{
				return new App.Geometry.Vector3(0.0, 0.0, 0.0);
			}
			return position;
		}

		public static Coordinates Create(App.Geometry.CoordinatePrimitive2 primitive)
		{
			return new Coordinates(primitive);
		}

		private void SetPrimitive(App.Geometry.Vector3 value)
		{
			this.primitive = value;
		}

		private void SetPrimitive(App.Geometry.Trajectory value)
		{
			this.primitive = value;
		}

		private void SetPrimitive(App.Geometry.Angles2 value)
		{
			this.primitive = value;
		}

		private void SetPrimitive(App.Geometry.Pose value)
		{
			this.primitive = value;
		}

		private void SetPrimitive(App.Geometry.Path2 value)
		{
			this.primitive = value;
		}

		/// <summary>
		/// With no coordinates or no primitive, the scene is multiplied by matrix itself and a new
		/// Matrix4 built from matrix is returned. Otherwise GetMatrix is the left operand, and the
		/// combined matrix is both passed to the scene and returned.
		/// </summary>
		public static App.Geometry.Matrix4 Combine(App.Geometry.Matrix4 matrix, Coordinates coordinates)
		{
			if (coordinates == null)
			{
				App.Geometry.SharedResources.Scene.MultiplyMatrix(matrix);
				return new App.Geometry.Matrix4(matrix);
			}
			if (coordinates.primitive == null)
			{
				App.Geometry.SharedResources.Scene.MultiplyMatrix(matrix);
				return new App.Geometry.Matrix4(matrix);
			}
			App.Geometry.Matrix4 combined = App.Geometry.Matrix4.Multiply(coordinates.GetMatrix(), matrix);
			App.Geometry.SharedResources.Scene.MultiplyMatrix(combined);
			return combined;
		}

		/// <summary>
		/// Trajectory is tested first, so it maps to PositionTween, and every tween drives the
		/// "Primitive" property. Matrix4 and null primitives get null.
		/// </summary>
		public Animation.Tween CreateTween(int frames, int fps = 60)
		{
			if (this.primitive is App.Geometry.Trajectory)
			{
				return new Animation.Tweens.PositionTween(this, "Primitive", frames, (double)fps);
			}
			if (this.primitive is App.Geometry.Vector3)
			{
				return new Animation.Tweens.VectorTween(this, "Primitive", frames, (double)fps);
			}
			if (this.primitive is App.Geometry.Angles2)
			{
				return new Animation.Tweens.AngleTween(this, "Primitive", frames, (double)fps);
			}
			if (this.primitive is App.Geometry.Path2)
			{
				return new Animation.Tweens.PathTween(this, "Primitive", frames, (double)fps);
			}
			if (this.primitive is App.Geometry.Pose)
			{
				return new Animation.Tweens.PositionedAngleTween(this, "Primitive", frames, (double)fps);
			}
			return null;
		}

		/// <summary>
		/// Frames are seconds × 30 rounded up, at 30 fps: 1.5 s gives 45 frames and 0.01 s gives 1.
		/// If CreateTween returns null, the SetPath call throws NullReferenceException.
		/// </summary>
		public Animation.Tween CreatePathTween(double seconds, bool looping, params App.Geometry.CoordinatePrimitive2[] points)
		{
			int frames = (int)Math.Ceiling(seconds * 30.0);
			Animation.Tween tween = this.CreateTween(frames, 30);
			tween.SetPath(looping, looping, frames, points);
			return tween;
		}

		/// <summary>
		/// Uses the same frame count as CreatePathTween; the tween moves to target, and Looping and
		/// Wrapable are set after MoveTo.
		/// </summary>
		public Animation.Tween CreateMoveTween(double seconds, bool looping, App.Geometry.CoordinatePrimitive2 target)
		{
			int frames = (int)Math.Ceiling(seconds * 30.0);
			Animation.Tween tween = this.CreateTween(frames, 30);
			tween.MoveTo(frames, target);
			tween.Looping = looping;
			tween.Wrapable = false;
			return tween;
		}

		/// <summary>
		/// Follows the points with the given easing over the same 30 fps frame count; Looping and
		/// Wrapable are set after Follow.
		/// </summary>
		public Animation.Tween CreateFollowTween(double seconds, Animation.EasingKind easing, bool looping, params App.Geometry.CoordinatePrimitive2[] points)
		{
			int frames = (int)Math.Ceiling(seconds * 30.0);
			Animation.Tween tween = this.CreateTween(frames, 30);
			tween.Follow(frames, easing, points);
			tween.Looping = looping;
			tween.Wrapable = false;
			return tween;
		}
	}
}
