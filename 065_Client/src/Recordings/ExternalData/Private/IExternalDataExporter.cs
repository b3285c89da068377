/*
 * Declares an export of external data results with headers to a path. It also declares a prompt,
 * shown over an owner window, about opening the export folder.
 */
using System.Windows;
using Client.Common.UI.UIHelpers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recordings.ExternalData.Private
{
    internal interface IExternalDataExporter
    {
        Task ExportDataListAsync(string path, IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataList, CancellationToken ct);

        void AskOpenExportFolder(Window owner, string path);

    }
}
