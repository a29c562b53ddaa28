using System.Collections.Generic;
using Animation;
using App.Geometry;
using OpenTK.Graphics.OpenGL;
using PELRIVIK.Core;
using Picking;
using Primitives;

namespace Engine.Resources
{
	/// <summary>
	/// A model in the scene: the meshes it owns (Sources), the placements it draws (Instances) and,
	/// for a linked copy, the placements of another node's meshes (Links). A node with its own
	/// mesh has it in both Sources and Instances; a linked copy has its links in Links and
	/// Instances. The loaders fill a node through CreateGeometry and FindMaterial.
	/// </summary>
	internal class SceneNode : Control, ICoordinateHolder
	{
		private Coordinates coordinates;

		private MaterialDefinition material;

		private string reference;

		private List<EntityInstance> instances = new List<EntityInstance>();

		private List<GeometryBase> sources = new List<GeometryBase>();

		private List<EntityLink> links = new List<EntityLink>();

		private List<MaterialDefinition> materials = new List<MaterialDefinition>();

		private List<Texture2> textures = new List<Texture2>();

		public SceneNode(string Name = "Model")
		{
			this.Name = Name;
		}

		/// <summary>
		/// A linked copy: one link for each mesh of source, which stays their owner. The copy
		/// shares source's materials and starts with its name and material; links start unturned
		/// at unit scale.
		/// </summary>
		public SceneNode(SceneNode source)
		{
			this.Name = source.Name;
			this.material = source.material;
			this.materials.AddRange(source.materials);
			foreach (GeometryBase geometry in source.sources)
			{
				EntityLink link = new EntityLink(geometry);
				this.links.Add(link);
				this.instances.Add(link);
			}
		}

		/// <summary>
		/// Places the node in its parent.
		/// </summary>
		public Coordinates Coordinates
		{
			get
			{
				return this.coordinates;
			}
			set
			{
				this.coordinates = value;
			}
		}

		public MaterialDefinition Material
		{
			get
			{
				return this.material;
			}
			set
			{
				this.material = value;
			}
		}

		/// <summary>
		/// An id that saved files use to find the node a linked copy comes from.
		/// </summary>
		public string Reference
		{
			get
			{
				return this.reference;
			}
			set
			{
				this.reference = value;
			}
		}

		public List<EntityInstance> Instances
		{
			get
			{
				return this.instances;
			}
		}

		public List<GeometryBase> Sources
		{
			get
			{
				return this.sources;
			}
		}

		public List<EntityLink> Links
		{
			get
			{
				return this.links;
			}
		}

		/// <summary>
		/// The materials the node's files defined.
		/// </summary>
		public List<MaterialDefinition> Materials
		{
			get
			{
				return this.materials;
			}
		}

		/// <summary>
		/// The textures loaded for the node's materials.
		/// </summary>
		public List<Texture2> Textures
		{
			get
			{
				return this.textures;
			}
		}

		/// <summary>
		/// The box round all placed meshes in the node's own space, before Coordinates moves it;
		/// without any mesh an empty box at the origin.
		/// </summary>
		public BoundingBox AABB
		{
			get
			{
				BoundingBox bounds = this.GetLocalBounds();
				if (bounds == null)
				{
					return new BoundingBox(new Vector3(0d), new Vector3(0d));
				}
				return bounds;
			}
		}

		/// <summary>
		/// Adds a new, empty mesh of the given name that the node owns and draws in place.
		/// </summary>
		internal ObjGeometry CreateGeometry(string name)
		{
			ObjGeometry geometry = new ObjGeometry(this);
			geometry.Name = name;
			this.sources.Add(geometry);
			this.instances.Add(geometry);
			return geometry;
		}

		/// <summary>
		/// The node's material of that name. A missing one is added when create is true and
		/// otherwise gives null.
		/// </summary>
		internal MaterialDefinition FindMaterial(string name, bool create)
		{
			foreach (MaterialDefinition candidate in this.materials)
			{
				if (candidate.Name == name)
				{
					return candidate;
				}
			}
			if (!create)
			{
				return null;
			}
			MaterialDefinition created = new MaterialDefinition();
			created.Name = name;
			this.materials.Add(created);
			return created;
		}

		public override void Render(Canvas canvas)
		{
			if (!Visible)
			{
				return;
			}
			GL.PushMatrix();
			Coordinates.Combine(Matrix4.Identity(), this.coordinates);
			foreach (EntityInstance instance in this.instances.ToArray())
			{
				instance.Render();
			}
			GL.PopMatrix();
		}

		public override BoundingBox GetBounds()
		{
			return TransformBounds(this.GetLocalBounds(), this.GetMatrix());
		}

		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (!Visible || !Collidable)
			{
				return;
			}
			HitTestBounds(this.GetLocalBounds(), ray, Matrix4.Multiply(world, this.GetMatrix()), hits);
		}

		/// <summary>
		/// Frees the render buffers of the node's own meshes. A linked copy that still draws one
		/// builds its buffer again.
		/// </summary>
		public override void Dispose()
		{
			foreach (GeometryBase geometry in this.sources)
			{
				geometry.ReleaseBuffer();
			}
			base.Dispose();
		}

		private BoundingBox GetLocalBounds()
		{
			BoundingBox bounds = null;
			foreach (EntityInstance instance in this.instances)
			{
				bounds = Union(bounds, instance.Bounds);
			}
			return bounds;
		}

		private Matrix4 GetMatrix()
		{
			return this.coordinates != null ? this.coordinates.GetMatrix() : Matrix4.Identity();
		}
	}
}
