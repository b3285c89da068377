/*
 * Abstract base for display character ROM tables, where each subclass maps single Unicode
 * characters to one display byte and uses Char_Space_MapAddress, 0x20, for characters it cannot
 * show.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WellaVan.Data
{
	public abstract class DisplayCharset
	{
		protected DisplayCharset() { }

		public const string UnknownSign = "𖡄";
		public const string EmptyCell = " ";
		public const Byte Char_Space_MapAddress = 0x20;

		public abstract Dictionary<string, byte> UnicodeMap { get; }

		[return: MarshalAs(UnmanagedType.LPWStr)]
		public abstract string GetCharSet();

		public abstract bool ContainsUnicodeChar(string UnicodeChar);
		public abstract List<byte> MapString(string UnicodeString);
	}
}
