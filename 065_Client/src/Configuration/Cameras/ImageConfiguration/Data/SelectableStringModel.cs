namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	/// <summary>
	/// Type used for returning selectable image settings.
	/// </summary>
	public class SelectableStringModel : ImageCapabilityModel
	{
		/// <summary>
		/// Selectable value.
		/// </summary>
		public string Value
		{
			get { return Get<string>(); }
			private set { Set(value); }
		}

		/// <summary>
		/// Selectable nice value.
		/// </summary>
		public string NiceValue
		{
			get { return Get<string>(); }
			private set { Set(value); }
		}

		/// <summary>
		/// Initializes a new instance with the given values.
		/// </summary>
		/// <param name="value">The selectable value.</param>
		/// <param name="niceValue">The display value.</param>
		public SelectableStringModel(string value, string niceValue)
		{
			// Value is what GetSelectableString matches settings against and what ConvertToDto
			// sends back, while NiceValue is the display text. Neither can change after
			// construction, because the setters are private.
			Value = value;
			NiceValue = niceValue;
		}
	}
}
