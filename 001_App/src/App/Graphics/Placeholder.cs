using OpenTK.Graphics.OpenGL;

namespace App.Graphics
{
    /// <summary>
    /// Maps a texture unit index (0, 1, ...) to its GL unit, TextureUnit.Texture0 + index. A
    /// struct, so GlTextureOperations.TextureUnits needs no instance.
    /// </summary>
    internal struct Placeholder
    {
        public int this[int index]
        {
            get { return (int)TextureUnit.Texture0 + index; }
        }
    }
}
