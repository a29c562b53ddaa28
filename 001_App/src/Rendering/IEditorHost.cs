namespace Rendering
{
    /// <summary>
    /// A helper the renderer opens when it is created and closes when it is disposed.
    /// </summary>
    internal interface IEditorHost
    {
        void Open();

        void Close();
    }
}
