using System.Collections.Generic;
using System.Globalization;

namespace Client.Configuration.DeviceReportParser
{
    /// <summary>
    /// Tries the culture's list separator first, then "," and ";".
    /// </summary>
    internal class DeviceReportParser : IDeviceReportParser
    {
        private readonly List<string> csvSeparators;

        public DeviceReportParser()
        {
            csvSeparators = new List<string>
            {
                CultureInfo.CurrentCulture.TextInfo.ListSeparator
            };

            // Always add "," and ";" as options regardless of the user's current culture
            var extraSeparators = new[]
            {
                ",",
                ";"
            };

            foreach (var extraSeparator in extraSeparators)
            {
                // Only the culture separator is compared, so a culture separator that is neither
                // "," nor ";" gives three candidates, with no duplicates.
                if (csvSeparators[0] != extraSeparator)
                {
                    csvSeparators.Add(extraSeparator);
                }
            }
        }

        /// <summary>
        /// Parses the provided CSV file content.
        /// </summary>
        /// <param name="deviceReportFileContent">The raw content of the csv file, typically as returned by File.ReadAllBytes.</param>
        /// <returns>Returns null if the input data cannot be parsed. Otherwise returns the parsed data.</returns>
        public List<DeviceReportDeviceData> TryParse(byte[] deviceReportFileContent)
        {
            CsvData csvData = null;

            foreach (var separator in csvSeparators)
            {
                var tryData = CsvData.Parse(deviceReportFileContent, separator);
                if (tryData == null)
                {
                    continue;
                }

                // Accept this data if we didn't have any previous data, or if this data has more columns than the previous data we were able to parse
                if (csvData == null || csvData.Keys.Length < tryData.Keys.Length)
                {
                    csvData = tryData;
                }
            }

            // Specified file content could not be parsed
            if (csvData == null || csvData.Count == 0)
            {
                return null;
            }

            var columnIndicesForLanguages = GetColumnIndicesForLanguages(csvData);
            if (columnIndicesForLanguages.Count == 0)
            {
                return null;
            }

            // Find the mapping of column indices with the highest total number of columns - this mapping is the most likely
            // the best language to use
            var bestLanguageIndex = 0;
            var maxColumnCount = 0;
            for (var i = 0; i < columnIndicesForLanguages.Count; i++)
            {
                if (columnIndicesForLanguages[i].Count > maxColumnCount)
                {
                    maxColumnCount = columnIndicesForLanguages[i].Count;
                    bestLanguageIndex = i;
                }
            }

            var result = new List<DeviceReportDeviceData>();
            for (var i = 0; i < csvData.Count; i++)
            {
                var info = new DeviceReportDeviceData();
                // Only recognized columns are assigned; other columns in the row are dropped.
                foreach (var keyValuePair in columnIndicesForLanguages[bestLanguageIndex])
                {
                    info.AssignValue(keyValuePair.Key, csvData[i, keyValuePair.Value]);
                }

                result.Add(info);
            }

            return result;
        }

        /// <summary>
        /// For each language, maps English column name to column index. Languages that recognize no
        /// header are omitted, so list positions are not language indices.
        /// </summary>
        private List<Dictionary<string, int>> GetColumnIndicesForLanguages(CsvData csvData)
        {
            var languageColumns = new List<Dictionary<string, int>>();

            for (var language = 0; language < DeviceReportTranslationUtility.LanguageCount; language++)
            {
                var translatedForLanguage = GetEnglishNameForColumns(csvData, language);

                var dictionary = new Dictionary<string, int>();
                for (var i = 0; i < translatedForLanguage.Length; ++i)
                {
                    // Columns no language matches are skipped, and for a duplicate header only the
                    // first index is kept.
                    if (translatedForLanguage[i] == null || dictionary.ContainsKey(translatedForLanguage[i]))
                    {
                        // Duplicate Device Report file column names shouldn't happen, but we need to make some kind of sanity check
                        continue;
                    }

                    dictionary.Add(translatedForLanguage[i], i);
                }

                if (dictionary.Count > 0)
                {
                    languageColumns.Add(dictionary);
                }
            }

            return languageColumns;
        }

        private static string[] GetEnglishNameForColumns(CsvData csvData, int languageIndex)
        {
            var translatedForLanguage = new string[csvData.Keys.Length];

            for (var i = 0; i < csvData.Keys.Length; ++i)
            {
                translatedForLanguage[i] = DeviceReportTranslationUtility.GetEnglish(languageIndex, csvData.Keys[i]);
            }

            return translatedForLanguage;
        }
    }
}
