/*
 * Managed layouts of the Win32 HID attribute and capability structures, declared sequential so
 * they marshal field for field.
 */
using System.Runtime.InteropServices;

namespace WellaVan
{
	// === WIN32 API struct ===
	[StructLayout(LayoutKind.Sequential)]
	public struct HIDD_ATTRIBUTES
	{
		public int Size;
		/// <summary>
		/// These fields are signed, so an ID above 0x7FFF reads as a negative number.
		/// </summary>
		public short VendorID;
		public short ProductID;
		public short VersionNumber;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct HIDP_CAPS
	{
		public ushort Usage;
		public ushort UsagePage;
		public ushort InputReportByteLength;
		public ushort OutputReportByteLength;
		public ushort FeatureReportByteLength;

		/// <summary>
		/// The 17 reserved values marshal inline as a fixed array, keeping the counts after them at
		/// their native offsets.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
		public ushort[] Reserved;

		public ushort NumberLinkCollectionNodes;
		public ushort NumberInputButtonCaps;
		public ushort NumberInputValueCaps;
		public ushort NumberInputDataIndices;
		public ushort NumberOutputButtonCaps;
		public ushort NumberOutputValueCaps;
		public ushort NumberOutputDataIndices;
		public ushort NumberFeatureButtonCaps;
		public ushort NumberFeatureValueCaps;
		public ushort NumberFeatureDataIndices;
	}
}
