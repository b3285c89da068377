using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WellaVan
{
    /// <summary>
    /// COM clients bind to this GUID, so changing it breaks callers that are already registered.
    /// </summary>
    [ComVisibleAttribute(true), GuidAttribute("69F0AF4D-7A92-40B3-A159-A49C1F8C8792")]
    public class HIDInterfaceDetails : IHIDInterfaceDetailsClass      // public as it's used by callers
	{
		// These all have a few things in common; in particular they wrap up information that is unlikely to change between releases

		// These public values are accessible from a .NET language or C# 
		public string manufacturer = "";
		public string product = "";
		public string serialNumber = "";
		public string configuration = "";
		public ushort VID = 0;
		public ushort PID = 0;
		public string devicePath = "";
		public int IN_reportByteLength = 0;     // usually 64
		public int OUT_reportByteLength = 0;    // 64 if the device has any OUT endpoints, otherwise zero
		public ushort versionNumber = 0;

		public List<string> interfacePaths = new List<string>();// array of paths to interfaces on the USB device
		/// <summary>
		/// This is read from the list each time, so there is no separate count to keep in step.
		/// </summary>
		public int Device_EP_Count { get { return interfacePaths.Count; } }    // how many interfaces the device has


		/// <summary>
		/// Overrided to produce a meaningful string for display or printing
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string retStr = "";
			// X4 pads to four uppercase hex digits, so a VID of 1240 shows as 04D8.
			if (manufacturer.Length > 8) retStr = manufacturer + ": " + configuration + " [" + VID.ToString("X4") + " - " + PID.ToString("X4") + "] - " + serialNumber;
			else retStr = manufacturer + ": " + configuration + " [" + VID.ToString("X4") + " - " + PID.ToString("X4") + "] - " + serialNumber;
			return retStr;
		}



		#region interface functions for using the DLL as ActiveX
		string IHIDInterfaceDetailsClass.getDevicePath()
		{
			return devicePath;
		}
		int IHIDInterfaceDetailsClass.getDevice_EP_Count()
		{
			return Device_EP_Count;
		}
		string[] IHIDInterfaceDetailsClass.getInterfacePaths()
		{
			// COM callers get a copy, so changes they make to the array do not touch the list.
			return interfacePaths.ToArray();
		}
		int IHIDInterfaceDetailsClass.getIN_ReportByteLength()
		{
			return IN_reportByteLength;
		}
		string IHIDInterfaceDetailsClass.getManufacturer()
		{
			return manufacturer;
		}
		int IHIDInterfaceDetailsClass.getOUT_ReportByteLength()
		{
			return OUT_reportByteLength;
		}
		ushort IHIDInterfaceDetailsClass.getPID()
		{
			return PID;
		}
		string IHIDInterfaceDetailsClass.getProduct()
		{
			return product;
		}
		string IHIDInterfaceDetailsClass.getSerialNumber()
		{
			return serialNumber;
		}
		ushort IHIDInterfaceDetailsClass.getVersionNumber()
		{
			return versionNumber;
		}
		ushort IHIDInterfaceDetailsClass.getVID()
		{
			return VID;
		}
		/// <summary>
		/// COM callers get this tab-separated form without the configuration, not the override
		/// above.
		/// </summary>
		string IHIDInterfaceDetailsClass.ToString()
		{
			string retStr = "";
			// Names longer than 8 characters get one tab and shorter ones get two, so the
			// bracketed IDs line up in a column when several devices are listed.
			if (manufacturer.Length > 8) retStr = manufacturer + "\t[" + VID.ToString("X4") + " - " + PID.ToString("X4") + "] - " + serialNumber;
			else retStr = manufacturer + "\t\t[" + VID.ToString("X4") + " - " + PID.ToString("X4") + "] - " + serialNumber;
			return retStr;
		}
		#endregion


	}
}
