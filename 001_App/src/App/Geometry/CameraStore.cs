/*
 * Declares the render-state contract the engine draws through: depth, alpha, blend, culling, line,
 * shading, color and material settings. Each is an abstract call that a GL-backed subclass turns
 * into GL state.
 */
namespace App.Geometry
{
    internal abstract class CameraStore
    {
        /// <summary>
        /// Sends the cached state to GL, e.g. once a scene is built; with depthTest the depth test
        /// starts on.
        /// </summary>
        public abstract void Initialize(bool depthTest);

        /// <summary>
        /// In OpenGlRenderState each ComponentType value maps onto a GL depth comparison, and a
        /// value with no mapping leaves the current comparison in place.
        /// </summary>
        public abstract void SetDepthFunc(ComponentType depthFunc);

        public abstract void SetDepthTest(bool enable);

        public abstract void SetDepthMask(bool enable);

        public abstract void SetAlphaTest(bool enable);

        public abstract void SetTextureBlendMode(DrawMode mode);

        public abstract void SetColor3(float red, float green, float blue);

        public abstract void SetColor4(float red, float green, float blue, float alpha);

        public abstract void SetMaterial(Color42 ambient, Color42 diffuse, Color42 specular, Color42 emission, int shininess);

        public abstract void SetCullFace(bool enable);

        public abstract void SetLineWidth(float width);

        public abstract void SetLineSmooth(bool enable);

        public abstract void SetLineStipple(int factor, short pattern);

        public abstract void SetShadeMode(ShadeMode shadeMode, Projection projection);

        public abstract void SetBlend(bool enable);

        /// <summary>
        /// When only enable is given, the source channel defaults to Blue and the destination to
        /// Alpha.
        /// </summary>
        public abstract void SetBlendChannels(bool enable, ChannelIndex source = ChannelIndex.Blue, ChannelIndex destination = ChannelIndex.Alpha);
    }
}
