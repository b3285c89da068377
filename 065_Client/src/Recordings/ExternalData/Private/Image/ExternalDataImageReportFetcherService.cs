/*
 * Collects images for a PDF report. It walks the data of every result model and takes the image
 * values that have a component. Cached bytes are used where present; the remaining values go
 * through ExternalDataImageConverter into a single facade call for reports. Each response that
 * succeeded and whose MIME type starts with "image/" becomes a PdfDataField. Cached images come
 * first in the result, followed by fetched ones. Failed or non-image responses are dropped without
 * any error. Unlike the on-screen path, fetched bytes are not added to the cache.
 */
namespace Client.Recordings.ExternalData.Private.Image
{
    using Client.Common.Cache.ExternalData;
    using Client.Recordings.ExternalData.Private.FieldValue;
    using Client.Recordings.ExternalData.Private.Pdf;
    using WindowsClientApi.VideoSourceHandling.ExternalData;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    internal class ExternalDataImageReportFetcherService : IExternalDataImageReportFetcherService
    {
        private readonly IExternalDataFacade externalDataFacade;
        private readonly IExternalDataImageCacheService externalDataImageCacheService;

        public ExternalDataImageReportFetcherService(
            IExternalDataFacade externalDataFacade,
            IExternalDataImageCacheService externalDataImageCacheService)
        {
            this.externalDataFacade = externalDataFacade;
            this.externalDataImageCacheService = externalDataImageCacheService;
        }

        public async Task<IReadOnlyList<PdfDataField>> ImageFieldValueLoadingForReportAsync(
            IReadOnlyList<ExternalDataResultModel> externalDataResultModelList, CancellationToken ct)
        {
            var imagesForPdfReport = new List<PdfDataField>();
            var imagesToFetch = new List<(string FieldName, ExternalDataImageFieldValue ImageValue)>();

            foreach (var externalDataResultModel in externalDataResultModelList)
            {
                // Each entry pairs a field name with its value; only image values with a component
                // are considered.
                foreach (var (key, value) in externalDataResultModel.Data)
                {
                    if (value is ExternalDataImageFieldValue imageValue && imageValue.ComponentId != null)
                    {
                        // This is the same server-plus-address key the on-screen batch service
                        // uses, so images already shown are reused here.
                        var cacheImageKey = (imageValue.ServerId, imageValue.Uri);
                        if (this.externalDataImageCacheService.TryGetValue(cacheImageKey, out var cachedImageData))
                        {
                            imagesForPdfReport.Add(new PdfDataField(value.DisplayText, cacheImageKey, cachedImageData));
                        }
                        else
                        {
                            imagesToFetch.Add((key, imageValue));
                        }
                    }
                }
            }

            var fetchedImages = await this.FetchImagesAsync(imagesToFetch, ct);

            if (fetchedImages.Any())
            {
                imagesForPdfReport.AddRange(fetchedImages);
            }

            return imagesForPdfReport;
        }

        private async Task<IReadOnlyList<PdfDataField>> FetchImagesAsync(
            IReadOnlyList<(string FieldName, ExternalDataImageFieldValue ImageValue)> externalDataImageFieldList,
            CancellationToken ct)
        {
            var imageFetchRequestDtos =
                ExternalDataImageConverter.ToImageFetchRequestDtos(externalDataImageFieldList
                    .Select(s => s.ImageValue).OfType<ExternalDataImageFieldValue>().AsReadOnly());
            if (imageFetchRequestDtos != null)
            {
                // Cancellation is checked before the remote call is made.
                ct.ThrowIfCancellationRequested();
                var imageFetchResponseDtoList =
                    await this.externalDataFacade.FetchImagesForReportsAsync(imageFetchRequestDtos, ct);

                if (imageFetchResponseDtoList.Any())
                {
                    return this.HandleImageFetchResponseDto(imageFetchResponseDtoList).AsReadOnly();
                }
            }

            return Array.Empty<PdfDataField>();
        }

        /// <summary>
        /// Responses are filtered in the order they arrive, using the same success and MIME checks
        /// as the on-screen path.
        /// </summary>
        private IEnumerable<PdfDataField> HandleImageFetchResponseDto(
            IReadOnlyList<ImageFetchResponseDto> imageFetchResponseDtoList)
        {
            foreach (var imageFetchResponseDto in imageFetchResponseDtoList)
            {
                if (imageFetchResponseDto.IsImageFetchSuccessful &&
                    imageFetchResponseDto.MimeType.StartsWith("image/", StringComparison.InvariantCulture))
                {
                    var key = (imageFetchResponseDto.ServerId, imageFetchResponseDto.AbsoluteUri);
                    // Fetched fields are built from the cache-style key and the bytes alone.
                    yield return new PdfDataField(key, imageFetchResponseDto.ImageData);
                }
            }
        }
    }
}
