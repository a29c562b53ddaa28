/*
 * Base for a light source: it stores the ambient, diffuse and specular colours, a coordinate
 * system giving the position, spot settings and attenuation. Register and Unregister are left to
 * the graphics back end, as in GlLight.
 */
namespace App.Geometry
{
	abstract class LightBase
	{
		public LightBase(Color42 Ambient, Color42 Diffuse, Color42 Specular, PELRIVIK.Core.Coordinates Coordinates, LightAttenuation Attenuation = null, float SpotFieldOfView = 45f, float SpotExponent = 0f)
		{
			this.Ambient = Ambient;
			this.Diffuse = Diffuse;
			this.Specular = Specular;
			this.CoordinateSystem = Coordinates;
			this.SpotFieldOfView = SpotFieldOfView;
			this.SpotExponent = SpotExponent;
			this.Attenuation = Attenuation;
		}

		protected Color42 Ambient = null;
		protected Color42 Diffuse = null;
		protected Color42 Specular = null;
		protected PELRIVIK.Core.Coordinates CoordinateSystem = null;
		protected float SpotFieldOfView = 45f;
		protected float SpotExponent = 0f;
		/// <summary>
		/// Field initializers run before the constructor body, so this default is always
		/// overwritten. Passing a null attenuation leaves the field null.
		/// </summary>
		protected LightAttenuation Attenuation = new LightAttenuation(1f, 0f, 0f);

		public abstract void Unregister();

		public abstract void Register();
	}
}
