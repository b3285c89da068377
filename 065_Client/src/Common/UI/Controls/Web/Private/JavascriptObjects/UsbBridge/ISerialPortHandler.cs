using System.IO.Ports;
using Telvonex.Core;
using Telvonex.Core.Extensions;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering.Private;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

/// <summary>
/// Handles low-level interactions with a serial port, including reading and writing data,
/// using configuration parameters for communication (line endings, timeout, etc.).
/// </summary>
internal interface ISerialPortHandler
{
    /// <summary>
    /// Writes a command to a serial port and reads back a response.
    /// </summary>
    /// <param name="text">The text to be sent</param>
    /// <param name="config">Communication configuration.</param>
    /// <returns>The text read from the serial port or null if exception is caught</returns>
    string? WriteReadLine(string text, ComConfig config);
}
