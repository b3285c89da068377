namespace Client.Common.Firmware
{
    using System;

    using CA.Core;

    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// Firmware version rules by product type. Cameras and encoders share the old firmware numbering, where a
    /// version can be compared against fixed minimums; other products number their firmware on their own line.
    /// </summary>
    public static class FirmwareValidator
    {
        /// <summary>
        /// The oldest old-numbering firmware the product still supports; older versions are obsolete.
        /// </summary>
        private static readonly Version MinimumSupportedVersion = new Version(5, 0);

        public static bool IsNewFirmwareNumbering(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.NetworkCamera:
                case ProductType.PtzNetworkCamera:
                case ProductType.PtzNetworkDomeCamera:
                case ProductType.NetworkDomeCamera:
                case ProductType.NetworkVideoEncoder:
                case ProductType.ThermalNetworkCamera:
                case ProductType.TemperatureAlarmCamera:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// A version that doesn't parse, or one on the new numbering, is never obsolete. The model only names the
        /// device in the caller's message.
        /// </summary>
        public static bool IsObsoleteFirmwareVersion(string firmwareVersion, ProductType productType, string model)
        {
            if (IsNewFirmwareNumbering(productType))
            {
                return false;
            }

            var version = new SoftwareVersion(firmwareVersion);
            return version.IsVersionValid && version.Version < MinimumSupportedVersion;
        }
    }
}
