using App.Geometry;

namespace Engine.Resources
{
internal partial class RenderState
{
	public Texture2 Texture { get { return texture; } set { texture = value; } }
	/// <summary>
	/// Does nothing without a texture. Binds the texture to the unit (which switches texturing on
	/// there), then sets its coordinate generation; Unbind undoes it.
	/// </summary>
	public virtual void Bind(int unit)
	{
		if (texture != null)
		{
			texture.Bind(unit);
			texture.SetSamplingParameters(generation, wrapU, wrapV, wrapR, repeat, generationModel, generationProjection);
			if (shadowMap) { SharedResources.Textures.EnableShadowCompare(); }
		}
	}
}
}
