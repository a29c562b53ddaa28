using App.Geometry;
using PELRIVIK.Core;

namespace Animation
{
	/// <summary>
	/// A light of the engine placed in the scene graph. Drawing the node switches the light on at
	/// its coordinates under the current modelview matrix; the camera above it switches it off
	/// once its children are drawn.
	/// </summary>
	public class Light : Canvas2
	{
		private LightBase light;

		/// <summary>
		/// The shadow-map size is taken for the callers; no shadow pass uses it.
		/// </summary>
		public Light(Color42 Ambient, Color42 Diffuse, Color42 Specular, Coordinates Coordinates, LightAttenuation Attenuation = null, float SpotFieldOfView = 45f, float SpotExponent = 0f, int ShadowMapSize = 512)
			: base("Light")
		{
			this.light = SharedResources.ImageSet.CreateLight(Ambient, Diffuse, Specular, Coordinates, Attenuation, SpotFieldOfView, SpotExponent);
		}

		public override void Render(Canvas canvas)
		{
			if (Visible)
			{
				this.light.Register();
				AnimationSettings.Lighting = true;
			}
		}

		/// <summary>
		/// Switches the light off and gives its slot back.
		/// </summary>
		internal void Release()
		{
			this.light.Unregister();
		}
	}
}
