/*
 * Generates GLSL vertex and fragment source for per-pixel lighting from OpenGL light 0, with one
 * texture coordinate and one sampler per texture map. ShaderProgramBase.CreateProgram passes the
 * active light count as pass, which is 0 when the material is unlit. Pass 0 or an unlit material
 * yields vertex-colour shading. Any other pass uses material and light colours with attenuation,
 * diffuse and specular terms. Both builders declare the same varyings, since the fragment stage
 * reads what the vertex stage writes.
 */
using Engine.Resources;
using OpenTK.Graphics.OpenGL;
using System.Text;

namespace App.Rendering
{
    internal class LitTextureShader : ShaderProgramBase
    {
        protected override string BuildVertexSource(int pass, MaterialBase t)
        {
            StringBuilder vertexShaderString = new StringBuilder();

            vertexShaderString.AppendLine("varying vec4 diffuse,ambient;");
            vertexShaderString.AppendLine("varying vec3 normal,lightDir,halfVector;");
            vertexShaderString.AppendLine("varying float dist;");
            // ExpandTemplate repeats the line once per map index with no separator. With two maps
            // it yields "varying vec2 texCoord0;varying vec2 texCoord1;" on one line, and with
            // none an empty line.
            vertexShaderString.AppendLine(ExpandTemplate("varying vec2 texCoord{0};", TexMapIndices(t)));

            vertexShaderString.AppendLine("void main()");
            vertexShaderString.AppendLine("{\t");
            vertexShaderString.AppendLine("\tvec4 ecPos;");
            vertexShaderString.AppendLine("\tvec3 aux;");

            vertexShaderString.AppendLine("\tnormal = normalize(gl_NormalMatrix * gl_Normal);");
            vertexShaderString.AppendLine("\tecPos = gl_ModelViewMatrix * gl_Vertex;");
            // Light position minus the eye-space vertex gives the unnormalised direction to the
            // light; its length is kept as dist for attenuation in the fragment stage.
            vertexShaderString.AppendLine("\taux = vec3(gl_LightSource[0].position-ecPos);");
            vertexShaderString.AppendLine("\tlightDir = normalize(aux);");
            vertexShaderString.AppendLine("\tdist = length(aux);");
            vertexShaderString.AppendLine("\thalfVector = normalize(gl_LightSource[0].halfVector.xyz);");

            // Must match the condition in BuildFragmentSource: the case that takes vertex colour
            // here is the one where the fragment stage skips lighting and outputs ambient
            // directly.
            if (pass == 0 || !t.Lit) // Colored
            {
                vertexShaderString.AppendLine("\tdiffuse = gl_Color;");
                vertexShaderString.AppendLine("\tambient = gl_Color;");
            }
            else
            {
                // Material definitions
                vertexShaderString.AppendLine("\tdiffuse = gl_FrontMaterial.diffuse * gl_LightSource[0].diffuse;");
                vertexShaderString.AppendLine("\tambient = gl_FrontMaterial.ambient * gl_LightSource[0].ambient; // * gl_FrontMaterial.ambient; // Modified for consistent ambient colour");
            }

            // Copies each fixed-function texture coordinate set into its varying, e.g. texCoord1 =
            // vec2(gl_MultiTexCoord1);.
            vertexShaderString.AppendLine(ExpandTemplate("texCoord{0} = vec2(gl_MultiTexCoord{0});", TexMapIndices(t)));
            vertexShaderString.AppendLine("\tgl_Position = ftransform();");
            vertexShaderString.AppendLine("}");
            return "" + vertexShaderString;
        }

        /// <summary>
        /// Get the fragment (or pixel) shader for the specified light pass and texture configuration.
        /// </summary>
        protected override string BuildFragmentSource(int pass, MaterialBase t)
        {
            StringBuilder fragmentShaderString = new StringBuilder();

            fragmentShaderString.AppendLine("varying vec4 diffuse, ambient;");
            fragmentShaderString.AppendLine("varying vec3 normal,lightDir,halfVector;");
            fragmentShaderString.AppendLine("varying float dist;");
            fragmentShaderString.AppendLine(ExpandTemplate("varying vec2 texCoord{0};", TexMapIndices(t)));

            fragmentShaderString.AppendLine(ExpandTemplate("uniform sampler2D texture{0};", TexMapIndices(t)));

            fragmentShaderString.AppendLine("void main()");
            fragmentShaderString.AppendLine("{");
            fragmentShaderString.AppendLine("vec3 n, halfV, viewV, ldir;");
            fragmentShaderString.AppendLine("float NdotL, NdotHV;");
            // Colour starts at ambient, so an unlit pass or a fragment facing away from the light
            // ends with the ambient or vertex colour alone.
            fragmentShaderString.AppendLine("vec4 color = ambient;");
            fragmentShaderString.AppendLine("float att;");

            // Texture mapping
            fragmentShaderString.AppendLine(ExpandTemplate("vec4 tex{0} = texture2D(texture{0}, texCoord{0});", TexMapIndices(t)));

            if (pass != 0 && t.Lit)
            {
                fragmentShaderString.AppendLine("n = normalize(normal);");

                fragmentShaderString.AppendLine("NdotL = max(dot(n, normalize(lightDir)), 0.0);");

                // Diffuse and specular are added only when the surface faces the light; the max
                // above has already clamped a negative dot product to 0.
                fragmentShaderString.AppendLine("if (NdotL > 0.0)");
                fragmentShaderString.AppendLine("{");

                // Attenuation
                fragmentShaderString.AppendLine("    att = 1.0 / (gl_LightSource[0].constantAttenuation +");
                fragmentShaderString.AppendLine("            gl_LightSource[0].linearAttenuation * dist +");
                fragmentShaderString.AppendLine("            gl_LightSource[0].quadraticAttenuation * dist * dist);");

                // Diffuse Light
                fragmentShaderString.AppendLine("    color += att * (diffuse * NdotL);");

                fragmentShaderString.AppendLine("    halfV = normalize(halfVector);");
                fragmentShaderString.AppendLine("    NdotHV = max(dot(n, halfV), 0.0);");

                // Specular Light
                fragmentShaderString.AppendLine("    color += att * gl_FrontMaterial.specular * " + "gl_LightSource[0].specular * pow(NdotHV, gl_FrontMaterial.shininess);");

                fragmentShaderString.AppendLine("}");
            }

            // Only a MaterialDefinition multiplies the colour by its samples; with two maps the
            // expression is "color  * tex0 * tex1". Other materials output the lit colour
            // unchanged.
            string tex = t is MaterialDefinition ? "color " + ExpandTemplate(" * tex{0}",TexMapIndices(t)) : "color";
            fragmentShaderString.AppendLine("gl_FragColor = " + tex + ";");
            fragmentShaderString.AppendLine("}");
            return "" + fragmentShaderString;
        }
    }
}
