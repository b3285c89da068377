/*
 * Gives script callers access to serial COM ports. GetUsbComDevices lists ports found by a WMI
 * query on Win32_SerialPort, and Execute writes a command to a port and returns the line read
 * back. Both carry JsBridgeMethod with the CanAccessIO permission. They return JsResult envelopes,
 * turning handled exceptions into fixed codes and messages instead of throwing. Execute validates
 * its inputs before touching any port. Both listing and successful commands feed the COM device
 * telemetry collector. A command on a port the collector cannot resolve triggers a fresh listing
 * so the execution can still be credited. WmiSearcher flattens each WMI result into a dictionary
 * of strings.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge
{
    internal class UsbBridge
    {
        /// <summary>
        /// The longest command accepted, counted in characters.
        /// </summary>
        private const int MaxCommandLength = 4096;
        /// <summary>
        /// Accepts COM followed by one to three digits in any case, e.g. com7 or COM123. COM1234
        /// and prefixed forms are rejected.
        /// </summary>
        private static readonly Regex ValidPortNamePattern = new Regex(@"^COM\d{1,3}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Equals 300000 ms, the upper bound for both the read and the write timeout.
        /// </summary>
        private static readonly int MaxTimeoutMs = (int)TimeSpan.FromMinutes(5).TotalMilliseconds;
        /// <summary>
        /// A ConfigManagerErrorCode of 0 restricts the list to devices Windows reports as working.
        /// </summary>
        private static readonly string WmiQuery = "SELECT Description, DeviceID, Name, PNPDeviceID FROM Win32_SerialPort WHERE ConfigManagerErrorCode = 0";
        
        private readonly IWmiSearcher wmiSearcher;
        private readonly ISerialPortHandler serialPortHandler;
        private readonly IComDeviceTelemetryCollector comDeviceTelemetryCollector;

        public UsbBridge(
            IWmiSearcher wmiSearcher,
            ISerialPortHandler serialPortHandler,
            IComDeviceTelemetryCollector comDeviceTelemetryCollector)
        {
            this.wmiSearcher = wmiSearcher;
            this.serialPortHandler = serialPortHandler;
            this.comDeviceTelemetryCollector = comDeviceTelemetryCollector;
        }

        /// <summary>
        /// Records without DeviceID are skipped, and any other missing field becomes an empty
        /// string. For Win32_SerialPort, DeviceID holds the port name such as COM3, so it fills
        /// PortName.
        /// </summary>
        [JsBridgeMethod(Permission = "CanAccessIO")]
        public JsResult<List<ComDevice>> GetUsbComDevices()
        {
            try
            {
                List<ComDevice> comDevices = new List<ComDevice>();
                // WmiSearcher yields lazily, so query errors can surface inside this loop and
                // still reach the catch below.
                foreach (IReadOnlyDictionary<string, string> record in this.wmiSearcher.FindAll(WmiQuery))
                {
                    if (record.ContainsKey("DeviceID"))
                    {
                        comDevices.Add(new ComDevice
                        {
                            Description = record.TryGetValue("Description", out string value) ? value : string.Empty,
                            PortName = record.TryGetValue("DeviceID", out value) ? value : string.Empty,
                            Name = record.TryGetValue("Name", out value) ? value : string.Empty,
                            PnpDeviceId = record.TryGetValue("PNPDeviceID", out value) ? value : string.Empty
                        });
                    }
                }

                var deviceInfos = comDevices;
                // Each listing counts as one more sighting of every listed device that has a PnP
                // id.
                this.comDeviceTelemetryCollector.RegisterDevices(deviceInfos);

                return new JsResult<List<ComDevice>> { Success = true, Data = deviceInfos };
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);

                return new JsResult<List<ComDevice>>
                {
                    Success = false,
                    Error = new ErrorMessage { Code = "DiscoveryError", Message = "Unable to enumerate USB COM devices." }
                };
            }
        }

        [JsBridgeMethod(Permission = "CanAccessIO")]
        public JsResult<string> Execute(string command, ComConfig config)
        {
            // Validation failures return at once, before the port is opened or telemetry is
            // touched.
            ErrorMessage error = ValidateCommand(command);
            if (error != null)
            {
                return new JsResult<string> { Success = false, Error = error };
            }

            error = ValidateComConfig(config);
            if (error != null)
            {
                return new JsResult<string> { Success = false, Error = error };
            }

            try
            {
                // The only step that touches the port. Any exception it throws is turned into an
                // error code by GetError.
                var result = this.serialPortHandler.WriteReadLine(command, config);

                // Runs only after the response has been read, so only completed commands are
                // counted.
                this.AddCommandExecutionTelemetryEntry(config);

                return new JsResult<string> { Success = true, Data = result };
            }
            catch (ArgumentException e)
            {
                return new JsResult<string> { Success = false, Error = GetError(e) };
            }
            catch (InvalidOperationException e)
            {
                return new JsResult<string> { Success = false, Error = GetError(e) };
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return new JsResult<string> { Success = false, Error = GetError(e) };
            }
        }

        private static ErrorMessage GetError(Exception e)
        {
            Log.Warn(e);

            // Cases match subclasses too, e.g. ObjectDisposedException becomes PortError and
            // ArgumentOutOfRangeException becomes InvalidArgument. UnauthorizedAccessException and
            // TimeoutException are tested first, and unmatched types fall through to
            // ExecutionError.
            switch (e)
            {
                case UnauthorizedAccessException _:
                    return new ErrorMessage { Code = "AccessDenied", Message = "Access to the COM port was denied. The port may be in use by another application." };
                case TimeoutException _:
                    return new ErrorMessage { Code = "Timeout", Message = "The operation timed out while waiting for a response from the device." };
                case InvalidOperationException _:
                    return new ErrorMessage { Code = "PortError", Message = "The COM port is in an invalid state or has been closed." };
                case ArgumentException _:
                    return new ErrorMessage { Code = "InvalidArgument", Message = "Invalid COM port configuration." };
                case System.IO.IOException _:
                    return new ErrorMessage { Code = "IOError", Message = "An I/O error occurred while communicating with the device." };
                default:
                    return new ErrorMessage { Code = "ExecutionError", Message = "An unexpected error occurred while executing the command." };
            }
        }

        /// <summary>
        /// An empty command passes; only null commands and those longer than 4096 characters are
        /// rejected.
        /// </summary>
        private static ErrorMessage ValidateCommand(string command)
        {
            if (command == null)
            {
                return new ErrorMessage { Code = "InvalidCommand", Message = "Command cannot be null." };
            }

            if (command.Length > MaxCommandLength)
            {
                return new ErrorMessage { Code = "InvalidCommand", Message = $"Command exceeds maximum length of {MaxCommandLength} characters." };
            }

            return null;
        }

        /// <summary>
        /// Checks run in order and the first failure wins. A config with both a bad port and a bad
        /// baud rate reports only InvalidPortName.
        /// </summary>
        private static ErrorMessage ValidateComConfig(ComConfig config)
        {
            if (config == null)
            {
                return new ErrorMessage { Code = "InvalidComConfig", Message = "COM port configuration cannot be null." };
            }

            if (string.IsNullOrWhiteSpace(config.PortName))
            {
                return new ErrorMessage { Code = "InvalidPortName", Message = "Port name is required and cannot be empty." };
            }

            if (!ValidPortNamePattern.IsMatch(config.PortName))
            {
                return new ErrorMessage { Code = "InvalidPortName", Message = "Port name must be a valid COM port (e.g. COM1, COM12)." };
            }
           

            // Only positivity is checked; no particular set of rates is enforced here.
            if (config.BaudRate <= 0)
            {
                return new ErrorMessage { Code = "InvalidBaudRate", Message = "Baud rate must be a positive integer." };
            }

            // Both ends are inclusive: 0 and 300000 pass, while -1 and 300001 fail.
            if (config.ReadTimeoutMs < 0 || config.ReadTimeoutMs > MaxTimeoutMs)
            {
                return new ErrorMessage { Code = "InvalidReadTimeout", Message = $"Read timeout must be between 0 and {MaxTimeoutMs} milliseconds." };
            }

            if (config.WriteTimeoutMs < 0 || config.WriteTimeoutMs > MaxTimeoutMs)
            {
                return new ErrorMessage { Code = "InvalidWriteTimeout", Message = $"Write timeout must be between 0 and {MaxTimeoutMs} milliseconds." };
            }

            // An empty terminator passes; only null is rejected.
            if (config.LineTerminator == null)
            {
                return new ErrorMessage { Code = "InvalidLineTerminator", Message = "Line terminator cannot be null." };
            }

            return null;
        }

        /// <summary>
        /// Credits one execution to the device behind config.PortName. When the port is unknown,
        /// e.g. before any listing or after a flush cleared the device entries, the devices are
        /// listed and looked up again. If the lookup still fails, nothing is recorded. On that path
        /// a device gains a sighting from the listing, another from the explicit registration, and
        /// a third from the execution.
        /// </summary>
        private void AddCommandExecutionTelemetryEntry(ComConfig config)
        {
            var success = this.comDeviceTelemetryCollector.TryResolveDevice(config.PortName, out var deviceSeenInfo);

            if (!success)
            {
                // Data is null when the listing failed, and RegisterDevices then returns without
                // doing anything.
                var devices = this.GetUsbComDevices().Data;
                this.comDeviceTelemetryCollector.RegisterDevices(devices);
                _ = this.comDeviceTelemetryCollector.TryResolveDevice(config.PortName, out deviceSeenInfo);
            }

            if (deviceSeenInfo != null)
            {
                this.comDeviceTelemetryCollector.RegisterCommandExecution(deviceSeenInfo);
            }
        }
    }

    /// <summary>
    /// Maps each WMI result object to a dictionary of property name to string value, with null
    /// values stored as empty strings. Results are yielded one at a time, so the searcher stays
    /// open until the caller finishes or disposes the enumeration.
    /// </summary>
    public class WmiSearcher : IWmiSearcher
    {
        public IEnumerable<IReadOnlyDictionary<string, string>> FindAll(string queryString)
        {
            using (var searcher = new System.Management.ManagementObjectSearcher(queryString))
            {
                foreach (System.Management.ManagementBaseObject queryObj in searcher.Get())
                {
                    var record = new Dictionary<string, string>();
                    foreach (System.Management.PropertyData prop in queryObj.Properties)
                    {
                        record.Add(prop.Name, prop.Value?.ToString() ?? string.Empty);
                    }

                    yield return record;
                }
            }
        }
    }
}
