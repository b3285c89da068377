using System.Text.RegularExpressions;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge
{
    /// <summary>
    /// Represents a USB COM device.
    /// Based on the structure of Win32_SerialPort.
    /// </summary>
    internal class ComDevice
    {
        /// <summary>
        /// Value is the whole match, prefix included: for a PnP ID containing "PID_1A2B", ProductId
        /// is "PID_1A2B". It is empty when there is no match.
        /// </summary>
        private static readonly Regex PidRegex = new(
            pattern: @"PID_([0-9A-F]{4})",
            options: RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly Regex VidRegex = new(
            pattern: @"VID_([0-9A-F]{4})",
            options: RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Gets or sets the device description.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the Plug and Play device ID.
        /// </summary>
        public string PnpDeviceId { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the COM port name (e.g., COM1, COM2).
        /// </summary>
        public string PortName { get; set; } = string.Empty;

        /// <summary>
        /// Gets the device product ID (PID).
        /// </summary>
        public string ProductId => PidRegex.Match(PnpDeviceId).Value;

        /// <summary>
        /// Gets the device vendor ID (VID).
        /// </summary>
        public string VendorId => VidRegex.Match(PnpDeviceId).Value;
    }
}
