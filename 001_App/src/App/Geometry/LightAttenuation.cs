/*
 * Holds a light's constant, linear and quadratic attenuation factors as public fields, defaulting
 * to 1, 0 and 0.
 */
namespace App.Geometry
{
	public class LightAttenuation
	{
		public float Constant;

		public float Linear;

		public float Quadratic;

		public LightAttenuation(float Constant = 1f, float Linear = 0f, float Quadratic = 0f)
		{
			this.Constant = Constant;
			this.Linear = Linear;
			this.Quadratic = Quadratic;
		}
	}
}
