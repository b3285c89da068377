/*
 * Detects whether a parsed CSV file is a device report by reading its first row as a header. The
 * header cells go to a translation utility, which maps localized header text to English column
 * names. From that map only the Address column (required) and the Tags column (optional) are kept.
 * Null means the file is not treated as a device report.
 */
using Client.Common.CsvParser;
using Client.Configuration.DeviceReportParser.Private;
using System.Collections.Generic;

namespace Client.Configuration.DeviceReportParser
{
    public class DeviceReportColumnIndices
    {
        public int ColumnIndexAddress { get; }
        public int? ColumnIndexTags { get; }

        private DeviceReportColumnIndices(int columnIndexAddress, int? columnIndexTags)
        {
            ColumnIndexAddress = columnIndexAddress;
            ColumnIndexTags = columnIndexTags;
        }

        public static DeviceReportColumnIndices GetFromCsv(Client.Common.CsvParser.CsvData csv)
        {
            // A file with fewer than four columns, or with no rows at all, is rejected before any
            // header lookup.
            if (csv.ColumnCount < 4 || csv.RowCount < 1)
            {
                return null;
            }

            List<string> headerRow = new List<string>(csv.ColumnCount);
            for (int i = 0; i < csv.ColumnCount; i++)
            {
                headerRow.Add(csv[0, i]);
            }
            
            // A null result means the translation utility could not match the header row, and that
            // also rules out a device report.
            Dictionary<string, int> columnIndices = Private.DeviceReportTranslationUtility.GetColumnIndicesForCorrespondingEnglishName(headerRow);
            if (columnIndices == null)
            {
                return null;
            }

            bool hasAddressColumn = columnIndices.TryGetValue("Address", out int tempIndexAddress);
            bool hasTagsColumn = columnIndices.TryGetValue("Tags", out int tempIndexTags);

            // Without an Address column there is no device report, whatever else matched; Tags
            // becomes null when absent, not a default index.
            return hasAddressColumn ?
                new DeviceReportColumnIndices(tempIndexAddress, hasTagsColumn ? (int?)tempIndexTags : null) :
                null;
        }
    }
}
