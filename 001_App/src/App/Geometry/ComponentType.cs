namespace App.Geometry
{
	/// <summary>
	/// The depth comparison. The CMPF_ names are the same values under the names the
	/// App.Rendering state uses.
	/// </summary>
	public enum ComponentType
	{
		NeverPass,
		Less,
		Equal,
		LessOrEqual,
		Greater,
		NotEqual,
		GreaterOrEqual,
		AlwaysPass,
		CMPF_ALWAYS_FAIL = NeverPass,
		CMPF_LESS = Less,
		CMPF_EQUAL = Equal,
		CMPF_LESS_EQUAL = LessOrEqual,
		CMPF_GREATER = Greater,
		CMPF_NOT_EQUAL = NotEqual,
		CMPF_GREATER_EQUAL = GreaterOrEqual,
		CMPF_ALWAYS_PASS = AlwaysPass
	}
}
