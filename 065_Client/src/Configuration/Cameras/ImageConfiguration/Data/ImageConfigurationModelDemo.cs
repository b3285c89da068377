/*
 * Builds a fixed image configuration with empty settings and a capability object for each member
 * listed below, with every one marked unsupported except advanced dewarp settings.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
	internal class ImageConfigurationModelDemo : ImageConfigurationModel
	{
		public ImageConfigurationModelDemo()
		{
			Capabilities = new ImageCapabilitiesModel();
			Settings = new ImageSettingsModel();

			Capabilities.Brightness = new IntegerCapabilityModel();
			Capabilities.ColorLevel = new IntegerCapabilityModel();
			Capabilities.Contrast = new IntegerCapabilityModel();
			Capabilities.DynamicContrastLevel = new IntegerCapabilityModel();
			Capabilities.ImageRotation = new SelectableStringCapabilityModel();
			Capabilities.IsAutoRotationEnabled = new BoolCapabilityModel();
			Capabilities.IsBacklightCompensationEnabled = new BoolCapabilityModel();
			Capabilities.IsDynamicContrastEnabled = new BoolCapabilityModel();
			Capabilities.IsMirrorImageEnabled = new BoolCapabilityModel();
			Capabilities.Sharpness = new IntegerCapabilityModel();
			Capabilities.WhiteBalance = new SelectableStringCapabilityModel();
			Capabilities.IsAdvancedDewarpSettingsEnabled = new BoolCapabilityModel();

			// Only IsSupported is set here, so ranges, lengths and selectable lists keep their
			// defaults, and AutoRotation is given no capability object.
			Capabilities.Brightness.IsSupported = false;
			Capabilities.ColorLevel.IsSupported = false;
			Capabilities.Contrast.IsSupported = false;
			Capabilities.DynamicContrastLevel.IsSupported = false;
			Capabilities.ImageRotation.IsSupported = false;
			Capabilities.IsAutoRotationEnabled.IsSupported = false;
			Capabilities.IsBacklightCompensationEnabled.IsSupported = false;
			Capabilities.IsDynamicContrastEnabled.IsSupported = false;
			Capabilities.IsMirrorImageEnabled.IsSupported = false;
			Capabilities.Sharpness.IsSupported = false;
			Capabilities.WhiteBalance.IsSupported = false;
			// This is the single capability left supported, so advanced dewarp settings are the
			// only ones this configuration reports as available.
			Capabilities.IsAdvancedDewarpSettingsEnabled.IsSupported = true;
		}
	}
}
