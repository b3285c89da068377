namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	/// <summary>
	/// Base type for capabilities asking for a string value.
	/// </summary>
	public class StringCapabilityModel : ImageCapabilityModel
	{
		/// <summary>
		/// Specifies the maximal length of a string value.
		/// If the length is 5 the maximal allowed string value is 12345.
		/// </summary>
		public int MaxLength
		{
			// Used for AutoRotation, whose setting is free text rather than a pick from a list.
			get { return Get<int>(); }
			set { Set(value); }
		}
	}
}
