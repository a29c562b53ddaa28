namespace App.Geometry
{
	/// <summary>
	/// Texture coordinate generation. Particle (none), Generation (projected from a lens, eye
	/// linear) and EnvironmentMap (sphere map) name the modes by what they are used for.
	/// </summary>
	public enum BufferUsage
	{
		GL_NONE,
		GL_OBJECT_LINEAR,
		GL_EYE_LINEAR,
		GL_NORMAL_MAP,
		GL_SPHERE_MAP,
		GL_REFLECTION_MAP,
		Particle = GL_NONE,
		Generation = GL_EYE_LINEAR,
		EnvironmentMap = GL_SPHERE_MAP
	}
}
