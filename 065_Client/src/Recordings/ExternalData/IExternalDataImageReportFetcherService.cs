using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.Recordings.ExternalData.Private.Pdf;

namespace Client.Recordings.ExternalData
{
    /// <summary>
    /// Starts the image downloads for a report and returns the fields before they have finished.
    /// </summary>
    internal interface IExternalDataImageReportFetcherService
    {
        /// <summary>
        /// Collects images from fieldValues starts downloading and puts them into pdfDataFields
        /// </summary>
        /// <param name="externalDataResultModel">Collecting fieldValues from this argument</param>
        /// <returns>Return pdfDataFields, with task which is downloading the images</returns>
        Task<IReadOnlyList<PdfDataField>> ImageFieldValueLoadingForReportAsync(IReadOnlyList<ExternalDataResultModel> externalDataResultModel, CancellationToken ct);
    }
}
