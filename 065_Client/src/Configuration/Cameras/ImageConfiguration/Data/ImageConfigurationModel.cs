namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	using Telvonex.UI.Mvvm;

	/// <summary>
	///   This structure contains information about the image configuration of a camera
	///   which consists of image settings and capabilities.
	/// </summary>
	public class ImageConfigurationModel : Notifier
	{
		/// <summary>
		///   Gets or sets the image settings.
		/// </summary>
		/// <value>The image settings.</value>
		public ImageSettingsModel Settings
		{
			// Its ImageRotation and WhiteBalance are entries from the Capabilities lists. When
			// filling both, build Capabilities first, as DtoDoConverter does.
			get { return Get<ImageSettingsModel>(); }
			set { Set(value); }
		}

		/// <summary>
		///   Gets or sets the image capabilities.
		/// </summary>
		/// <value>The image capabilities.</value>
		public ImageCapabilitiesModel Capabilities
		{
			get { return Get<ImageCapabilitiesModel>(); }
			set { Set(value); }
		}
	}
}
