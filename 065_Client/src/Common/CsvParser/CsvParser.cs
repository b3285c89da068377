/*
 * Parses delimited text whose delimiter and quote character are not known in advance. Parse
 * decodes the bytes by byte order mark. ParseNoHeader then tries every pairing of quote character
 * and cell delimiter. For each quote character, GetIndexDataRowList scans the text once, recording
 * row bounds and the positions of all three delimiter kinds found outside quotes. A delimiter is
 * kept only if every row splits into the same number of columns, at least two. Each surviving
 * pairing becomes a table of trimmed, unquoted cells; the table with the most columns wins, and
 * more quoted cells break ties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.CsvParser
{
    [SingleInstance]
    internal class CsvParser : ICsvParser
    {
        /// <summary>
        /// The order here fixes each delimiter's slot in IndexDataRow.CellDelimiters and the order
        /// candidates are tried in, which decides full ties.
        /// </summary>
        private readonly char[] validCellDelimiters;
        /// <summary>
        /// Tried in turn as the outer loop of ParseNoHeader, so on a full tie the earlier quote
        /// character wins.
        /// </summary>
        private readonly char[] validQuotationCharacter;

        public CsvParser()
        {
            validCellDelimiters = new[] { ',', ';', '\t' };
            validQuotationCharacter = new[] { '"', '\'' };
        }

        /// <summary>
        /// Returns null when no encoding decodes the bytes or no delimiter gives a consistent
        /// column count of at least two. An empty array decodes to an empty string, has no rows and
        /// so also yields null.
        /// </summary>
        public CsvData Parse(byte[] fileContent)
        {
            var fileContentString = DecodeFile(fileContent);
            if (fileContentString == null)
            {
                return null;
            }

            return ParseNoHeader(fileContentString);
        }

        private static string DecodeFile(byte[] fileContent)
        {
            // Order matters: encodings with a byte order mark come first, so a file is only read
            // as one of them when its bytes start with that mark. Plain UTF-8 has an empty
            // preamble, so it matches any input. This means ASCII is only reached if UTF-8
            // decoding throws. UTF-32 little endian comes before UTF-16 little endian, whose mark
            // is the start of its own.
            var possibleEncodings = new Encoding[]
                {
                    new UTF8Encoding(true),                     //utf-8 with bom
                    new UTF32Encoding(false, true),             //utf-32 with bom little endian
                    new UnicodeEncoding(false, true),           //utf-16 with bom little endian
                    new UnicodeEncoding(true, true),            //utf-16 with bom big endian
                    new UTF32Encoding(true, true),              //utf-32 with bom big endian
                    new UTF8Encoding(false),                    //utf-8
                    new ASCIIEncoding()                         //ascii
                };

            foreach (var encoding in possibleEncodings)
            {
                try
                {
                    var preamble = encoding.GetPreamble();

                    // Skips any encoding whose byte order mark is not at the very start of the
                    // data.
                    if (!PreambleMatches(preamble, fileContent))
                    {
                        continue;
                    }

                    // Starting after preamble.Length bytes leaves the byte order mark out of the
                    // decoded text.
                    var content = encoding.GetString(fileContent, preamble.Length, fileContent.Length - preamble.Length);
                    return content;

                }
                catch (ArgumentException)
                {
                }
            }

            // Reached only when every encoding was skipped or threw ArgumentException.
            return null;
        }

        /// <summary>
        /// Returns true for an empty preamble, and false when the data is shorter than the
        /// preamble.
        /// </summary>
        private static bool PreambleMatches(byte[] preamble, byte[] data)
        {
            for (var i = 0; i < preamble.Length; ++i)
            {
                if (i >= data.Length || preamble[i] != data[i])
                {
                    return false;
                }
            }

            return true;
        }

        private CsvData ParseNoHeader(string fileContentString)
        {
            // Parallel lists: the quotation count at index i belongs to the table at index i.
            var csvDataCandidates = new List<CsvData>();
            var quotationCountCandidates = new List<int>();

            foreach (var quotationCharacter in validQuotationCharacter)
            {
                // Row bounds depend on the quote character, because a line break inside quotes
                // does not end a row. Text with no non-blank rows gives no candidate for this
                // quote character.
                var indexDataRowList = GetIndexDataRowList(fileContentString, quotationCharacter);
                if (indexDataRowList.Count == 0)
                {
                    continue;
                }

                for (var currentCellDelimiterIndex = 0; currentCellDelimiterIndex < validCellDelimiters.Length; currentCellDelimiterIndex++)
                {
                    // Example: the rows "a,b;c" and "d,e;f" give 2 for comma and 2 for semicolon,
                    // while tab gives 1 and is skipped; rows with differing counts give -1.
                    var columnCount = GetColumnCount(indexDataRowList, currentCellDelimiterIndex);
                    if (columnCount < 2)
                    {
                        continue;
                    }

                    // Counts the cells in this candidate that were wrapped in the quote character;
                    // it breaks ties between candidates below.
                    var quotationCount = 0;

                    // When every row's final segment is blank, as with a trailing delimiter on
                    // each line, that segment is dropped: the rows "a,b," and "c,d," give two
                    // columns, not three.
                    var lastColumnOnAllRowsContainsNothingButWhiteSpacesOnRow = LastColumnOnAllRowsContainsNothingButWhiteSpacesOnRow(fileContentString, indexDataRowList, currentCellDelimiterIndex);
                    var columnData = new string[indexDataRowList.Count][];
                    for (var rowIndex = 0; rowIndex < indexDataRowList.Count; rowIndex++)
                    {
                        columnData[rowIndex] = new string[columnCount - (lastColumnOnAllRowsContainsNothingButWhiteSpacesOnRow ? 1 : 0)];

                        var startIndex = indexDataRowList[rowIndex].Start;

                        // Each delimiter closes a cell that starts just after the previous
                        // delimiter, or at the row start for the first cell.
                        for (var cellDelimiterIndex = 0; cellDelimiterIndex < indexDataRowList[rowIndex].CellDelimiters[currentCellDelimiterIndex].Count; cellDelimiterIndex++)
                        {
                            var ceilDelimiterIndex = indexDataRowList[rowIndex].CellDelimiters[currentCellDelimiterIndex][cellDelimiterIndex];
                            columnData[rowIndex][cellDelimiterIndex] = SubStringWithoutQuotationAndWhiteSpaces(fileContentString, quotationCharacter, startIndex, ceilDelimiterIndex, ref quotationCount);
                            startIndex = ceilDelimiterIndex + 1;
                        }

                        // The last cell runs from after the final delimiter to the row's exclusive
                        // end; its slot index equals the number of delimiters.
                        if (!lastColumnOnAllRowsContainsNothingButWhiteSpacesOnRow)
                        {
                            var index = indexDataRowList[rowIndex].CellDelimiters[currentCellDelimiterIndex].Count;
                            var until = indexDataRowList[rowIndex].Until;
                            columnData[rowIndex][index] = SubStringWithoutQuotationAndWhiteSpaces(fileContentString, quotationCharacter, startIndex, until, ref quotationCount);
                        }
                    }

                    // Every consistent pairing becomes a full table, so up to six tables (two
                    // quotes times three delimiters) are built before one is chosen.
                    csvDataCandidates.Add(new CsvData(columnData));
                    quotationCountCandidates.Add(quotationCount);
                }
            }

            if (csvDataCandidates.Count == 0)
            {
                return null;
            }

            // Strict comparisons keep the earliest candidate on a full tie. Example: comma and
            // semicolon both giving three columns, with two and zero quoted cells, choose comma.
            var bestCandidateIndex = 0;
            for (var i = 1; i < csvDataCandidates.Count; i++)
            {
                if (csvDataCandidates[i].ColumnCount > csvDataCandidates[bestCandidateIndex].ColumnCount)
                {
                    bestCandidateIndex = i;
                }
                else
                {
                    if (csvDataCandidates[i].ColumnCount == csvDataCandidates[bestCandidateIndex].ColumnCount && quotationCountCandidates[i] > quotationCountCandidates[bestCandidateIndex])
                    {
                        bestCandidateIndex = i;
                    }
                }
            }

            return csvDataCandidates[bestCandidateIndex];
        }

        /// <summary>
        /// Takes s from startIndex up to, but not including, untilIndex and trims whitespace. If
        /// the rest starts and ends with the quote character, the quotes are removed, the inner
        /// text is unescaped and quotationCount goes up by one. Example: '  "x y" ' gives 'x y'.
        /// </summary>
        private static string SubStringWithoutQuotationAndWhiteSpaces(string s, char quotationCharacter, int startIndex, int untilIndex, ref int quotationCount)
        {
            while (startIndex < untilIndex && char.IsWhiteSpace(s[startIndex]))
            {
                startIndex++;
            }

            while (untilIndex > startIndex && char.IsWhiteSpace(s[untilIndex - 1]))
            {
                untilIndex--;
            }

            // The first test needs at least two characters, so a lone quote character is returned
            // as it is.
            if (startIndex < untilIndex - 1 && s[startIndex] == quotationCharacter && s[untilIndex - 1] == quotationCharacter)
            {
                quotationCount++;
                return GetUnEscapedSubstring(s, startIndex + 1, untilIndex - 1);
            }

            return s.Substring(startIndex, untilIndex - startIndex);
        }

        /// <summary>
        /// Removes each backslash and keeps the character after it, so a doubled backslash leaves
        /// one. Example: a\"b becomes a"b.
        /// </summary>
        private static string GetUnEscapedSubstring(string s, int startIndex, int untilIndex)
        {
            List<int> escapeCharacterIndexes = null;
            var index = startIndex;
            // Stopping at index + 1 < untilIndex keeps a backslash in the last position as plain
            // text. Stepping by two keeps an escaped character from starting another escape.
            while (index + 1 < untilIndex)
            {
                if (s[index] == '\\')
                {
                    if (escapeCharacterIndexes == null)
                    {
                        escapeCharacterIndexes = new List<int>();
                    }

                    escapeCharacterIndexes.Add(index);

                    index += 2;
                }
                else
                {
                    index += 1;
                }
            }

            if (escapeCharacterIndexes == null)
            {
                return s.Substring(startIndex, untilIndex - startIndex);
            }

            // Rebuilds the text from the pieces between escape positions; each piece starts one
            // past a backslash, which drops the backslashes.
            var result = s.Substring(startIndex, escapeCharacterIndexes[0] - startIndex);
            for (index = 0; index + 1 < escapeCharacterIndexes.Count; index++)
            {
                result += s.Substring(escapeCharacterIndexes[index] + 1, escapeCharacterIndexes[index + 1] - escapeCharacterIndexes[index] - 1);
            }

            result += s.Substring(escapeCharacterIndexes[escapeCharacterIndexes.Count - 1] + 1, untilIndex - escapeCharacterIndexes[escapeCharacterIndexes.Count - 1] - 1);

            return result;
        }

        /// <summary>
        /// Returns the delimiter count plus one when every row has the same count, otherwise -1;
        /// the caller rejects both -1 and 1 with its under-two check.
        /// </summary>
        private int GetColumnCount(List<IndexDataRow> indexDataRowList, int cellDelimiterIndex)
        {
            if (indexDataRowList.Count == 0)
            {
                return -1;
            }
            
            var columnCount = indexDataRowList[0].CellDelimiters[cellDelimiterIndex].Count + 1;
            for (var i = 1; i < indexDataRowList.Count; i++)
            {
                if (indexDataRowList[i].CellDelimiters[cellDelimiterIndex].Count + 1 != columnCount)
                {
                    return -1;
                }
            }

            return columnCount;
        }

        /// <summary>
        /// Looks at the text after each row's last delimiter of this kind, or at the whole row when
        /// it has none, and returns false at the first character that is not whitespace.
        /// </summary>
        private bool LastColumnOnAllRowsContainsNothingButWhiteSpacesOnRow(string fileContentString, List<IndexDataRow> indexDataRowList, int cellDelimiterIndex)
        {
            foreach (var indexDataRow in indexDataRowList)
            {
                var cellDelimiters = indexDataRow.CellDelimiters[cellDelimiterIndex];
                var index = cellDelimiters.Count == 0 ? indexDataRow.Start : cellDelimiters[cellDelimiters.Count - 1] + 1;
                for (var i = index; i < indexDataRow.Until; i++)
                {
                    if (!char.IsWhiteSpace(fileContentString[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Scans the text once and splits it into rows, each covering [Start, Until). For each row
        /// it records, per delimiter kind, the positions found outside quotes.
        /// </summary>
        private List<IndexDataRow> GetIndexDataRowList(string fileContentString, char quotationCharacter)
        {
            var indexDataRows = new List<IndexDataRow>();

            var indexDataRow = new IndexDataRow(validCellDelimiters.Length) { Start = 0 };

            var isQuoted = false;
            // Stays true while every character since the row began is whitespace; such rows are
            // not added.
            var rowIsWhiteSpaces = true;
            var index = 0;
            while (index < fileContentString.Length)
            {
                // Is current row a white space line or not
                rowIsWhiteSpaces = rowIsWhiteSpaces && char.IsWhiteSpace(fileContentString[index]);

                // Check if the current indexed character is a quotation character
                if (fileContentString[index] == quotationCharacter)
                {
                    // Check how many escape characters in a row we have before this quotation mark
                    var previousCharEscapeCount = 0;
                    // Counts the backslashes just before the quote; an odd count means the quote
                    // is escaped and does not toggle the quoted state.
                    for (var i = index - 1; i > 0 && fileContentString[i] == '\\'; i--)
                    {
                        previousCharEscapeCount += 1;
                    }

                    // An escape character was found, ie previous character is escape character
                    var escapeCharacterFound = previousCharEscapeCount % 2 == 1;

                    // If no escape character is found, we are now either in a quoted string or we have left a quoted string
                    if (!escapeCharacterFound)
                    {
                        isQuoted = !isQuoted;
                    }
                    index += 1;
                    continue;
                }

                // If we are not in a string and a Row delimiter is found
                // we create a new Row object and add the current Row to the table
                if (!isQuoted)
                {
                    if (fileContentString[index] == '\n' || fileContentString[index] == '\r')
                    {
                        // Blank and whitespace-only lines are dropped here, so they cannot break
                        // the equal-column rule.
                        if (!rowIsWhiteSpaces)
                        {
                            indexDataRow.Until = index;
                            indexDataRows.Add(indexDataRow);
                        }

                        // A \r\n pair counts as one row break; a lone \r or \n also ends a row.
                        if (index + 1 < fileContentString.Length && fileContentString[index] == '\r' && fileContentString[index + 1] == '\n')
                        {
                            index += 2;
                        }
                        else
                        {
                            index += 1;
                        }

                        // The next row starts just after the break characters.
                        indexDataRow = new IndexDataRow(validCellDelimiters.Length) { Start = index };
                        rowIsWhiteSpaces = true;
                        continue;
                    }

                    // If we are NOT in a string and a Cell delimiter is created we add
                    // a new Cell Object
                    for (var currentCellDelimiterIndex = 0; currentCellDelimiterIndex < validCellDelimiters.Length; currentCellDelimiterIndex++)
                    {
                        // All three delimiter kinds are recorded in the same pass, so one scan
                        // serves every delimiter candidate for this quote character.
                        if (fileContentString[index] == validCellDelimiters[currentCellDelimiterIndex])
                        {
                            indexDataRow.CellDelimiters[currentCellDelimiterIndex].Add(index);
                        }
                    }
                }

                index += 1;
            }

            // Keeps a final row that has no trailing line break; that row ends at the text length.
            if (!rowIsWhiteSpaces)
            {
                indexDataRow.Until = index;
                indexDataRows.Add(indexDataRow);
            }

            return indexDataRows;
        }

        /// <summary>
        /// Positions for one row: Start and Until bound it in the decoded text, and CellDelimiters
        /// holds one ascending list of positions per delimiter kind, in the order of
        /// validCellDelimiters.
        /// </summary>
        private class IndexDataRow
        {
            public IndexDataRow(int rowDelimiterTypesCount)
            {
                CellDelimiters = new List<int>[rowDelimiterTypesCount];
                for (var index = 0; index < CellDelimiters.Length; index++)
                {
                    CellDelimiters[index] = new List<int>();
                }
                // -1 marks an unset bound. GetIndexDataRowList sets Start when it creates the row,
                // and sets Until only for rows it keeps.
                Start = -1;
                Until = -1;
            }

            public int Start { get; set; }
            public int Until { get; set; }
            public List<int>[] CellDelimiters { get; }
        }
    }
}
