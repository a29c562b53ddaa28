using System;

using App.Geometry;

namespace Engine.Resources
{
    /// <summary>
    /// A class the provides shader support in a graphics context independent manner, by
    /// providing the necessary methods and static fields to access a shader, or cache a shader,
    /// and modify the appearance of a mesh according to the current lighting context and texture
    /// without requiring an absolute shader implementation.
    /// </summary>
    public abstract partial class ShaderProgramBase
    {
        // Texture caching fields
        private const int MaxLights = 256;
        private const int MaxTextures = 256;
        public static ShaderProgramBase Current;
        private ShaderProgram CurrentProgram;

        /// <summary>
        /// Generate the vertex (or position) shader for the specified light pass and texture configuration.
        /// </summary>
        protected abstract string BuildVertexSource(int pass, MaterialBase t);

        /// <summary>
        /// Get the fragment (or pixel) shader for the specified light pass and texture configuration.
        /// </summary>
        protected abstract string BuildFragmentSource(int pass, MaterialBase t);

        /// <summary>
        /// Joins one copy per index with {0} replaced and no separator, so ("t{0};", 2) gives
        /// "t0;t1;". A zero or negative amount gives an empty string.
        /// </summary>
        protected string ExpandTemplate(string source, int amount)
        {
            string res = "";
            for (int i = 0; i < amount; i++)
                res += source.Replace("{0}", i.ToString());
            return res;
        }

        /// <summary>
        /// Get a cached shader for the material and modify the rendering state
        /// according to the current lighting context and texture
        /// </summary>
        public void Activate(MaterialBase t)
        {
            ShaderProgram program;
            // A material keeps its program in Parent, so the cache lookup happens only on first
            // activation, and later light count changes never pick another program for it.
            if (t.Parent != null)
            {
                program = t.Parent;
            }
            else
            {
                // The light count and texture hash index a 256 by 256 table and must stay in
                // 0..255.
                int lightIndex = SharedResources.Lights.ActiveCount;

                // All unlit materials share the row for light count 0.
                if (!t.Lit)
                    lightIndex = 0;

                int texhash = TexhashFor(t);
                if (ProgramCache[lightIndex, texhash] == null)
                {
                    program = CreateProgram(lightIndex, t);
                    CompiledCount++;
                    ProgramCache[lightIndex, texhash] = program;
                }
                else
                    program = ProgramCache[lightIndex, texhash];

                t.Parent = program;
            }

            // Parameters are applied only when the program changes, so a second material on the
            // same program keeps the first one's parameters. A program that did not compile leaves
            // the fixed-function pipeline in use.
            if (program == null)
                Deactivate();
            else if (CurrentProgram != program)
            {
                CurrentProgram = program;
                program.ApplyParameters(t);
            }
        }

        /// <summary>
        /// Reset the current cached shader to the non-shader rendering state.
        /// </summary>
        public void Deactivate()
        {
            if (CurrentProgram == null)
                return;
            CurrentProgram.Activate();
            CurrentProgram = null;
        }

        protected virtual ShaderProgram CreateProgram(int lightIndex, MaterialBase t)
        {
            string cvs = BuildVertexSource(lightIndex, t);
            string cfs = BuildFragmentSource(lightIndex, t);
            ShaderProgram p = SharedResources.ImageSet.LoadAsset(cvs, cfs, false);

            // An invalid program gives null, which leaves the cache slot empty, so the next
            // activation compiles again.
            return (p.Valid) ? p : null;
        }

        /// <summary>
        /// Static, so every subclass reads and writes the same slots.
        /// </summary>
        protected static ShaderProgram[/*Lights*/,/*Textures*/] ProgramCache = new ShaderProgram[MaxLights, MaxTextures];
        public static int CompiledCount = 0;
    }
}
