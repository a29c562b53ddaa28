namespace Engine.Resources
{
    public abstract class ShaderProgram
    {
        protected int programId;
        protected bool isCompiled = false;

        /// <summary>
        /// True once both shaders compiled and the program linked.
        /// </summary>
        public bool Valid
        {
            get { return isCompiled; }
        }

        public abstract void Dispose();
        public abstract void ApplyParameters(MaterialBase material);
        public abstract void Activate();
        protected ImageHeader vertexShader = default(ImageHeader);
        protected ImageHeader fragmentShader = default(ImageHeader);

        /// <summary>
        /// When FromFile is true, the two arguments pass through AssetManager.Open and
        /// EngineFlags.ReadText before compiling; otherwise they are used directly as source text.
        /// </summary>
        public ShaderProgram(string VertexProgram, string FragmentProgram, bool FromFile)
        {
            if (FromFile)
            {
                CompileSources(App.Geometry.EngineFlags.ReadText(AssetManager.Open(VertexProgram)), App.Geometry.EngineFlags.ReadText(AssetManager.Open(FragmentProgram)));
            }
            else
            {
                CompileSources(VertexProgram, FragmentProgram);
            }
        }

        /// <summary>
        /// Called from the base constructor, so it runs before the derived constructor body and
        /// cannot rely on fields that body sets.
        /// </summary>
        protected abstract void CompileSources(string vertexProgram, string fragmentProgram);
    }
}
