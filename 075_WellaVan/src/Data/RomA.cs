/*
 * Lists the glyph shown at each of the 256 display byte values, then inverts that list into a
 * character-to-byte dictionary. MapString converts text through the dictionary, using 0x20 for
 * anything unmapped, and GetCharSet joins every mapped character into one string. Instance holds a
 * shared table built with fillBlankSpaces false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WellaVan.Data
{
	public class RomA : DisplayCharset
	{
		Dictionary<string, byte> map;

		public static RomA Instance { get; set; } = new RomA(false);

		/// <summary>
		/// Each string's position in FullContent is its display byte, so every block must add
		/// exactly as many entries as its range covers, 256 in total.
		/// </summary>
		protected internal RomA(bool fillBlankSpaces)
		{
			List<string> FullContent = new List<string>();

			for (ushort i = 0; i < 16; i++)
			{
				FullContent.Add(EmptyCell);
			}

			/* 0x10 - 0x1f */
			FullContent.AddRange(new string[] { /* 0x10 */ "▶", "◀", "⏫", "⏬", "«", "»", "↖", "↗", "↙", "↘", "▲", "▼", "↵", "⌃", "⌄", "█" });

			/* space at index 0x20 */
			FullContent.Add(EmptyCell); // 0x20

			/* ! to ? */
			for (ushort i = 0x21; i < 0x20 + 32; i++)
			{
				byte[] tmp = new byte[2];
				// Little-endian UTF-16 bytes of code point i, so decoding gives that one
				// character: i = 0x41 yields the bytes 0x41, 0x00 and the string "A".
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}
			// The list holds 0x40 entries here; the next loop ends below 0x20 + 59 = 91, placing A
			// to Z at 0x41 to 0x5a.
			FullContent.Add("¡"); // 0x40

			/* A to Z */
			for (ushort i = 65; i < 0x20 + 59; i++)
			{
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}
			FullContent.AddRange(new string[] { "Ä", "Ö", "Ñ", "Ü", "§" }); // 0x5b

			// Index 0x60; the next loop stops below 0x20 + 91 = 123, so a to z fill 0x61 to 0x7a.
			FullContent.Add("¿"); // 0x60

			/* a to z */
			for (ushort i = 97; i < 0x20 + 91; i++)
			{
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}

			FullContent.AddRange(new string[] { "ä", "ö", "ñ", "ü", "à" }); // 0x7b

			/* 0x80 - 0x8f */
			FullContent.AddRange(new string[] { // 0x80
				 "⁰",   "¹",   "²",   "³",
				 "⁴",   "⁵",   "⁶",   "⁷",
				 "⁸",   "⁹", "½",  "¼",
				  "±",   "≥",   "≤",   "µ"
			});

			/* 0x90 - 0x9f */
			FullContent.AddRange(new string[] { // 0x90
				  "♪",   "♫",    "⏰",   "♥",
				  "♦",   UnknownSign,    "⌜",    "⌟",
				    "“",   "”",   "(",   ")",
			/* 0x9c */"α",   "ε",   "δ",   "∞"
			});

			/* 0xa0 - 0xaf */
			FullContent.AddRange(new string[] { // 0xa0
				  "@",  "£",   "$",    "¥",
				  "è",  "é",   "ù",    "ì",
				  "ò",  "Ç",   "ᴾ",     "Ø",
			/* 0xac */"ø",  "ᵣ",    "Ȧ",  "ȧ"
			});

			/* 0xb0 - 0xbf */
			FullContent.AddRange(new string[] {
				  "⌂",   "¢",   "φ",  "τ",
				  "λ",   "Ω",   "π",  "Ψ",
				  "Σ",   "θ",   "Ξ",  "⏺",
				  "Æ",   "æ",   "β",  "É"
			});

			/* 0xc0 - 0xcf */
			FullContent.AddRange(new string[] {
				  "Γ", "Λ",  "Π",  "Ͳ",
				  "_", "È",  "Ê",  "ê",
				  "ç", "ǧ",  "Ṣ",  "ṣ",
				  "İ", "ı",  "~",  "◇"
			});

			/* 0xd0 - 0xdf */
			FullContent.AddRange(new string[] {
				  "▅", "▄",  "▃",  "▂",
				  "▁", "ʄ",  "▉",  "▊",
				  "▌", "▎",  "▏",  "Ⓟ",
				  "□", "◾",  "↑", "→"
			});

			/* 0xe0 - 0xef */
			FullContent.AddRange(new string[] {
			/* 0xe0 */"↓", "←",  "Á",  "Í",  "Ó",  "Ú",
				  "Ý", "á",  "í",  "ó",  "ú",  "ý",
				  "Ô", "ô",  "Ů",  "ů"
			});

			/* 0xf0 - 0xf9 */
			FullContent.AddRange(new string[] {
			/* 0xf0 */"Č", "Ě",  "Ř",  "Š",  "Ž",  "č",
				  "ě", "ř",  "š",  "ž"
			});

			/* 0xfa - 0xff */
			FullContent.AddRange(new string[] { "[",  "\\",  "]",  "{",  "|",  "}" });

			// Space is inserted first so the blank cells in the list cannot claim it; with
			// fillBlankSpaces it maps to 0 instead of 0x20.
			map = new Dictionary<string, byte>();
			if (fillBlankSpaces)
			{
				map.Add(EmptyCell, 0);
				if (!map.ContainsKey(EmptyCell)) map.Add(EmptyCell, 0x20);
			}
			else
			{
				map.Add(EmptyCell, 0x20);
			}

			// Only the first index of a repeated string is kept: "(" sits at 0x28 and 0x9a and
			// maps to 0x28.
			for (int i = 0; i < FullContent.Count; i++)
			{
				string s = FullContent[i];

				byte mapvalue;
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
		/// Looks up each UTF-16 code unit alone, so the output has one byte per code unit; a null
		/// string is caught and gives an empty list.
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

		/// <summary>
		/// Returns the keys concatenated in the dictionary's enumeration order, marshalled as a
		/// null-terminated UTF-16 pointer, or fixed error text if anything throws.
		/// </summary>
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
				return "Mapping ROM A ERROR ";
			}
		}
	}
}
