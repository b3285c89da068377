using System.Runtime.InteropServices;

namespace WellaVan
{
	/// <summary>
	/// COM clients bind by this GUID and by member order. Changing either breaks early-bound
	/// callers.
	/// </summary>
	[Guid("144E2A06-6AE3-44B9-9927-BF80EB00E824")]
	[ComVisible(true)]
	public interface IHIDInterfaceDetailsClass
	{
		/// <summary>
		/// The resolved target manufacturer name.
		/// </summary>
		/// <returns>The manufacturers name</returns>
		string getManufacturer();

		/// <summary>
		/// The resolved target product (marketing) name.
		/// </summary>
		/// <returns>The product name</returns>
		string getProduct();

		/// <summary>
		/// The targets serialnumber that is unique to this hardware
		/// </summary>
		/// <returns>A string based representation of the target serialnumber</returns>
		string getSerialNumber();

		/// <summary>
		/// Get the the Vendor ID (VID)
		/// </summary>
		/// <returns>The Vendor ID</returns>
		ushort getVID();

		/// <summary>
		/// Get the the Product ID (PID)
		/// </summary>
		/// <returns>The Product ID</returns>
		ushort getPID();

		/// <summary>
		/// Get the main device path of the target. This allows enumeration of related/child devices.
		/// </summary>
		/// <returns>The main device path</returns>
		string getDevicePath();

		/// <summary>
		/// Get the current passed device Input report byte length
		/// </summary>
		/// <returns>The Input Report Byte length</returns>
		int getIN_ReportByteLength();

		/// <summary>
		/// Get the current passed device Output report byte length
		/// </summary>
		/// <returns>The Output Report Byte length</returns>
		int getOUT_ReportByteLength();

		/// <summary>
		/// Get the device version
		/// </summary>
		/// <returns>The device version</returns>
		ushort getVersionNumber();

		/// <summary>
		/// Get the number of device endpoints that have been detected by enumeration.
		/// </summary>
		/// <returns>The number of device endpoints</returns>
		int getDevice_EP_Count();

		/// <summary>
		/// Get a all attached interfaces (pipes) to the device as predefined enum eWELVONIX_USB_Device_TargetInterface
		/// </summary>
		/// <returns>A `string` array of all endpoints with enums from `eWELVONIX_USB_Device_TargetInterface`</returns>
		string[] getInterfacePaths();

		/// <summary>
		/// Get a pretty string description of the device interface
		/// </summary>
		/// <returns>A human readable representation of the device interface</returns>
		string ToString();
	}
}
