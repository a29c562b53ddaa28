namespace App.Geometry
{
	/// <summary>
	/// Creates the render buffer a shape fills, e.g. SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Lines, 4).
	/// </summary>
	delegate RenderBuffer BufferAccessor(object reference, PrimitiveType2 primitive, int count);
}
