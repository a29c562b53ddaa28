namespace Engine.Resources
{
	/// <summary>
	/// A placement, in a linked copy, of a mesh that another node owns: the copy draws the same
	/// geometry with its own coordinates and scale.
	/// </summary>
	internal class EntityLink : EntityInstance
	{
		private GeometryBase sourceEntity;

		public EntityLink(GeometryBase SourceEntity)
		{
			this.sourceEntity = SourceEntity;
		}

		/// <summary>
		/// The shared mesh; its Owner is the node it came from.
		/// </summary>
		public GeometryBase SourceEntity
		{
			get
			{
				return this.sourceEntity;
			}
		}

		internal override GeometryBase Geometry
		{
			get
			{
				return this.sourceEntity;
			}
		}
	}
}
