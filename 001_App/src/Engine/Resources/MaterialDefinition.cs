using System.Collections.Generic;
using App.Geometry;

namespace Engine.Resources
{
	/// <summary>
	/// A standard material with textures, one RenderState per texture unit in order.
	/// </summary>
	internal class MaterialDefinition : StandardMaterial
	{
		private List<RenderState> textures = new List<RenderState>();

		public List<RenderState> Textures
		{
			get
			{
				return this.textures;
			}
		}

		/// <summary>
		/// Reading a unit past the last adds empty states up to it, so material[0].Texture can be
		/// set on a material made without a texture.
		/// </summary>
		public RenderState this[int unit]
		{
			get
			{
				while (this.textures.Count <= unit)
				{
					this.textures.Add(new RenderState((Texture2)null));
				}
				return this.textures[unit];
			}
		}

		public MaterialDefinition()
		{
		}

		/// <summary>
		/// Null colours take StandardMaterial's defaults; culling is off and alpha testing too.
		/// </summary>
		public MaterialDefinition(Texture2 Texture, Color42 Diffuse, Color42 Ambient, Color42 Specular, Color42 Emission, int Shininess, bool Blended) : base(Ambient, Diffuse, Specular, Emission, Shininess, Blended)
		{
			this.textures.Add(new RenderState(Texture));
		}

		/// <summary>
		/// The textures are bound after the material state, to units 0, 1, ...
		/// </summary>
		protected override void ApplyState(float alpha = 1f)
		{
			base.ApplyState(alpha);
			for (int unit = 0; unit < this.textures.Count; unit++)
			{
				this.textures[unit].Bind(unit);
			}
		}

		protected override void RestoreState()
		{
			for (int unit = 0; unit < this.textures.Count; unit++)
			{
				this.textures[unit].Unbind(unit);
			}
			base.RestoreState();
		}
	}
}
