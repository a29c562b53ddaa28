/*
 * Generates GLSL source for unlit texturing. Positions are transformed by projection and modelview
 * matrix uniforms, and each texture map's sample multiplies a white base colour. The pass argument
 * is not used, so the output depends only on the material's map count and type. ResolveUniforms
 * records where the two matrix uniforms live in a linked program.
 */
using Engine.Resources;
using OpenTK.Graphics.OpenGL;
using System.Text;

namespace Engine.Gl
{
    internal class UnlitTextureShader : ShaderProgramBase
    {
        private int projectionMatrixLocation;
        private int modelviewMatrixLocation;

        protected override string BuildVertexSource(int pass, MaterialBase t)
        {
            StringBuilder vertexShaderString = new StringBuilder();

            vertexShaderString.AppendLine("uniform mat4 projection_matrix;");
            vertexShaderString.AppendLine("uniform mat4 modelview_matrix;");
            vertexShaderString.AppendLine("in vec3 in_position;");
            // Texture coordinates still come from the built-in gl_MultiTexCoord sets, while
            // position comes from the in_position attribute.
            vertexShaderString.AppendLine(ExpandTemplate("varying vec2 texCoord{0};", TexMapIndices(t)));

            vertexShaderString.AppendLine("void main()");
            vertexShaderString.AppendLine("{\t");
            vertexShaderString.AppendLine(ExpandTemplate("texCoord{0} = vec2(gl_MultiTexCoord{0});", TexMapIndices(t)));
            // The vertex is taken to clip space by modelview first, then projection.
            vertexShaderString.AppendLine("\tgl_Position = projection_matrix * modelview_matrix * vec4(in_position, 1);");
            vertexShaderString.AppendLine("}");
            return vertexShaderString.ToString();
        }

        protected override string BuildFragmentSource(int pass, MaterialBase t)
        {
            StringBuilder fragmentShaderString = new StringBuilder();

            fragmentShaderString.AppendLine(ExpandTemplate("varying vec2 texCoord{0};", TexMapIndices(t)));
            fragmentShaderString.AppendLine(ExpandTemplate("uniform sampler2D texture{0};", TexMapIndices(t)));

            fragmentShaderString.AppendLine("out vec4 out_frag_color;");
            fragmentShaderString.AppendLine("void main()");
            fragmentShaderString.AppendLine("{");
            // A white base means the output is the product of the texture samples alone for a
            // MaterialDefinition.
            fragmentShaderString.AppendLine(" vec4 color = vec4(1.0);");

            // Texture mapping
            fragmentShaderString.AppendLine(ExpandTemplate("vec4 tex{0} = texture2D(texture{0}, texCoord{0});", TexMapIndices(t)));

            string tex = t is MaterialDefinition ? "color " + ExpandTemplate(" * tex{0}", TexMapIndices(t)) : "color";
            fragmentShaderString.AppendLine(" out_frag_color = vec4(" + tex + ",1);");
            fragmentShaderString.AppendLine("}");
            return fragmentShaderString.ToString();
        }

        /// <summary>
        /// Look up the matrix uniform locations of the specified program
        /// </summary>
        public void ResolveUniforms(int program)
        {
            // GL.GetUniformLocation returns -1 if the name is not an active uniform in the
            // program, so the program must be linked and use both matrices.
            projectionMatrixLocation = GL.GetUniformLocation(program, "projection_matrix");
            modelviewMatrixLocation = GL.GetUniformLocation(program, "modelview_matrix");
        }

        public void Reset()
        {
        }
    }
}
