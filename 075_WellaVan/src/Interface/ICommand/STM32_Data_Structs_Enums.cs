/*
 * Command identifiers occupy the top two bits of a command word, so Broadcast 0xc000 sets both the
 * ACK and NAK bits.
 */
using System;

namespace WellaVan.Interface.ICommand
{
	public enum eCommandIdentifier : UInt16
	{
		Command =	0x0000,
		ACK =		0x8000,
		NAK =		0x4000,
		Broadcast = 0xc000
	}

	public enum eDeviceType : UInt16
	{
		Unknown =	0x0000,
		Joystick =	0x2000,
		Jogdial =	0x2100,
		Keypad = 0xd000
	}

	public enum eDisplayControler : int
	{
		Unknown,
		SSD1311 = 13
	}

	public enum eDisplayRom : int
	{
		Unknown,
		ROM_A = 10,
		ROM_B = 11,
		ROM_C = 12
	}
}
