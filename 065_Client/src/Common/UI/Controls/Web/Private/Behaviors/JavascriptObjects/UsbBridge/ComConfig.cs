namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge
{
    /// <summary>
    /// Represents the COM port configuration.
    /// </summary>
    internal class ComConfig
    {
        /// <summary>
        /// Gets or sets the COM port name (e.g., "COM1", "COM2").
        /// </summary>
        public string PortName { get; set; } = null!;

        /// <summary>
        /// Gets or sets the baud rate (e.g., 9600, 115200).
        /// </summary>
        public int BaudRate { get; set; } = 9600;

        /// <summary>
        /// Gets or sets the read timeout in milliseconds.
        /// </summary>
        public int ReadTimeoutMs { get; set; } = 5000;

        /// <summary>
        /// Gets or sets the write timeout in milliseconds.
        /// </summary>
        public int WriteTimeoutMs { get; set; } = 5000;

        /// <summary>
        /// Gets or sets the line terminator used for reading/writing (e.g., "\r", "\n").
        /// </summary>
        public string LineTerminator { get; set; } = "\r";
    }
}
