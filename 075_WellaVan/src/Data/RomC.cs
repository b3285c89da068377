/*
 * Builds a third display ROM table whose first 32 codes are all symbols and which puts "¥" at
 * 0x5c, arrows at 0x7e and 0x7f, and mostly katakana in 0xa0 to 0xdf.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WellaVan.Data
{
	public class RomC : DisplayCharset
	{
		Dictionary<string, byte> map;

		public static RomC Instance { get; set; } = new RomC(false);

		/// <summary>
		/// No blank rows precede the symbols; the list reaches 256 entries as 32 symbols, the
		/// space, 59 ASCII codes, "¥", 33 more ASCII codes, two arrows and 128 table entries.
		/// </summary>
		protected internal RomC(bool fillBlankSpaces)
		{
			List<string> FullContent = new List<string>();

			FullContent.AddRange(new string[] { "⌠", "⌡", "∞", "◸", "↵", "↑", "↓", "→", "←", "⎡", "⎤", "⎣", "⎦", "▪", "Ⓡ", "Ⓒ" });
			FullContent.AddRange(new string[] { "™", "✝", "§", "¶", "Γ", "◿", "θ", "Λ", "Ξ", "π", "Σ", "Ͳ", "Φ", "Ψ", "Ω", "α" });

			/* space at index 0x20 */
			FullContent.Add(EmptyCell);
			
			/* 0x21 to 0x5b DEC 33 to 91 */
			for (ushort i = 0x21; i < 0x5c; i++)
			{
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}

			// Because 0x5c holds "¥", a backslash is never mapped and MapString turns it into
			// 0x20; the same holds for "~" at 0x7e.
			FullContent.Add("¥"); // 0x5c 92

			/* 0x5d to 0x7d 93 to 125 */
			for (ushort i = 93; i < 126; i++)
			{
				byte[] tmp = new byte[2];
				tmp[0] = (byte)(i & 0xff);
				tmp[1] = (byte)((i >> 8) & 0xff);

				FullContent.Add(System.Text.Encoding.Unicode.GetString(tmp));
			}

			// "→" and "←" already sit at 0x07 and 0x08, so they keep those bytes and no key maps
			// to 0x7e or 0x7f.
			FullContent.Add("→"); // 0x7e 126
			FullContent.Add("←"); // 0x7f 127

			/* 0x80 - 9f 128 to 159 */
			FullContent.AddRange(new string[] { "Ç", "ü", "é", "â", "ä", "à", "å", "ç", "ê", "ë", "è", "ï", "î", "ì", "Ä", "Å" }); // 128 - 143
			FullContent.AddRange(new string[] { "É", "æ", "Æ", "ô", "ö", "ò", "û", "ù", "ÿ", "Ö", "Ü", "ñ", "Ñ", "ā", "ō", "¿" }); // 144 - 159

			/* 0xa0 - 0xdf 160 to 223 */
			FullContent.AddRange(new string[] { " ", "◱", "⌜", "⌟", "ヽ", "・", "ヲ", "ァ", "ィ", "ゥ", "ェ", "ォ", "ャ", "ュ", "ョ", "ッ" });
			FullContent.AddRange(new string[] { "ー", "ア", "イ", "ウ", "エ", "オ", "カ", "キ", "ク", "ケ", "コ", "サ", "シ", "ス", "セ", "ソ" });
			FullContent.AddRange(new string[] { "タ", "チ", "ツ", "テ", "ト", "ナ", "ニ", "ヌ", "ネ", "ノ", "バ", "ヒ", "フ", "ヘ", "ホ", "マ" });
			FullContent.AddRange(new string[] { "ミ", "ム", "メ", "モ", "ヤ", "ユ", "ヨ", "ラ", "リ", "ル", "レ", "ロ", "ワ", "ン", "ヾ", "◰" });

			/* 0xe0 - 0xef 224 to 239 */
			FullContent.AddRange(new string[] { "á", "í", "ó", "ú", "¢", "£", "¥", "Ⓟ", "ʄ", "¡", "Ã", "ã", "Õ", "õ", "Ø", "ø" });

			/* 0xf0 - 0xff 240 to 255 */
			FullContent.AddRange(new string[] { "'", "\"", "°", "`", "´", "₂", "₄", "×", "÷", "≤", "≥", "≪", "≫", "≠", "√", "¯" });

			map = new Dictionary<string, byte>();
			if (fillBlankSpaces)
			{
				// fillBlankSpaces maps space to 0xa0 here rather than 0 as in the other ROMs;
				// otherwise it is 0x20.
				map.Add(EmptyCell, 0xa0);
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
				// Duplicates keep their lowest index: "¥" at 0x5c and 0xe6 maps to 0x5c, and the
				// quotes and backtick in 0xf0 to 0xf3 map to their ASCII codes.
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
		/// Each UTF-16 code unit becomes one byte, 0x20 when unmapped; a null string yields an
		/// empty list.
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
				return "Mapping ROM C ERROR ";
			}
		}
	}
}
