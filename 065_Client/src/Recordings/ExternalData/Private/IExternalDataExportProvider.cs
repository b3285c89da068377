/*
 * Declares an asynchronous, cancellable export of external data results, with their column
 * headers, to a file path.
 */
using Client.Common.UI.UIHelpers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recordings.ExternalData.Private
{
    internal interface IExternalDataExportProvider
    {
        Task ExportDataAsync(string path, IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataList, CancellationToken ct);
    }
}
