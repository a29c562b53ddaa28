using OpenTK.Graphics.OpenGL;

namespace Engine.Gl
{
	partial class GlLight : App.Geometry.LightBase
	{
		public GlLight(App.Geometry.Color42 Ambient, App.Geometry.Color42 Diffuse, App.Geometry.Color42 Specular, PELRIVIK.Core.Coordinates Coordinates, App.Geometry.LightAttenuation Attenuation = null, float SpotFieldOfView = 45, float SpotExponent = 0f)
			: base(Ambient, Diffuse, Specular, Coordinates, Attenuation, SpotFieldOfView, SpotExponent)
		{
		}
		public override void Register()
		{
			// The light's slot is returned to FreeLights only when one was assigned.
			if (isAssigned)
			{
				FixedFunctionLights.FreeLights.Add(lightName);
			}
		}
		private OpenTK.Graphics.OpenGL.LightName lightName;
		private bool isAssigned = false;
	}
}
