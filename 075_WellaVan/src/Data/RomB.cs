/*
 * Builds a second display ROM table the same way as RomA, with ASCII at its own codes, Cyrillic
 * capitals at 0x80 to 0x9f and Latin-1 letters at 0xc0 to 0xff.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WellaVan.Data
{
	public class RomB : DisplayCharset
	{
		Dictionary<string, byte> map;

		public static RomB Instance { get; set; } = new RomB(false);

		/// <summary>
		/// FullContent must reach exactly 256 entries: 16 blanks, 16 symbols and blanks, the space,
		/// 94 ASCII, one mark, 32 Cyrillic, 32 accented letters and blanks, and 64 Latin-1.
		/// </summary>
		protected internal RomB(bool fillBlankSpaces)
		{
			List<string> FullContent = new List<string>();

			for (ushort i = 0; i < 16; i++)
			{
				FullContent.Add(EmptyCell);
			}

			/* 0x10 - 0x1f 16 */
			FullContent.AddRange(new string[] { "▶", "◀", "⏫", "⏬", "£", "¿", "¡", "♪", "⇳", "∥", "✓", EmptyCell, EmptyCell, EmptyCell, EmptyCell, EmptyCell });

			/* space at index 0x20 */
			FullContent.Add(EmptyCell); // 0x20

			/* 0x21 to 0x7e */
			for (ushort i = 0x21; i < 0x7f; i++)
			{
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}

			FullContent.Add("⁞"); // 0x7f

			/* 0x80 - 0x9f: Cyrillic capitals U+0410 to U+042F */
			for (ushort i = 0x410; i < 0x430; i++)
			{
				// For i = 0x410 the bytes are 0x10, 0x04, decoding to Cyrillic capital A at index
				// 0x80.
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}

			/* 0xa0 */
			FullContent.AddRange(new string[] { "Ă", "Ą", "Ć", "Č", "Ď", "Ĕ", "Ę", "Ğ", "ğ", "ı", "İ", "ĩ", "Ń", "Ň", "Ő", "Ř" });
			// The trailing blanks keep 0xc0 aligned; EmptyCell is already mapped, so these cells
			// add no keys.
			FullContent.AddRange(new string[] { "ś", "Ş", "ş", "š", "Ţ", "Ť", "Ů", "Ű", "Ź", "Ż", "Ž", EmptyCell, EmptyCell, EmptyCell, EmptyCell, EmptyCell }); // b0

			/* 0xc0 - 0xff: U+00C0 to U+00FF */
			for (ushort i = 0xc0; i < 0x100; i++)
			{
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}

			map = new Dictionary<string, byte>();
			// With fillBlankSpaces the space maps to byte 0, otherwise to 0x20; it goes in before
			// the list so blank cells cannot override it.
			if (fillBlankSpaces)
			{
				map.Add(EmptyCell, 0);
				if (!map.ContainsKey(EmptyCell)) map.Add(EmptyCell, 0x20);
			}
			else
			{
				map.Add(EmptyCell, 0x20);
			}

			for (int i = 0; i < FullContent.Count; i++)
			{
				string s = FullContent[i];

				byte mapvalue;
				// First occurrence wins, so each string maps to its lowest index.
				if (!map.TryGetValue(s, out mapvalue))
				{
					map.Add(s, (byte)i);
				}
			}
		}

		public override Dictionary<string, byte> UnicodeMap
		{
			get { return map; }
		}

		public override bool ContainsUnicodeChar(string UnicodeChar)
		{
			if (map != null)
			{
				if (map.ContainsKey(UnicodeChar)) return true;
			}

			return false;
		}

		/// <summary>
		/// One byte per UTF-16 code unit, with unmapped units becoming 0x20; a null string yields
		/// an empty list.
		/// </summary>
		public override List<byte> MapString(string UnicodeString)
		{
			List<byte> lb = new List<byte>();
			try
			{
				for (int i = 0; i < UnicodeString.Length; i++)
				{
					byte b;
					if (map.TryGetValue(UnicodeString[i].ToString(), out b))
					{
						lb.Add(b);
					}
					else
					{
						lb.Add(Char_Space_MapAddress);
					}
				}
			}
			catch (Exception) { }

			return lb;
		}

		[return: MarshalAs(UnmanagedType.LPWStr)]
		public override string GetCharSet()
		{
			try
			{
				List<string> StringGrid = new List<string>(map.Keys);

				string GridString = "";

				foreach (var item in StringGrid)
				{
					GridString += item;
				}

				return GridString;
			}
			catch (Exception)
			{
				return "Mapping ROM B ERROR ";
			}
		}
	}
}
