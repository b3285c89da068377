/*
 * Builds an image configuration for dewarp cameras. Every capability object exists, but only the
 * advanced dewarp settings flag is reported as supported.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    /// <summary>
    /// Dewarp variant of the image configuration
    /// </summary>
    internal class ImageConfigurationModelDewarp : ImageConfigurationModel
    {
        public ImageConfigurationModelDewarp()
        {
            // Both objects are created here because the assignments below write into Capabilities
            // directly. Settings is left with no values set.
            Capabilities = new ImageCapabilitiesModel();
            Settings = new ImageSettingsModel();

            // Each capability needs an instance before its IsSupported flag can be set; setting a
            // flag on a capability still null would throw.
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

            // The ordinary image adjustments are all marked unsupported, so a consumer reading
            // these flags finds none of them available for this variant.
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
            // This is the single capability marked supported. A capability added above needs both
            // an instance and its own flag line here.
            Capabilities.IsAdvancedDewarpSettingsEnabled.IsSupported = true;
        }
    }
}
