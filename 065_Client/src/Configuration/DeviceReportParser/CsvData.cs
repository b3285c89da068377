using System;
using System.Collections.Generic;
using System.Text;

namespace Client.Configuration.DeviceReportParser
{
    /// <summary>
    /// Rows parsed from CSV text. The first line is the header, and every data row has exactly
    /// Keys.Length fields.
    /// </summary>
    internal class CsvData
    {
        private readonly List<string[]> data;

        private CsvData()
        {
            data = new List<string[]>();
        }

        public string[] Keys { get; private set; }
        public int Count => data.Count;

        /// <summary>
        /// Returns null for a row out of range or an unknown key. With duplicate keys, the first
        /// match wins.
        /// </summary>
        public string this[int row, string key]
        {
            get
            {
                if (row < 0 || row >= data.Count)
                {
                    return null;
                }

                for (var i = 0; i < Keys.Length; i++)
                {
                    if (key == Keys[i])
                    {
                        return data[row][i];
                    }
                }

                return null;
            }
        }

        public string this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= data.Count)
                {
                    return null;
                }

                if (column < 0 || column >= Keys.Length)
                {
                    return null;
                }

                return data[row][column];
            }
        }

        /// <summary>
        /// Tries the BOM-marked encodings before the BOM-less ones, UTF-32 little endian before
        /// UTF-16 little endian, whose BOM is the start of its own. BOM-less UTF-8 has an empty
        /// preamble and therefore matches any input, so ASCII is reached only when UTF-8 decoding
        /// throws. Returns null if every encoding fails.
        /// </summary>
        public static CsvData Parse(byte[] csv, string csvSeparator)
        {
            var encodings = new Encoding[]
            {
                new UTF8Encoding(true), // UTF8 with BOM
                new UTF32Encoding(false, true), // UTF32 little endian with BOM
                new UnicodeEncoding(false, true), // UTF16 little endian with BOM
                new UnicodeEncoding(true, true), // UTF16 big endian with BOM
                new UTF32Encoding(true, true), // UTF32 big endian with BOM
                new UTF8Encoding(false), // UTF8 without BOM
                new ASCIIEncoding() // ASCII
            };

            foreach (var encoding in encodings)
            {
                try
                {
                    var preamble = encoding.GetPreamble();
                    if (!PreambleMatches(preamble, csv))
                    {
                        continue;
                    }

                    // The BOM is skipped so it does not end up in the first header name.
                    var rawData = encoding.GetString(csv, preamble.Length, csv.Length - preamble.Length);
                    return Parse(rawData, csvSeparator);
                }
                catch (ArgumentException)
                {
                    // Failed to parse as the encoding used
                    continue;
                }
            }

            // Failed to parse properly
            return null;
        }

        /// <summary>
        /// Lines are split only on Environment.NewLine, so line breaks inside quoted fields are not
        /// supported. Blank lines are skipped. Returns null for empty input or if any row's field
        /// count differs from the header's.
        /// </summary>
        public static CsvData Parse(string csv, string csvSeparator)
        {
            var lineSeparator = Environment.NewLine;
            var lines = csv.Split(new[] { lineSeparator }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length == 0)
            {
                return null;
            }

            var csvData = new CsvData();
            csvData.Keys = SplitAndTrim(lines[0], csvSeparator);

            for (var line = 1; line < lines.Length; line++)
            {
                if (lines[line].Trim().Length == 0)
                {
                    continue;
                }

                var parts = SplitAndTrim(lines[line], csvSeparator);
                if (parts.Length != csvData.Keys.Length)
                {
                    // All lines must have the same number of content as the header row
                    return null;
                }

                csvData.data.Add(parts);
            }

            return csvData;
        }

        private static bool PreambleMatches(byte[] preamble, byte[] data)
        {
            // Check for each character in the preamble that the data consists of the same characters
            for (var i = 0; i < preamble.Length; i++)
            {
                if (i >= data.Length || preamble[i] != data[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Example with separator ";": the input ` a ;"x;""y"""` gives ["a", `x;"y"`]. Fields are
        /// trimmed before the quotes are stripped.
        /// </summary>
        private static string[] SplitAndTrim(string s, string separator)
        {
            // Find all separator indices
            var separatorIndices = GetSeparatorIndices(s, separator);

            // Set the start and end indices for each substring inside the input string
            var startIndices = new int[separatorIndices.Count + 1];
            var endIndices = new int[separatorIndices.Count + 1];
            startIndices[0] = 0;
            endIndices[endIndices.Length - 1] = s.Length;

            for (var i = 0; i < separatorIndices.Count; i++)
            {
                endIndices[i] = separatorIndices[i];
                startIndices[i + 1] = separatorIndices[i] + separator.Length;
            }

            // Create substrings based on the start and end lists
            var parts = new string[startIndices.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                parts[i] = s.Substring(startIndices[i], endIndices[i] - startIndices[i]);
                // Trim whitespace before and after
                parts[i] = parts[i].Trim();

                // If the substring starts and ends with double-quotes, we need to remove them
                if (parts[i].Length >= 2 && parts[i][0] == '\"' && parts[i][parts[i].Length - 1] == '\"')
                {
                    parts[i] = parts[i].Substring(1, parts[i].Length - 2);

                    // Escaped double-quotes are represented with two double-quotes,
                    // we need to unescape these now too
                    parts[i] = parts[i].Replace("\"\"", "\"");
                }
            }

            return parts;
        }

        /// <summary>
        /// Separators inside double-quoted regions are ignored; a doubled quote inside such a
        /// region stays in the region. Multi-character separators are matched in full.
        /// </summary>
        private static List<int> GetSeparatorIndices(string s, string separator)
        {
            var indices = new List<int>();
            var inEscapeRegion = false;

            var i = 0;
            while (i < s.Length)
            {
                if (!inEscapeRegion && s[i] == '\"')
                {
                    // Enter escape region
                    inEscapeRegion = true;

                    // Advance 1 character past the escape char
                    ++i;

                    continue;
                }

                if (inEscapeRegion && s[i] == '\"')
                {
                    // We are in an escape region and encountered an escape char
                    if (i + 1 < s.Length && s[i + 1] == '\"')
                    {
                        // Escaped escape char, skip past it
                        i += 2;
                        continue;
                    }

                    // Not escaped escape char, so this is the end of the escape region
                    inEscapeRegion = false;

                    // Advance 1 character past the escape char
                    ++i;

                    continue;
                }

                if (!inEscapeRegion)
                {
                    // Only check for separator outside of escape regions
                    var found = true;
                    for (var j = 0; j < separator.Length && found; ++j)
                    {
                        found = j + i < s.Length && s[j + i] == separator[j];
                    }

                    if (found)
                    {
                        indices.Add(i);
                        i += separator.Length;
                        continue;
                    }
                }

                ++i;
            }

            return indices;
        }
    }
}
