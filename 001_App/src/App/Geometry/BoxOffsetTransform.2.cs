namespace App.Geometry
{
	internal partial class BoxOffsetTransform
	{
		/// <summary>
		/// The constructor keeps none of its arguments, so there is no offset to apply: points pass
		/// through unchanged.
		/// </summary>
		public override Vector3 Apply(Vector3 point)
		{
			return point;
		}
	}
}
