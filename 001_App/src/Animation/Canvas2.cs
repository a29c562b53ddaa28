using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using App.Geometry;
using Picking;

namespace Animation
{
	/// <summary>
	/// A node of the scene graph: children, visibility, a name, and the per-frame hooks the tree
	/// calls (Animate, Render, GetBounds, HitTest).
	/// </summary>
	public class Canvas2 : IAnimation, IEnumerable<Canvas2>
	{
		private string name;

		private bool visible = true;

		private int sortGroup;

		private List<Canvas2> children = new List<Canvas2>();

		/// <summary>
		/// While a camera casts a ray, the LocalRaySize margin that HitTestBounds grows bounds by.
		/// </summary>
		internal static double RayMargin;

		public Canvas2()
		{
		}

		public Canvas2(string Name)
		{
			this.name = Name;
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// A hidden node draws nothing, children included, and is not hit by rays. It still
		/// animates.
		/// </summary>
		public virtual bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
			}
		}

		/// <summary>
		/// Children draw in ascending SortGroup; equal groups draw in the order they were added.
		/// </summary>
		public int SortGroup
		{
			get
			{
				return this.sortGroup;
			}
			set
			{
				this.sortGroup = value;
			}
		}

		public int Count
		{
			get
			{
				return this.children.Count;
			}
		}

		public Canvas2 this[int index]
		{
			get
			{
				return this.children[index];
			}
		}

		public void Add(params Canvas2[] nodes)
		{
			this.children.AddRange(nodes);
		}

		public bool Remove(Canvas2 node)
		{
			return this.children.Remove(node);
		}

		public void RemoveAt(int index)
		{
			this.children.RemoveAt(index);
		}

		public IEnumerator<Canvas2> GetEnumerator()
		{
			return this.children.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.children.GetEnumerator();
		}

		/// <summary>
		/// Advances the children and drops each one whose Animate returns false.
		/// </summary>
		public virtual bool Animate(Canvas canvas, double elapsed)
		{
			foreach (Canvas2 node in this.children.ToArray())
			{
				if (!node.Animate(canvas, elapsed))
				{
					this.children.Remove(node);
				}
			}
			return true;
		}

		public virtual void Render(Canvas canvas)
		{
			if (this.visible)
			{
				RenderChildren(canvas);
			}
		}

		/// <summary>
		/// Renders every child, whatever this node's own Visible says; each child checks its own.
		/// </summary>
		protected void RenderChildren(Canvas canvas)
		{
			// A copy, so a child may add or remove nodes while the tree is drawn.
			foreach (Canvas2 node in this.children.ToArray().OrderBy(n => n.sortGroup))
			{
				node.Render(canvas);
			}
		}

		/// <summary>
		/// The node's extent in its parent's space (its own coordinates applied), or null when it
		/// has none. A plain node spans its children.
		/// </summary>
		public virtual BoundingBox GetBounds()
		{
			BoundingBox bounds = null;
			foreach (Canvas2 node in this.children.ToArray())
			{
				bounds = Union(bounds, node.GetBounds());
			}
			return bounds;
		}

		/// <summary>
		/// Adds a HitInfo for every node the ray passes through. ray is in world space and world
		/// maps the parent's space to world space; a node with its own coordinates combines them
		/// and tests its bounds with HitTestBounds.
		/// </summary>
		public virtual void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (!this.visible)
			{
				return;
			}
			foreach (Canvas2 node in this.children.ToArray())
			{
				node.HitTest(ray, world, hits);
			}
		}

		/// <summary>
		/// Called by the Viewport, nearest hit first, when a mouse button goes down over this
		/// node. Returns true when the node took the click, which ends the dispatch.
		/// </summary>
		internal virtual bool OnPointerDown(HitInfo hit, Button button)
		{
			return false;
		}

		/// <summary>
		/// Tests the ray against bounds given in the node's own space (world maps it to world
		/// space) and adds the hit, with the face the ray enters by (Inside when it starts in the
		/// bounds) and the distance from the ray's start. Only the part of the ray between its two
		/// points counts.
		/// </summary>
		protected void HitTestBounds(BoundingBox bounds, Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (bounds == null)
			{
				return;
			}
			if (RayMargin > 0d)
			{
				bounds = new BoundingBox(
					new Vector3(bounds.BottomLeft.X - RayMargin, bounds.BottomLeft.Y - RayMargin, bounds.BottomLeft.Z - RayMargin),
					new Vector3(bounds.TopRight.X + RayMargin, bounds.TopRight.Y + RayMargin, bounds.TopRight.Z + RayMargin));
			}
			Matrix4 inverse = world.Invert();
			if (inverse == null)
			{
				return;
			}
			Vector3 start = Transform(inverse, ray.Vector1);
			Vector3 end = Transform(inverse, ray.Vector2);
			// Slab test for where the segment enters the box: 0 at the start, 1 at the end. The face
			// is that of the slab entered last. BoundingBox.IntersectRay is not used for it: it
			// tests its plane hits against the box exactly, so a hit rounded just outside the near
			// face gives the far one.
			BoundingBox.BoxFace face = BoundingBox.BoxFace.Inside;
			BoundingBox.BoxFace[] minFaces = new BoundingBox.BoxFace[] { BoundingBox.BoxFace.Left, BoundingBox.BoxFace.Bottom, BoundingBox.BoxFace.Back };
			BoundingBox.BoxFace[] maxFaces = new BoundingBox.BoxFace[] { BoundingBox.BoxFace.Right, BoundingBox.BoxFace.Top, BoundingBox.BoxFace.Front };
			double enter = 0d;
			double leave = 1d;
			double[] from = new double[] { start.X, start.Y, start.Z };
			double[] to = new double[] { end.X, end.Y, end.Z };
			double[] min = new double[] { bounds.BottomLeft.X, bounds.BottomLeft.Y, bounds.BottomLeft.Z };
			double[] max = new double[] { bounds.TopRight.X, bounds.TopRight.Y, bounds.TopRight.Z };
			for (int axis = 0; axis < 3; axis++)
			{
				double delta = to[axis] - from[axis];
				if (delta == 0d)
				{
					if (from[axis] < min[axis] || from[axis] > max[axis])
					{
						return;
					}
					continue;
				}
				double near = (min[axis] - from[axis]) / delta;
				double far = (max[axis] - from[axis]) / delta;
				if (near > far)
				{
					double swap = near;
					near = far;
					far = swap;
				}
				if (near > enter)
				{
					enter = near;
					face = delta > 0d ? minFaces[axis] : maxFaces[axis];
				}
				leave = Math.Min(leave, far);
				if (enter > leave)
				{
					return;
				}
			}
			Vector3 local = new Vector3(from[0] + (to[0] - from[0]) * enter, from[1] + (to[1] - from[1]) * enter, from[2] + (to[2] - from[2]) * enter);
			Vector3 point = Transform(world, local);
			hits.Add(new HitInfo(this, face, Vector3.Subtract(point, ray.Vector1).Length, point));
		}

		/// <summary>
		/// The axis-aligned box around the eight transformed corners.
		/// </summary>
		protected static BoundingBox TransformBounds(BoundingBox bounds, Matrix4 matrix)
		{
			if (bounds == null)
			{
				return null;
			}
			Vector3 min = null;
			Vector3 max = null;
			for (int corner = 0; corner < 8; corner++)
			{
				Vector3 point = Transform(matrix, new Vector3(
					(corner & 1) == 0 ? bounds.BottomLeft.X : bounds.TopRight.X,
					(corner & 2) == 0 ? bounds.BottomLeft.Y : bounds.TopRight.Y,
					(corner & 4) == 0 ? bounds.BottomLeft.Z : bounds.TopRight.Z));
				if (min == null)
				{
					min = new Vector3(point);
					max = new Vector3(point);
				}
				else
				{
					min = new Vector3(Math.Min(min.X, point.X), Math.Min(min.Y, point.Y), Math.Min(min.Z, point.Z));
					max = new Vector3(Math.Max(max.X, point.X), Math.Max(max.Y, point.Y), Math.Max(max.Z, point.Z));
				}
			}
			return new BoundingBox(min, max);
		}

		/// <summary>
		/// Either box may be null; null and null give null.
		/// </summary>
		protected static BoundingBox Union(BoundingBox first, BoundingBox second)
		{
			if (first == null)
			{
				return second;
			}
			if (second == null)
			{
				return first;
			}
			return new BoundingBox(
				new Vector3(Math.Min(first.BottomLeft.X, second.BottomLeft.X), Math.Min(first.BottomLeft.Y, second.BottomLeft.Y), Math.Min(first.BottomLeft.Z, second.BottomLeft.Z)),
				new Vector3(Math.Max(first.TopRight.X, second.TopRight.X), Math.Max(first.TopRight.Y, second.TopRight.Y), Math.Max(first.TopRight.Z, second.TopRight.Z)));
		}

		/// <summary>
		/// Maps a point (w = 1) through the matrix.
		/// </summary>
		protected static Vector3 Transform(Matrix4 matrix, Vector3 point)
		{
			Vector3 result = Vector3.Multiply(matrix, new Vector3(point.X, point.Y, point.Z, 1d));
			if (result.W != 0d && result.W != 1d)
			{
				return new Vector3(result.X / result.W, result.Y / result.W, result.Z / result.W);
			}
			return new Vector3(result.X, result.Y, result.Z);
		}
	}
}
