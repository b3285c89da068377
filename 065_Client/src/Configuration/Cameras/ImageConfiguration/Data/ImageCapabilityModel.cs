namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	using Telvonex.UI.Mvvm;

	/// <summary>
	///   Base type for capability types.
	/// </summary>
	public class ImageCapabilityModel : Notifier
	{
		/// <summary>
		///   Gets or sets a value indicating whether this instance is supported.
		/// </summary>
		/// <value><c>true</c> if this instance is supported; otherwise, <c>false</c>.</value>
		public bool IsSupported
		{
			// The converter sets this and IsReadOnly on every capability type before copying any
			// type-specific fields.
			get { return Get<bool>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		/// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
		public bool IsReadOnly
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}
	}
}
