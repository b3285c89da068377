/*
 * Decodes a device parameter either from a 64-byte ICMD report or from a bare 4- or 5-byte blob,
 * choosing the parameter type from the device type word; anything else gives null.
 */
using WellaVan.Interface.ICommand;
using System;
using System.Linq;

namespace WellaVan.Interface.ICommand
{
	public static class Mavic_Parameter_Mapper
	{
		const ushort CommandIdentifier = 0xc000;

		public static Mavic_DeviceParameter_Base Parse(Byte[] PayloadData)
		{
			if (PayloadData.Length == 64)
			{
				int i = 0;

				string DeviceHeader = System.Text.Encoding.ASCII.GetString(PayloadData, i, 4);
				i += 4;

				// Fields are little-endian; after them i is 12, the offset where the payload data
				// starts.
				UInt16 Command = (UInt16)((PayloadData[i]) + (PayloadData[i + 1] << 8));
				i += 2;
				UInt16 Length = (UInt16)((PayloadData[i]) + (PayloadData[i + 1] << 8));
				i += 2;
				UInt16 Index = (UInt16)((PayloadData[i]) + (PayloadData[i + 1] << 8));
				i += 2;
				UInt16 Count = (UInt16)((PayloadData[i]) + (PayloadData[i + 1] << 8));
				i += 2;

				if (DeviceHeader.Contains("ICMD"))
				{
					UInt16 identifier = (UInt16)(Command & CommandIdentifier);

					if (identifier == (UInt16)eCommandIdentifier.ACK) // an UInt16 mask for the upper 2 bits
					{
						if (Index == 0 && Count == 1)
						{
							// Length counts the 12 header bytes, so Length 17 gives 5 data bytes
							// at offsets 12 to 16; only 4 or 5 data bytes are accepted.
							int GPC_DataLen = Length - i;

							if (GPC_DataLen > 3 && GPC_DataLen < 6)
							{
								return ParseBlob(PayloadData.Skip(i).Take(GPC_DataLen).ToArray());
							}
						}
					}
				}
			}

			// A 64-byte report that fails any check falls through here and returns null, since 64
			// is outside this range.
			if (PayloadData.Length > 3 && PayloadData.Length < 6)
			{
				return ParseBlob(PayloadData);
			}

			return null;
		}

		private static Mavic_DeviceParameter_Base ParseBlob(Byte[] PayloadData)
		{
			Byte ButtonIdent = PayloadData[0];
			Byte ButtonAssignment = PayloadData[1];

			UInt16 DeviceType = (UInt16)((PayloadData[2]) + (PayloadData[3] << 8));

			// Device type 0x2105 has high byte 0x21 and yields a joystick parameter; a top nibble
			// of 0xD selects the keypad, using the fifth byte when present.
			if ((DeviceType & 0xff00) == 0x2000 || (DeviceType & 0xff00) == 0x2100)
			{
				return new Mavic_ComboJoystickParameter(ButtonIdent, ButtonAssignment, DeviceType);
			}
			else if ((DeviceType & 0xf000) == 0xD000)
			{
				if (PayloadData.Length > 4)
				{
					Byte FModeIndicator = PayloadData[4];
					return new Mavic_KeypadParameter(ButtonIdent, ButtonAssignment, DeviceType, FModeIndicator);
				}
				else
				{
					return new Mavic_KeypadParameter(ButtonIdent, ButtonAssignment, DeviceType);
				}
			}

			return null;
		}
	}
}
