/*
 * Finds and opens one HID interface of a USB device, chosen by vendor ID, and offers write, read
 * and asynchronous receive over it. The static checks (isInterfaceAvailable and the two
 * isTargetInterfacePath overloads) test a device's paths for a wanted interface without opening
 * anything. The constructors pick a path through one of the GetDeviceInterface lookups, each of
 * which matches the path against a vendor/PID regex and a set of HID capability values, and then
 * open it. Connect must follow construction: it subscribes DataReceived to the device's report
 * event, after which each report is split into report ID and payload and handed to the
 * OnDataReceived subscribers, each on its own task. Write pads short buffers, and failed writes or
 * reads mark the target disconnected and raise OnConnectionLost; Disconnect, also reached from
 * Dispose and the finalizer, unsubscribes and closes the device.
 */
using System;
using System.Linq;
using HIDDeviceManager;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace WellaVan
{
    /// <summary>
    /// One instance owns one opened HIDInterface (_device) for one interface type. The constructor
    /// locates and opens the path, Connect starts report delivery, Write and Read talk to the
    /// device synchronously, and Disconnect or Dispose stops delivery and closes the handle.
    /// </summary>
    public class Welvonix_USB_Device : WelvonixDevice, IDisposable
    {
        /// <summary>
        /// Stays Unknown until a lookup helper returns a path; each lookup writes it only at the
        /// moment it returns a match, so a failed lookup leaves it Unknown.
        /// </summary>
        private eWELVONIX_USB_Device_TargetHardware _target = eWELVONIX_USB_Device_TargetHardware.Unknown;

        public eWELVONIX_USB_Device_TargetHardware Target_Hardware
        {
            get { return _target; }
        }
        /// <summary>
        /// The first constructor replaces this with the requested interface, or with IF_Command for
        /// any interface it has no case for; the second constructor always sets IF_Command.
        /// </summary>
        private eWELVONIX_USB_Device_TargetInterface _interfaceType = eWELVONIX_USB_Device_TargetInterface.IF_Command;
        public eWELVONIX_USB_Device_TargetInterface Target_IF_Type
        {
            get { return _interfaceType; }
        }
        /// <summary>
        /// Written only through SetBusy. Write waits for it to be false before sending, and Read
        /// sets it without waiting.
        /// </summary>
        private bool _isBusy = false;
        private bool disposed = false;
        /// <summary>
        /// Starts as an empty string rather than null. If the first constructor's PID/serial gate
        /// skips the lookup, the open is attempted with this empty path, while a lookup that finds
        /// nothing sets it to null and no open happens.
        /// </summary>
        private string _devicePath = "";
        /// <summary>
        /// The connected flag that callers see through IsConnected and that DataReceived checks. It
        /// is cleared on any write or read failure, while _isConnected below only tracks whether
        /// DataReceived is subscribed.
        /// </summary>
        private bool _isTargetConnected = false;
        /// <summary>
        /// Set once Connect has subscribed DataReceived and cleared by Disconnect, so a second
        /// Connect does not add a second subscription.
        /// </summary>
        private bool _isConnected = false;
        /// <summary>
        /// DataReceived dispatches only while both this and _isTargetConnected are true; Disconnect
        /// clears it under thisLock.
        /// </summary>
        private bool _rxEnabled = false;
        private HIDInterface _device;
        /// <summary>
        /// Held by DataReceived while it checks the flags and starts subscriber tasks, and by
        /// Disconnect while it tears the device down, so the two never interleave.
        /// </summary>
        private object thisLock = new object();
        private object _ConnectedStateLock = new object();
        private object setBusyLock = new object();

        /// <summary>
        /// Static, so capability reads in isTargetInterfacePath are serialized across all instances
        /// and threads, not just within one object.
        /// </summary>
        private static object isInterfaceAvailableLock = new object();
        private static object deviceReadWriteLock = new object();

        /// <summary>
        /// Checks one device path against one interface type, building the regex from VendorID
        /// itself; the pattern always includes the mi_ segment, so a path without an interface
        /// number never matches here. Vendors other than 0x2225 and 0x12CB return false before any
        /// capability read.
        /// </summary>
        private static bool isTargetInterfacePath(string devicePath, eWELVONIX_USB_Device_TargetInterface TargetInterface, ushort VendorID)
        {
            try
            {
                string matchString = "";
                if (VendorID == 0x2225)
                {
                    // Example: a path containing "vid_2225&pid_3210&mi_01" matches; \w{4} takes
                    // any four word characters for the PID and \d{2} exactly two digits for the
                    // interface number.
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (VendorID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return false;
                }

                HIDP_CAPS capabilities;
                // The capability read opens the path through HIDInterface, so it is done under the
                // shared static lock; the regex test that follows needs no lock.
                lock (isInterfaceAvailableLock)
                {
                    capabilities = HIDInterface.getTargetCapabilities(devicePath);
                }

                // Each case first compares the capability values that set that interface apart,
                // then confirms the vendor pattern in the path; both must hold for true, and a
                // case that fails falls through to the false at the end.
                switch (TargetInterface)
                {
                    case eWELVONIX_USB_Device_TargetInterface.IF_GameControl:
                        // This overload accepts only Usage 0x04 for the game-control case, where
                        // the second overload also accepts 0x05.
                        if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x04)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_Generic_Report:
                        // This case matches the path against a fixed 0x2225 pattern instead of
                        // matchString, so a path from vendor 0x12CB never qualifies as a generic
                        // report interface.
                        if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 8 && capabilities.OutputReportByteLength == 8 && capabilities.NumberInputDataIndices == 448)
                        {
                            Match m = Regex.Match(devicePath, "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}", RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_IO_Control:
                        if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 5 && capabilities.OutputReportByteLength == 5 && capabilities.NumberInputDataIndices == 32)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_Command:
                        // The command interface is recognised by usage page 0xFFFF and 65-byte
                        // input and output reports; Usage is not compared, so any usage on that
                        // page qualifies.
                        if (capabilities.UsagePage == 0xFFFF && capabilities.InputReportByteLength == 65 && capabilities.OutputReportByteLength == 65)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_LED_Control:
                        if (capabilities.UsagePage == 0x0008 && capabilities.Usage == 0x4B && capabilities.InputReportByteLength == 0 && capabilities.OutputReportByteLength == 3)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_ButtonControl:
                        if (capabilities.UsagePage == 0x0009 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 5)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_LED_Status:
                        if (capabilities.UsagePage == 0x0008 && capabilities.Usage == 0x004B && capabilities.InputReportByteLength == 5 && capabilities.OutputReportByteLength == 5)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    default:
                        // An interface type with no case here is never reported as present.
                        return false;
                }
            }
            catch (Exception)
            {
                // Any exception, from opening the path for capabilities or from the regex, is
                // turned into false, so a path that cannot be opened simply counts as not
                // matching.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same checks as the overload above, but the caller supplies the pattern, which lets
        /// isInterfaceAvailable drop the mi_ segment for single-interface devices. Two cases here
        /// accept more than the other overload: game control also takes Usage 0x05, and LED control
        /// takes three report-length combinations.
        /// </summary>
        private static bool isTargetInterfacePath(string devicePath, eWELVONIX_USB_Device_TargetInterface TargetInterface, ushort VendorID, string matchString)
        {
            try
            {
                HIDP_CAPS capabilities;
                lock (isInterfaceAvailableLock)
                {
                    capabilities = HIDInterface.getTargetCapabilities(devicePath);
                }

                switch (TargetInterface)
                {
                    case eWELVONIX_USB_Device_TargetInterface.IF_GameControl:
                        // Usage 0x04 or 0x05 both pass, matching what
                        // GetDeviceInterfaceSTM32_GameController accepts when the device is later
                        // opened.
                        if (capabilities.UsagePage == 0x0001 && (capabilities.Usage == 0x04 || capabilities.Usage == 0x05))
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_Generic_Report:
                        if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 8 && capabilities.OutputReportByteLength == 8 && capabilities.NumberInputDataIndices == 448)
                        {
                            // As in the other overload, this case ignores the supplied matchString
                            // and uses the fixed 0x2225 pattern with mi_, so for a
                            // single-interface device the path must still carry an mi_ segment to
                            // match.
                            Match m = Regex.Match(devicePath, "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}", RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_IO_Control:
                        if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 5 && capabilities.OutputReportByteLength == 5 && capabilities.NumberInputDataIndices == 32)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_Command:
                        if (capabilities.UsagePage == 0xFFFF && capabilities.InputReportByteLength == 65 && capabilities.OutputReportByteLength == 65)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_LED_Control:
                        if (capabilities.UsagePage == 0x0008 && capabilities.Usage == 0x4B)
                        {
                            // Accepted pairs (input, output) are (0, 3), (0, 5) and (3, 3); for
                            // example input 0 and output 5 passes, while input 3 and output 5 does
                            // not.
                            if (((capabilities.InputReportByteLength == 0 && (capabilities.OutputReportByteLength == 3 || capabilities.OutputReportByteLength == 5)) || (capabilities.InputReportByteLength == 3 && capabilities.OutputReportByteLength == 3)))
                            {
                                Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                                if (m.Success)
                                {
                                    return true;
                                }
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_ButtonControl:
                        if (capabilities.UsagePage == 0x0009 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 5)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_LED_Status:
                        if (capabilities.UsagePage == 0x0008 && capabilities.Usage == 0x004B && capabilities.InputReportByteLength == 5 && capabilities.OutputReportByteLength == 5)
                        {
                            Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                return true;
                            }
                        }
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reports whether any path of the device exposes the wanted interface. It builds one
        /// pattern for the whole device, tries each listed interface path in order and stops at the
        /// first hit, and then falls back to the device's own path. Unknown vendors return false
        /// without touching any path.
        /// </summary>
        public static bool isInterfaceAvailable(HIDInterfaceDetails USBInterface, eWELVONIX_USB_Device_TargetInterface TargetInterface)
        {
            bool isAvailable = false;
            string matchString = "";
            // With exactly one interface path the pattern leaves out mi_, because such paths need
            // not carry an interface number; with zero or several paths the mi_ form is used.
            if (USBInterface.interfacePaths.Count == 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return false;
                }
            }

            // The Count check only guards the loop; an empty list skips straight to the devicePath
            // fallback below.
            if (USBInterface.interfacePaths.Count > 0)
            {
                foreach (string devicePath in USBInterface.interfacePaths)
                {
                    isAvailable = isTargetInterfacePath(devicePath, TargetInterface, USBInterface.VID, matchString);
                    if (isAvailable == true)
                    {
                        break;
                    }
                }
            }

            // Example: a device with no matching interface path but a non-empty devicePath is
            // checked once more against that single path with the same pattern.
            if (isAvailable == false)
            {
                if (!String.IsNullOrEmpty(USBInterface.devicePath))
                {
                    isAvailable = isTargetInterfacePath(USBInterface.devicePath, TargetInterface, USBInterface.VID, matchString);
                }
            }
            return isAvailable;
        }

        /// <summary>
        /// Opens a chosen interface on a vendor 0x2225 device; any other vendor throws straight
        /// away. Apart from game control, each interface case runs its lookup only when the serial
        /// number is longer than 10 characters or the PID lies in 0x3200..0x32FF (for example
        /// 0x3210 passes, 0x3300 does not). LED control also accepts PID 0x1D00, and game control
        /// requires the long serial.
        /// </summary>
        public Welvonix_USB_Device(HIDInterfaceDetails USBInterface, eWELVONIX_USB_Device_TargetInterface TargetInterface)
        {
            if (USBInterface.VID == 0x2225)
            {
                // Stored before the switch so the chosen interface is kept even when the lookup
                // below is skipped or finds nothing.
                _interfaceType = TargetInterface;                
                switch (TargetInterface)
                {
                    case eWELVONIX_USB_Device_TargetInterface.IF_GameControl:
                        if ((USBInterface.serialNumber.Length > 10))
                            _devicePath = GetDeviceInterfaceSTM32_GameController(USBInterface);
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_IO_Control:
                        if ((USBInterface.serialNumber.Length > 10) || (USBInterface.PID > 0x31FF && USBInterface.PID < 0x3300))
                            _devicePath = GetDeviceInterfaceSTM32_IO_Control(USBInterface);
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_Generic_Report:
                        if ((USBInterface.serialNumber.Length > 10) || (USBInterface.PID > 0x31FF && USBInterface.PID < 0x3300))
                            _devicePath = GetDeviceInterfaceSTM32_Generic_Report(USBInterface);
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_LED_Control:
                        if ((USBInterface.serialNumber.Length > 10 || (USBInterface.PID > 0x31FF && USBInterface.PID < 0x3300)) || (USBInterface.PID == 0x1D00))
                            _devicePath = GetDeviceInterfaceSTM32_LED_Control(USBInterface);                        
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_ButtonControl:
                        if ((USBInterface.serialNumber.Length > 10) || (USBInterface.PID > 0x31FF && USBInterface.PID < 0x3300))
                            _devicePath = GetDeviceInterfaceSTM32_Button_Control(USBInterface);
                        break;
                    case eWELVONIX_USB_Device_TargetInterface.IF_LED_Status:
                        if ((USBInterface.serialNumber.Length > 10) || (USBInterface.PID > 0x31FF && USBInterface.PID < 0x3300))
                            _devicePath = GetDeviceInterfaceSTM32_LED_Status(USBInterface);
                        break;
                    default:
                        // Any requested interface without its own case, IF_Command included, is
                        // opened as the command interface; a serial longer than 10 characters
                        // selects the lookup that records the STM32 member, otherwise
                        // GetDeviceIOInterface, which records the ATMega member.
                        _interfaceType = eWELVONIX_USB_Device_TargetInterface.IF_Command;
                        if (USBInterface.serialNumber.Length > 10)
                            _devicePath = GetDeviceInterfaceSTM32(USBInterface);
                        else
                            _devicePath = GetDeviceIOInterface(USBInterface);
                        break;
                }
                // A lookup that found nothing leaves _devicePath null; the constructor then
                // returns with _device still null, and Connect later returns false instead of
                // throwing.
                if (this._devicePath != null)
                {
                    try
                    {
                        // The serial number and configuration from the enumeration details are
                        // copied onto the opened device's productInfo, which DeviceInfo later
                        // exposes.
                        _device = new HIDInterface(_devicePath, true);
                        _device.productInfo.serialNumber = USBInterface.serialNumber;
                        _device.productInfo.configuration = USBInterface.configuration;
                        _rxEnabled = true;
                    }
                    catch (Exception)
                    {
                        // Any failure while opening or filling productInfo is replaced by this
                        // generic exception, so the caller does not receive the underlying error.
                        throw new Exception("No WELVONIX Device!");
                    }
                    // An open that succeeds but reports the device as not connected is treated the
                    // same as a failed open.
                    if (!_device.deviceConnected)
                        throw new Exception("No WELVONIX Device!");
                }
            }
            else
            {
                throw new Exception("No WELVONIX Device!");
            }
        }

        /// <summary>
        /// Opens the command interface on a device from either known vendor, choosing between the
        /// two command lookups by serial-number length alone, with no PID gate.
        /// </summary>
        public Welvonix_USB_Device(HIDInterfaceDetails USBInterface)
        {
            if (USBInterface.VID == 0x2225 || USBInterface.VID == 0x12CB)
            {
                _interfaceType = eWELVONIX_USB_Device_TargetInterface.IF_Command;
                // Capability reads inside the lookups sit outside the try, so a failure there
                // leaves the constructor as the original exception rather than "No WELVONIX
                // Device!".
                if (USBInterface.serialNumber.Length > 10)
                    _devicePath = GetDeviceInterfaceSTM32(USBInterface);
                else
                    _devicePath = GetDeviceIOInterface(USBInterface);

                if (this._devicePath != null)
                {
                    try
                    {
                        // Same open sequence as the other constructor: the path is opened, the
                        // enumeration's serial number and configuration are copied onto
                        // productInfo, and receive is enabled.
                        _device = new HIDInterface(_devicePath, true);
                        _device.productInfo.serialNumber = USBInterface.serialNumber;
                        _device.productInfo.configuration = USBInterface.configuration;
                        _rxEnabled = true;
                    }
                    catch (Exception)
                    {
                        throw new Exception("No WELVONIX Device!");
                    }
                    if (!_device.deviceConnected)
                        throw new Exception("No WELVONIX Device!");
                }
            }
            else
            {
                throw new Exception("No WELVONIX Device!");
            }
        }

        /// <summary>
        /// Command-interface lookup for devices with short serial numbers. It returns the first
        /// path with usage page 0xFFFF and 65-byte reports whose text matches the vendor pattern,
        /// recording ATMega as the target hardware; no match returns null. An unknown vendor
        /// returns the empty pattern string, which the constructors treat as a path, but neither
        /// constructor reaches this lookup with such a vendor.
        /// </summary>
        private string GetDeviceIOInterface(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            // Here the mi_ form is chosen only for more than one path; with zero paths the loop
            // does not run, so the choice for that case makes no difference.
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                // Unlike isTargetInterfacePath, this capability read is neither locked nor wrapped
                // in a try, so an exception here escapes the constructor as it is.
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);
                Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);

                if (capabilities.UsagePage == 0xFFFF && capabilities.InputReportByteLength == 65 && capabilities.OutputReportByteLength == 65)
                {
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.ATMEL_ATMega;
                        return devicePath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same capability signature and pattern rules as GetDeviceIOInterface; the two differ only
        /// in the target hardware they record. The constructors pick this one when the serial
        /// number is longer than 10 characters, for example a 12-character serial.
        /// </summary>
        private string GetDeviceInterfaceSTM32(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0xFFFF && capabilities.InputReportByteLength == 65 && capabilities.OutputReportByteLength == 65)
                {
                    Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                        return devicePath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first path whose capabilities use page 0x0001 with Usage 4 or 5 and whose
        /// text matches the vendor pattern, recording the STM32 target; null when none does.
        /// </summary>
        private string GetDeviceInterfaceSTM32_GameController(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0x0001 && (capabilities.Usage == 0x0004 || capabilities.Usage == 0x0005))
                {
                    Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                        return devicePath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches page 0x0001, Usage 0, 5-byte input and output reports and exactly 32 input data
        /// indices; all five values must agree, so a 5-byte interface with another index count is
        /// skipped.
        /// </summary>
        private string GetDeviceInterfaceSTM32_IO_Control(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }
            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 5 && capabilities.OutputReportByteLength == 5 && capabilities.NumberInputDataIndices == 32)
                {

                    Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                        return devicePath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Page 0x0008, Usage 0x4B, with report lengths (input, output) of (0, 3), (0, 5) or (3,
        /// 3), the same set the second isTargetInterfacePath accepts; for example (0, 5) is
        /// accepted here but not by the first overload.
        /// </summary>
        private string GetDeviceInterfaceSTM32_LED_Control(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0x0008 && capabilities.Usage == 0x4B)
                {

                    if (((capabilities.InputReportByteLength == 0 && (capabilities.OutputReportByteLength == 3 || capabilities.OutputReportByteLength == 5)) || (capabilities.InputReportByteLength == 3 && capabilities.OutputReportByteLength == 3)))
                    {
                        Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                            return devicePath;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only page 0x0009, Usage 0 and a 5-byte input report are required; the output report
        /// length is not compared.
        /// </summary>
        private string GetDeviceInterfaceSTM32_Button_Control(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0x0009 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 5)
                {
                    Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                        return devicePath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Shares page 0x0008 and Usage 0x4B with LED control but needs 5-byte input and output
        /// reports, which none of the LED control combinations allow, so each path is taken by at
        /// most one of the two lookups.
        /// </summary>
        private string GetDeviceInterfaceSTM32_LED_Status(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0x0008 && capabilities.Usage == 0x004B && capabilities.InputReportByteLength == 5 && capabilities.OutputReportByteLength == 5)
                {
                    Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                        return devicePath;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Page 0x0001, Usage 0, 8-byte reports and 448 input data indices; unlike the
        /// isTargetInterfacePath checks for this case, it uses the count-dependent matchString, so
        /// a single-path device without mi_ can still match.
        /// </summary>
        private string GetDeviceInterfaceSTM32_Generic_Report(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                HIDP_CAPS capabilities = HIDInterface.getTargetCapabilities(devicePath);

                if (capabilities.UsagePage == 0x0001 && capabilities.Usage == 0x0000 && capabilities.InputReportByteLength == 8 && capabilities.OutputReportByteLength == 8 && capabilities.NumberInputDataIndices == 448)
                {
                    Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                        return devicePath;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Picks the first interface path whose text matches the vendor pattern, reading no
        /// capabilities, and records the STM32 target; null when no path matches.
        /// </summary>
        private string GetDeviceInterfaceSTM32Bootloader(HIDInterfaceDetails USBInterface)
        {
            string matchString = "";
            if (USBInterface.interfacePaths.Count > 1)
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}\\&mi_\\d{2}";
                }
                else
                {
                    return matchString;
                }
            }
            else
            {
                if (USBInterface.VID == 0x2225)
                {
                    matchString = "vid_2225\\&pid_\\w{4}";
                }
                else if (USBInterface.VID == 0x12CB)
                {
                    matchString = "vid_12cb\\&pid_\\w{4}";
                }
                else
                {
                    return matchString;
                }
            }

            foreach (string devicePath in USBInterface.interfacePaths)
            {
                Match m = Regex.Match(devicePath, matchString, RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    _target = eWELVONIX_USB_Device_TargetHardware.STM32;
                    return devicePath;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when the target is now marked connected, either by a first successful
        /// subscription or by a repeat call on an already subscribed device.
        /// </summary>
        public override bool Connect()
        {
            if (_isConnected == false)
            {
                if (_device != null && _device.deviceConnected)
                {
                    // The connected flag is set before subscribing, so the first report delivered
                    // already passes the check in DataReceived. Connect returns false when no
                    // device is open.
                    SetConnectionState(true);
                    _device.dataReceived += new HIDInterface.dataReceivedEvent(DataReceived);
                    _rxEnabled = true;
                    _isConnected = true;
                    // Clears any busy state left from before the connection, so the first Write
                    // does not wait.
                    SetBusy(false);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // A repeated Connect (Update after a failed write) marks the target connected
                // again without subscribing twice.
                SetConnectionState(true);
            }
            return true;
        }

        /// <summary>
        /// Unsubscribes from reports, clears every flag and closes the device, leaving _device set.
        /// A later Connect skips the open check only through _device.deviceConnected, which this
        /// object does not change.
        /// </summary>
        public override bool Disconnect()
        {
            lock (thisLock)
            {
                if (_device != null)
                {
                    // Clearing the flag under thisLock means a running DataReceived dispatches its
                    // report first. Any later one sees the target disconnected and raises no events.
                    // Disconnect returns true even when no device was opened.
                    SetConnectionState(false);
                    SetBusy(false);
                    // Removal works with a new delegate instance because delegates compare equal
                    // when they bind the same method on the same target.
                    _device.dataReceived -= new HIDInterface.dataReceivedEvent(DataReceived);
                    _rxEnabled = false;
                    _isConnected = false;
                    _device.close();
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the flag under its own lock; IsConnected reads it without taking that lock.
        /// </summary>
        private void SetConnectionState(bool isConnectedState)
        {
            lock (_ConnectedStateLock)
            {
                _isTargetConnected = isConnectedState;
            }
        }

        public override bool IsConnected
        {
            get { return _isTargetConnected; }
        }

        /// <summary>
        /// Raised when a Write or Read fails and when building a subscriber's event data throws in
        /// DataReceived.
        /// </summary>
        public override event OnConnectionLostEventHandler OnConnectionLost;

        /// <summary>
        /// Copies the list to an array and goes through the byte[] overload, so the busy wait,
        /// padding and events are the same.
        /// </summary>
        public override void Write(List<byte> Data)
        {
            Write(Data.ToArray());
        }

        /// <summary>
        /// Sends one output report. It polls IsBusy every millisecond until clear, marks busy,
        /// writes, and clears busy in the finally block whether or not the write failed; OnDataSend
        /// is raised only after a write that did not throw.
        /// </summary>
        public void Write(byte[] Data)
        {
            while (IsBusy)
            {
                System.Threading.Thread.Sleep(1);
            }
            SetBusy(true);

            try
            {
                // Buffers shorter than the output report length minus one are zero-padded to that
                // size. Example: with OutputReportByteLength 65, a 10-byte Data becomes a 64-byte
                // array with 54 trailing zeros, while Data of 64 bytes or more is passed
                // unchanged.
                if (Data.Length < (_device.capabilities.OutputReportByteLength - 1))
                {
                    byte[] ok = new byte[_device.capabilities.OutputReportByteLength - 1];

                    Array.Copy(Data, ok, Data.Length);

                    _device.write(ok);
                }
                else
                {
                    _device.write(Data);
                }
            }
            catch (Exception ex)
            {
                // A failed write marks the target disconnected and raises OnConnectionLost before
                // rethrowing; the finally block still clears busy afterwards.
                SetConnectionState(false);
                OnConnectionLost?.Invoke(this);
                throw ex;
            }
            finally
            {
                SetBusy(false);
            }

            // Subscribers get the caller's original array, not the padded copy that was written.
            OnDataSend?.Invoke(this, new DataEventArgs(Data));
        }

        /// <summary>
        /// Reads one report synchronously. Busy is set for the call without waiting for a running
        /// Write, and a null result from the device becomes an empty list rather than null.
        /// </summary>
        public override List<byte> Read()
        {
            SetBusy(true);
            byte[] iData = null;
            try
            {
                iData = _device.read();
            }
            catch (Exception ex)
            {
                // Same failure handling as Write: disconnected flag cleared, OnConnectionLost
                // raised, exception rethrown, busy cleared in finally.
                SetConnectionState(false);
                OnConnectionLost?.Invoke(this);
                throw ex;
            }
            finally
            {
                SetBusy(false);
            }

            if (iData != null)
            {
                return iData.ToList();
            }
            else
            {
                return new List<byte>();
            }
        }

        /// <summary>
        /// Receives each incoming report as a report ID and a payload; see DataReceived for how the
        /// split is made.
        /// </summary>
        public override event OnDataReceivedEventHandler OnDataReceived;
        /// <summary>
        /// Handler for the device's report event. While connected and enabled, it splits each
        /// report into its first byte and the remaining bytes, for example a 65-byte report into ID
        /// Data[0] and a 64-byte payload, builds a fresh copy for each subscriber and starts one
        /// task per subscriber, then waits for all of them outside the lock.
        /// </summary>
        private void DataReceived(byte[] Data)
        {
            // a list of the multicast tasks
            List<Task> tasks = new List<Task>();
            lock (thisLock)
            {
                // Reports arriving before Connect or after Disconnect are dropped here without
                // raising any event.
                if (_isTargetConnected && _rxEnabled)
                {
                    try
                    {
                        if (OnDataReceived != null)
                        {
                            foreach (OnDataReceivedEventHandler yourEvent in OnDataReceived.GetInvocationList().Cast<OnDataReceivedEventHandler>())
                            {
                                try
                                {
                                    // An empty Data array would give a length of -1; the
                                    // allocation then throws, the inner catch raises
                                    // OnConnectionLost and rethrows, and the outer catch returns
                                    // without waiting for tasks already started.
                                    byte[] trimData = new byte[Data.Length - 1];
                                    Array.Copy(Data, 1, trimData, 0, Data.Length - 1);
                                    DataEventArgs parameter = new DataEventArgs(Data[0], trimData);

                                    // iterate all the subscribers
                                    if (yourEvent != null)
                                        // add their corresponding tasks to the list
                                        // (that way, they all run concurrently)
                                        tasks.Add(Task.Factory.StartNew(() =>
                                        {
                                            try
                                            {
                                                // DynamicInvoke calls through reflection; any
                                                // exception a subscriber throws is swallowed inside
                                                // its task, so one failing subscriber neither stops
                                                // the others nor reaches the device thread.
                                                yourEvent.DynamicInvoke(this, parameter);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }));
                                }
                                catch (Exception ex)
                                {
                                    OnConnectionLost?.Invoke(this);
                                    throw ex;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Leaving here skips Task.WaitAll, so subscriber tasks started before the
                        // failure keep running unobserved.
                        return;
                    }
                }
            }

            // Subscriber tasks are awaited after thisLock is released, so a subscriber may call
            // Disconnect while handling a report.
            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Raised by Write after a successful send, carrying the unpadded data.
        /// </summary>
        public override event OnDataSendEventHandler OnDataSend;

        /// <summary>
        /// Reads and replaces the opened device's productInfo, so it needs _device to be set;
        /// before a successful open or after Dispose it throws NullReferenceException.
        /// </summary>
        public HIDInterfaceDetails DeviceInfo
        {
            get
            {
                return _device.productInfo;
            }
            set
            {
                _device.productInfo = value;
            }
        }

        /// <summary>
        /// Reflects the last SetBusy call; Write and Read set it for their duration, and Connect,
        /// Disconnect and Dispose clear it.
        /// </summary>
        public override bool IsBusy
        {
            get { return _isBusy; }
        }

        /// <summary>
        /// The comparison and branches come down to assigning BusyState to _isBusy under
        /// setBusyLock; calling it with the current value changes nothing.
        /// </summary>
        private void SetBusy(bool BusyState)
        {
            lock (setBusyLock)
            {
                if (BusyState != _isBusy)
                {
                    if (BusyState == true)
                    {
                        _isBusy = true;
                    }
                    else
                    {
                        _isBusy = false;
                    }
                }
            }
        }
        /// <summary>
        /// Runs the shared cleanup once and removes this object from finalization, so the finalizer
        /// does not disconnect a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Guarded by the disposed flag so repeat calls do nothing. Cleanup clears busy,
        /// disconnects an opened device and drops the reference, swallowing any exception so
        /// disposal always completes and sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    SetBusy(false);
                    if (_device != null)
                    {
                        Disconnect();
                    }
                    _device = null;
                }
                catch (Exception)
                {
                }

                if (disposing)
                {
                }
                disposed = true;
            }
        }
        /// <summary>
        /// Runs only when Dispose was never called, and still goes through Disconnect to
        /// unsubscribe and close the device if one is open.
        /// </summary>
        ~Welvonix_USB_Device()
        {
            Dispose(false);
        }
    }
}
