using System;
using OpenTK.Graphics.OpenGL;
using Engine.Resources;

namespace Engine.Gl
{
	/// <summary>
	/// A GLSL program linked from one vertex and one fragment shader. A shader that fails to
	/// compile, or a program that fails to link, leaves it not Valid, with the log on the console.
	/// </summary>
	internal class GlslProgram : ShaderProgram
	{
		public GlslProgram(string VertexProgram, string FragmentProgram, bool FromFile)
			: base(VertexProgram, FragmentProgram, FromFile)
		{
		}

		protected override void CompileSources(string vertexProgram, string fragmentProgram)
		{
			int vertex = CompileShader(ShaderType.VertexShader, vertexProgram);
			int fragment = CompileShader(ShaderType.FragmentShader, fragmentProgram);
			programId = GL.CreateProgram();
			GL.AttachShader(programId, vertex);
			GL.AttachShader(programId, fragment);
			GL.LinkProgram(programId);
			int linked;
			GL.GetProgram(programId, GetProgramParameterName.LinkStatus, out linked);
			// The shaders are only flagged for deletion; they go with the program.
			GL.DeleteShader(vertex);
			GL.DeleteShader(fragment);
			isCompiled = linked != 0;
			if (!isCompiled)
			{
				Console.WriteLine("Shader program did not link: " + GL.GetProgramInfoLog(programId));
			}
		}

		private static int CompileShader(ShaderType type, string source)
		{
			int shader = GL.CreateShader(type);
			GL.ShaderSource(shader, source);
			GL.CompileShader(shader);
			int compiled;
			GL.GetShader(shader, ShaderParameter.CompileStatus, out compiled);
			if (compiled == 0)
			{
				Console.WriteLine(type + " did not compile: " + GL.GetShaderInfoLog(shader));
			}
			return shader;
		}

		/// <summary>
		/// Puts the program in use, with sampler textureN reading texture unit N for each of the
		/// material's texture maps.
		/// </summary>
		public override void ApplyParameters(MaterialBase material)
		{
			GL.UseProgram(programId);
			MaterialDefinition definition = material as MaterialDefinition;
			if (definition != null)
			{
				for (int unit = 0; unit < definition.Textures.Count; unit++)
				{
					GL.Uniform1(GL.GetUniformLocation(programId, "texture" + unit), unit);
				}
			}
		}

		/// <summary>
		/// Returns GL to the fixed-function pipeline; ShaderProgramBase.Deactivate calls it on the
		/// program in use.
		/// </summary>
		public override void Activate()
		{
			GL.UseProgram(0);
		}

		public override void Dispose()
		{
			GL.DeleteProgram(programId);
		}
	}
}
