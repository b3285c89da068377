using System;
using System.Runtime.InteropServices;

namespace WellaVan
{
	/// <summary>
	/// COM clients bind by this GUID and by member order. Changing either breaks early-bound
	/// callers.
	/// </summary>
	[Guid("9B5A7DB1-F3D2-45C9-94B4-A3D843B28DE0")]
	[ComVisible(true)]
	public interface IHIDInterfaceClass
	{
		/// <summary>
		/// Retrieves the capabilities of the current interface (pipe)
		/// </summary>
		/// <returns>A `HIDP_CAPS` structure</returns>
		HIDP_CAPS getCapabilities();

		/// <summary>
		/// Retrieves information about the current interface (pipe)
		/// </summary>
		/// <returns></returns>
		HIDInterfaceDetails getInterfaceInfo();

		/// <summary>
		/// Reads data from the current interface (pipe).<br />
		/// Not to be confused with the blocking `Read()` method for input data polling<br />
		/// !Will throw an exception if no data is available!
		/// </summary>
		/// <returns>A `byte` array with report data bytes</returns>
		byte[] ReadData();

		/// <summary>
		/// Immediately checks if the current device is still connected!
		/// </summary>
		/// <returns>True if device is connected</returns>
		bool isDeviceConnected();

		/// <summary>
		/// Enumerates and returns all matching detected devices
		/// </summary>
		/// <returns>A `HIDInterfaceDetails` array of matching detected devices</returns>
		HIDInterfaceDetails[] GetConnectedDevices();

		/// <summary>
		/// Get the PipeEndpoint capabilities of the detected target (by DevicePath)<br />
		/// !Refer to `getInterfaceInfo` on how to retrieve a valid endpoint device path.
		/// </summary>
		/// <param name="DeviceEndpointPath">Device EndpointPath</param>
		/// <returns>A `HIDP_CAPS` structure</returns>
		HIDP_CAPS GetTargetCapabilities(string DeviceEndpointPath);

		/// <summary>
		/// Utility method to convert a TR G11 / F455 UInt16 Device Header<br />
		/// to a human readable ASCII string
		/// </summary>
		/// <param name="num">Input in UInt16 Header</param>
		/// <returns>The ascii form a TR G11 / F455 Device Header UInt16</returns>
		string numToHexString(ushort num);

		/// <summary>
		/// Utility method to check if a given string holds a hex value<br />
		/// Not a full RegEx match but should work im most cases.
		/// </summary>
		/// <param name="val">String to check if a hex value</param>
		/// <returns>TRUE if `val` is a hex value reprentation</returns>
		bool StringIsInteger(string val);

		/// <summary>
		/// Cancels any pending read/write operation.
		/// ! NEVER call this in a `ReadAsync()` or `WriteAsync()` context !<br />
		/// Will drop the current active reading pipe and dispose the `USBDevice` instance
		/// </summary>
		void Close();

		/// <summary>
		/// Blocking read of the the endpoint with a 1000 ms timeout.<br />
		/// Remarks: While synchronous this method is not a tight stop!<br />
		/// !When used in a async/await context prefere the non async version of this method!<br />
		/// - Consider moving the sync version into a thread.
		/// </summary>
		/// <returns>A byte[] array of the read data</returns>
		byte[] Read();
		
		/// <summary>
		/// Writes raw report data including the 1st byte of (usually 0x00) to the device.
		/// </summary>
		/// <param name="data">The byte data to write</param>
		void Write(byte[] data);
	}
}
