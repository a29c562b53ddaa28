namespace Engine.Resources
{
    public abstract partial class ShaderProgramBase
    {
        /// <summary>
        /// The number of texture maps the generated code samples: one per texture of a
        /// MaterialDefinition, none for other materials.
        /// </summary>
        protected int TexMapIndices(MaterialBase t)
        {
            MaterialDefinition definition = t as MaterialDefinition;
            if (definition == null)
                return 0;
            return definition.Textures.Count;
        }

        /// <summary>
        /// The cache column for the material's texture configuration, which is its texture map
        /// count.
        /// </summary>
        private int TexhashFor(MaterialBase t)
        {
            return TexMapIndices(t);
        }
    }
}
