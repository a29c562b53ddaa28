/*
 * A light for the fixed-function pipeline. It borrows one of the GL light slots from
 * FixedFunctionLights.FreeLights while it is registered and gives the slot back when it is
 * unregistered.
 */
using OpenTK.Graphics.OpenGL;

namespace Engine.Gl
{
	partial class GlLight : App.Geometry.LightBase
	{
		public GlLight(App.Geometry.Color42 Ambient, App.Geometry.Color42 Diffuse, App.Geometry.Color42 Specular, PELRIVIK.Core.Coordinates Coordinates, App.Geometry.LightAttenuation Attenuation = null, float SpotFieldOfView = 45, float SpotExponent = 0f)
			: base(Ambient, Diffuse, Specular, Coordinates, Attenuation, SpotFieldOfView, SpotExponent)
		{
		}
		public override void Unregister()
		{
			if (isAssigned)
			{
				// The light name is cast to EnableCap; in GL the light enums and the enable
				// capabilities share the same values.
				GL.Disable((EnableCap)lightName);
				// The slot goes back to the shared pool so another light can take it.
				FixedFunctionLights.FreeLights.Add(lightName);
				isAssigned = false;
			}
		}
		/// <summary>
		/// Takes a free slot on first use and sends colours and position through the current
		/// modelview matrix, so it runs where the light sits in the scene graph.
		/// </summary>
		public override void Register()
		{
			if (!isAssigned)
			{
				if (FixedFunctionLights.FreeLights.Count == 0)
				{
					// When every slot is taken the method returns quietly and this light is not
					// applied.
					return;
				}
				// Slots are taken from the end of the list, so the slot freed most recently is the
				// next one reused.
				lightName = FixedFunctionLights.FreeLights[FixedFunctionLights.FreeLights.Count - 1];
				FixedFunctionLights.FreeLights.RemoveAt(FixedFunctionLights.FreeLights.Count - 1);
				isAssigned = true;
			}
			App.Geometry.Vector3 position = CoordinateSystem.GetPositionOrOrigin();
			GL.Light(lightName, LightParameter.Ambient, new float[] { Ambient.Red, Ambient.Green, Ambient.Blue, Ambient.Alpha });
			GL.Light(lightName, LightParameter.Diffuse, new float[] { Diffuse.Red, Diffuse.Green, Diffuse.Blue, Diffuse.Alpha });
			GL.Light(lightName, LightParameter.Specular, new float[] { Specular.Red, Specular.Green, Specular.Blue, Specular.Alpha });
			// A w of 1 makes this a positional light rather than a directional one.
			GL.Light(lightName, LightParameter.Position, new float[] { (float)position.X, (float)position.Y, (float)position.Z, 1f });
			// When attenuation is null, GL keeps whatever attenuation values the slot already had.
			if (Attenuation != null)
			{
				GL.Light(lightName, LightParameter.ConstantAttenuation, Attenuation.Constant);
				GL.Light(lightName, LightParameter.LinearAttenuation, Attenuation.Linear);
				GL.Light(lightName, LightParameter.QuadraticAttenuation, Attenuation.Quadratic);
			}
			GL.Enable((EnableCap)lightName);
			// Turns on the shared lighting state along with this light's own slot.
			App.Geometry.SharedResources.Lights.Enable();
		}
		private OpenTK.Graphics.OpenGL.LightName lightName;
		private bool isAssigned = false;
	}
}
