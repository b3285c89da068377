using System.IO.Ports;
using System.Linq;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge
{
    internal class SerialPortHandler : ISerialPortHandler
    {
        /// <summary>
        /// Writes the specified text to the serial port and reads a line of text in response.
        /// </summary>
        /// <param name="text">The text to write to the serial port.</param>
        /// <param name="config">The COM port configuration.</param>
        /// <returns>Response from the serial port.</returns>
        public string WriteReadLine(string text, ComConfig config)
        {
            using SerialPort port = new();

            // Settings are applied before Open. Each call opens and disposes its own port, so the
            // port is held for a single exchange only.
            port.BaudRate = config.BaudRate;
            port.NewLine = config.LineTerminator;
            port.PortName = config.PortName;
            port.ReadTimeout = config.ReadTimeoutMs;
            port.WriteTimeout = config.WriteTimeoutMs;

            port.Open();
            port.WriteLine(text);

            // Blocks until the terminator arrives or ReadTimeout elapses; a timeout throws
            // TimeoutException.
            return port.ReadLine();
        }
    }
}
