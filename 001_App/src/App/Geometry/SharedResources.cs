/*
 * Static holder of shared services, including Primitives, Scene, Lights, Cameras, Materials and
 * Textures, which other code reads directly. ProjectionSettings reads Scene and Primitives when it
 * is constructed, and Coordinates.Combine calls Scene.MultiplyMatrix.
 */
namespace App.Geometry
{
	internal static class SharedResources
	{
		public static RenderStateOperations Primitives;

		public static TransformBase Scene;

		public static LightStore Lights;

		public static CameraStore Cameras;

		public static FramebufferFactoryBase Materials;

		public static TextureOperations Textures;

		public static Contracts.SceneBase FontCache = null;

		public static Contracts.PreferenceStoreBase SoundBank = null;

		public static Contracts.StateStoreBase ShaderSet = null;

		public static CallbackBases.EventDispatcherBase EffectSet = null;

		public static CallbackBases.MessageDispatcherBase ModelSet = null;

		public static EngineBase ImageSet = null;

		public static MathHelpers Defaults = new MathHelpers();
	}
}
