/*
 * Parameter get and set command codes and the command header, packed with no padding into 4 + 2 +
 * 2 = 8 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace WellaVan.Interface.ICommand
{
	public enum eSTM32Commands : ushort
	{
		ICMD_GetDeviceParam = 0xa0,
		ICMD_SetDeviceParam = 0xa1
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct STM32CommandHeader
	{
		public UInt32 Header;
		public UInt16 Command;
		public UInt16 Length;
	}
}
