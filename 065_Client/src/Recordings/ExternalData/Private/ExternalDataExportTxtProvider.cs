/*
 * Writes external data results to a file as comma-separated text. The first line holds the time
 * and source captions, a server caption when more than one server is known, and the remaining
 * column headers; each result then takes one line in the same column order. The whole text is
 * built in memory and written once at the end, on a thread-pool thread. The StreamWriter creates
 * the file before the loop, so a cancelled export leaves an empty file behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Common.UI.UIHelpers;
using Client.Properties;

namespace Client.Recordings.ExternalData.Private
{
    class ExternalDataExportTxtProvider : IExternalDataExportProvider
    {
        const char Separator = ',';

        readonly IServerInformationService serverInformationService;

        public ExternalDataExportTxtProvider(IServerInformationService serverInformationService)
        {
            this.serverInformationService = serverInformationService;
        }

        public async Task ExportDataAsync(string path, IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataList, CancellationToken ct)
        {
            // Time, source and server are dropped from the headers because they are always written
            // as the fixed leading columns.
            await Task.Run(() => ExportExternalData(path, headers.Where(FilterOutUnnecessaryColumns)
                                                               .Select(c => c.ColumnHeader)
                                                               .AsReadOnly(),
                                                          externalDataList,
                                                          ct), ct);
        }
        
        void ExportExternalData(string path,
                                IReadOnlyList<string> headers,
                                IEnumerable<ExternalDataResultModel> externalDataList,
                                CancellationToken ct)
        {
            using (TextWriter export = new StreamWriter(path))
            {
                var lineToWrite = new StringBuilder();
                lineToWrite.Append(Resources.Time);
                lineToWrite.Append(Separator);
                lineToWrite.Append(Resources.ExternalDataSideBar_Source);
                // ToExportFormat checks the same flag, so header and data lines have the same
                // number of columns.
                if (serverInformationService.HasMoreThanOneServer)
                {
                    lineToWrite.Append(Separator);
                    lineToWrite.Append(Resources.Server);
                }

                foreach (string x in headers)
                {
                    lineToWrite.Append(Separator);
                    lineToWrite.Append(x);
                }

                foreach (var y in externalDataList)
                {
                    ct.ThrowIfCancellationRequested();
                    // The line break comes before each row, and the final WriteLine ends the last
                    // line.
                    lineToWrite.Append(export.NewLine);
                    lineToWrite.Append(string.Join(Separator.ToString(), ToExportFormat(headers, y)));
                }

                export.WriteLine(lineToWrite);
            }
        }

        IEnumerable<string> ToExportFormat(IEnumerable<string> headers, ExternalDataResultModel externalDataResultModel)
        {
            var result = new List<string>();

            // Time is written in local time using the current culture's format.
            result.Add(externalDataResultModel.OccurrenceTimeUtc.ToLocalTime().ToString(CultureInfo.CurrentCulture));
            result.Add(externalDataResultModel.SourceName.ToString());
            var resultList = result;

            if (serverInformationService.HasMoreThanOneServer)
                resultList.Add(externalDataResultModel.ServerName);

            var data = externalDataResultModel.Data;

            foreach (var header in headers)
            {
                // A missing field gives an empty cell so later columns stay aligned. Example: with
                // headers Plate and Speed and only Plate present, the row ends in "ABC,".
                resultList.Add(data.TryGetValue(header, out var value)
                                   ? value.ExportValue()
                                   : string.Empty);
            }

            return resultList;
        }

        /// <summary>
        /// Compares case-insensitively with the localized captions of the fixed leading columns.
        /// </summary>
        static bool FilterOutUnnecessaryColumns(ColumnDescriptor columnDescriptor) => !string.Equals(columnDescriptor.ColumnHeader, Resources.Time, StringComparison.OrdinalIgnoreCase)
                                                                                    && !string.Equals(columnDescriptor.ColumnHeader, Resources.ExternalDataSideBar_Source, StringComparison.OrdinalIgnoreCase)
                                                                                    && !string.Equals(columnDescriptor.ColumnHeader, Resources.Server, StringComparison.OrdinalIgnoreCase);
    }
}
