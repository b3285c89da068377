/*
 * Gives web content access to serial ports. GetUsbComDevices lists USB COM devices found through a
 * WMI query, and Execute sends a command to a port and returns the one-line reply. Both return a
 * JsResult carrying a code and message on failure instead of throwing. Execute validates the
 * command and the port settings before touching the port, and after a successful exchange it
 * counts the execution against the device in the COM telemetry collector. Each successful listing
 * registers the listed devices as sightings.
 */
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Common;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering;
using Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.Telemetering.Private;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Telemetering;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;
using Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

namespace Client.Common.UI.Controls.Web.Private.Behaviors.JavascriptObjects.UsbBridge
{
    internal class UsbBridge
    {
        /// <summary>
        /// Commands of up to 4096 characters are accepted, and one of 4097 is rejected before the
        /// port is opened.
        /// </summary>
        private const int MaxCommandLength = 4096;

        /// <summary>
        /// Matches COM plus one to three digits in any letter case, with nothing around it: 'com7'
        /// and 'COM123' pass, while 'COM1234' and 'COM 3' fail.
        /// </summary>
        private static readonly Regex ValidPortNamePattern = new(@"^COM\d{1,3}$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Five minutes is 300000 ms, and both timeouts must lie between 0 and this value
        /// inclusive.
        /// </summary>
        private static readonly int MaxTimeoutMs = (int)TimeSpan.FromMinutes(5).TotalMilliseconds;

        /// <summary>
        /// Lists only ports whose ConfigManagerErrorCode is 0. GetUsbComDevices requires DeviceID
        /// on each row and stores it as the port name.
        /// </summary>
        private static readonly string WmiQuery = "SELECT Description, DeviceID, Name, PNPDeviceID FROM Win32_SerialPort WHERE ConfigManagerErrorCode = 0";

        private readonly IWmiSearcher wmiSearcher;

        private readonly ISerialPortHandler serialPortHandler;

        private readonly IComDeviceTelemetryCollector comDeviceTelemetryCollector;

        public UsbBridge(IWmiSearcher wmiSearcher, ISerialPortHandler serialPortHandler, IComDeviceTelemetryCollector comDeviceTelemetryCollector)
        {
            this.wmiSearcher = wmiSearcher;
            this.serialPortHandler = serialPortHandler;
            this.comDeviceTelemetryCollector = comDeviceTelemetryCollector;
        }

        /// <summary>
        /// Writes the specified command to the serial port and reads a line of text in response.
        /// </summary>
        /// <param name="command">The command to write to the serial port.</param>
        /// <param name="config">The COM port configuration.</param>
        /// <returns>Response from the serial port.</returns>
        [JsBridgeMethod(Permission = "CanAccessIO")]
        public JsResult<string> Execute(string command, ComConfig config)
        {
            // Command checks run before config checks, so a request with a null command and a null
            // config reports InvalidCommand.
            ErrorMessage? commandError = ValidateCommand(command);

            if (commandError != null)
            {
                return new()
                {
                    Success = false,
                    Error = commandError
                };
            }

            ErrorMessage? configError = ValidateComConfig(config);

            if (configError != null)
            {
                return new()
                {
                    Success = false,
                    Error = configError
                };
            }

            try
            {
                // Telemetry is recorded only after the write and read succeed, so a timeout or
                // port error returns before the execution is counted.
                string response = serialPortHandler.WriteReadLine(command, config);
                AddCommandExecutionTelemetryEntry(config);

                return new()
                {
                    Success = true,
                    Data = response
                };
            }
            catch (ArgumentException e)
            {
                return new()
                {
                    Success = false,
                    Error = GetError(e)
                };
            }
            catch (InvalidOperationException e)
            {
                return new()
                {
                    Success = false,
                    Error = GetError(e)
                };
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Other exceptions are handled only when IsNotFatal returns true, and the rest
                // propagate to the caller.
                return new()
                {
                    Success = false,
                    Error = GetError(e)
                };
            }
        }

        [JsBridgeMethod(Permission = "CanAccessIO")]
        public JsResult<List<ComDevice>> GetUsbComDevices()
        {
            try
            {
                List<ComDevice> comDevices = new();

                // FindAll yields rows lazily, so the WMI query runs inside this try and a failure
                // there is reported as DiscoveryError. Rows without DeviceID are skipped, and
                // other missing columns become empty strings.
                foreach (IReadOnlyDictionary<string, string> kvp in wmiSearcher.FindAll(WmiQuery))
                {
                    if (kvp.ContainsKey(key: "DeviceID"))
                    {
                        string value;

                        comDevices.Add(new ComDevice()
                        {
                            Description = kvp.TryGetValue(key: "Description", out value) ? value : string.Empty,
                            PortName = kvp.TryGetValue(key: "DeviceID", out value) ? value : string.Empty,
                            Name = kvp.TryGetValue(key: "Name", out value) ? value : string.Empty,
                            PnpDeviceId = kvp.TryGetValue(key: "PNPDeviceID", out value) ? value : string.Empty,
                        });
                    }
                }

                // Each successful listing counts as one sighting of every listed device that has a
                // Plug and Play id.
                comDeviceTelemetryCollector.RegisterDevices(comDevices);

                return new()
                {
                    Success = true,
                    Data = comDevices
                };
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // On failure Data stays null, and AddCommandExecutionTelemetryEntry relies on
                // RegisterDevices ignoring a null list.
                Log.Warn(e);

                return new()
                {
                    Success = false,
                    Error = new()
                    {
                        Code = "DiscoveryError",
                        Message = "Unable to enumerate USB COM devices."
                    }
                };
            }
        }

        #region Private

        /// <summary>
        /// Logs the exception, then maps it to a fixed code and message for web content, so the
        /// exception text is not passed on. Cases are tested top down, so subclasses land on their
        /// parent's case: an ObjectDisposedException gives PortError and an
        /// ArgumentOutOfRangeException gives InvalidArgument. The result is never null.
        /// </summary>
        private static ErrorMessage? GetError(Exception e)
        {
            Log.Warn(e);

            return e switch
            {
                UnauthorizedAccessException _ => new ErrorMessage
                {
                    Code = "AccessDenied",
                    Message = "Access to the COM port was denied. The port may be in use by another application."
                },
                TimeoutException _ => new ErrorMessage
                {
                    Code = "Timeout",
                    Message = "The operation timed out while waiting for a response from the device."
                },
                InvalidOperationException _ => new ErrorMessage
                {
                    Code = "PortError",
                    Message = "The COM port is in an invalid state or has been closed."
                },
                ArgumentException _ => new ErrorMessage
                {
                    Code = "InvalidArgument",
                    Message = "Invalid COM port configuration."
                },
                IOException _ => new ErrorMessage
                {
                    Code = "IOError",
                    Message = "An I/O error occurred while communicating with the device."
                },
                _ => new ErrorMessage
                {
                    Code = "ExecutionError",
                    Message = "An unexpected error occurred while executing the command."
                }
            };
        }

        /// <summary>
        /// Returns the first broken rule in the order below, or null when the config can be used. A
        /// zero timeout passes, and an empty line terminator passes because only null is rejected.
        /// </summary>
        private static ErrorMessage? ValidateComConfig(ComConfig config)
        {
            if (config == null)
            {
                return new ErrorMessage
                {
                    Code = "InvalidComConfig",
                    Message = "COM port configuration cannot be null."
                };
            }

            if (string.IsNullOrWhiteSpace(config.PortName))
            {
                return new ErrorMessage
                {
                    Code = "InvalidPortName",
                    Message = "Port name is required and cannot be empty."
                };
            }

            // PortName is not trimmed, so ' COM3' fails here even though the collector would
            // normalize it.
            if (!ValidPortNamePattern.IsMatch(config.PortName))
            {
                return new ErrorMessage
                {
                    Code = "InvalidPortName",
                    Message = "Port name must be a valid COM port (e.g. COM1, COM12)."
                };
            }

            if (config.BaudRate <= 0)
            {
                return new ErrorMessage
                {
                    Code = "InvalidBaudRate",
                    Message = "Baud rate must be a positive integer."
                };
            }

            if (config.ReadTimeoutMs < 0 || config.ReadTimeoutMs > MaxTimeoutMs)
            {
                return new ErrorMessage
                {
                    Code = "InvalidReadTimeout",
                    Message = $"Read timeout must be between 0 and {MaxTimeoutMs} milliseconds."
                };
            }

            if (config.WriteTimeoutMs < 0 || config.WriteTimeoutMs > MaxTimeoutMs)
            {
                return new ErrorMessage
                {
                    Code = "InvalidWriteTimeout",
                    Message = $"Write timeout must be between 0 and {MaxTimeoutMs} milliseconds."
                };
            }

            if (config.LineTerminator == null)
            {
                return new ErrorMessage
                {
                    Code = "InvalidLineTerminator",
                    Message = "Line terminator cannot be null."
                };
            }

            return null;
        }

        /// <summary>
        /// An empty command passes, because only null and lengths over MaxCommandLength are
        /// rejected.
        /// </summary>
        private static ErrorMessage? ValidateCommand(string command)
        {
            if (command == null)
            {
                return new ErrorMessage
                {
                    Code = "InvalidCommand",
                    Message = "Command cannot be null."
                };
            }

            if (command.Length > MaxCommandLength)
            {
                return new ErrorMessage
                {
                    Code = "InvalidCommand",
                    Message = $"Command exceeds maximum length of {MaxCommandLength} characters."
                };
            }

            return null;
        }

        /// <summary>
        /// Resolves the port to a known device. When the lookup misses, it lists devices again,
        /// registers them and retries once, and if the port still can't be resolved nothing is
        /// counted.
        /// </summary>
        private void AddCommandExecutionTelemetryEntry(ComConfig config)
        {
            if (!comDeviceTelemetryCollector.TryResolveDevice(config.PortName, out ComDeviceSeenInfo? info))
            {
                // If listing fails, Data is null and RegisterDevices returns at once, so the retry
                // also misses.
                List<ComDevice> devices = GetUsbComDevices().Data!;
                comDeviceTelemetryCollector.RegisterDevices(devices);
                comDeviceTelemetryCollector.TryResolveDevice(config.PortName, out info);
            }

            if (info != null)
            {
                comDeviceTelemetryCollector.RegisterCommandExecution(info);
            }
        }

        #endregion
    }
}
