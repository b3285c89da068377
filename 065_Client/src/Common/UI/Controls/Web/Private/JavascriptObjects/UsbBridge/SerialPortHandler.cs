/*
 * Runs one exchange over a serial port: it opens the port with the given settings, writes a line,
 * reads one reply line, and closes the port.
 */
using System.IO.Ports;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

internal class SerialPortHandler : ISerialPortHandler
{
    public string WriteReadLine(string text, ComConfig config)
    {
        // The using declaration disposes the port when the method exits, so it is closed even if
        // the write or read throws.
        using var portHandler = new SerialPort();

        portHandler.BaudRate = config.BaudRate;
        portHandler.NewLine = config.LineTerminator;
        portHandler.PortName = config.PortName;
        portHandler.ReadTimeout = config.ReadTimeoutMs;
        portHandler.WriteTimeout = config.WriteTimeoutMs;
        portHandler.Open();
        portHandler.WriteLine(text);

        // Blocks until the line terminator arrives or ReadTimeoutMs runs out, which throws
        // TimeoutException.
        return portHandler.ReadLine();
    }
}
