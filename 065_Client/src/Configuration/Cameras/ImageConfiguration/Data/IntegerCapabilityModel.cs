namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	/// <summary>
	/// Base type for capabilities asking for an integer value.
	/// </summary>
	public class IntegerCapabilityModel : ImageCapabilityModel
	{
		/// <summary>
		/// Specifies the maximum supported value.
		/// </summary>
		public int MaxValue
		{
			// The converter copies MinValue, MaxValue and MaxLength unchanged in both directions.
			get { return Get<int>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Specifies the minimum supported value.
		/// </summary>
		public int MinValue
		{
			get { return Get<int>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Specifies the maximal length of an integer value. Example: Sending the value 1234 has length 4.
		/// </summary>
		public int MaxLength
		{
			get { return Get<int>(); }
			set { Set(value); }
		}
	}
}
