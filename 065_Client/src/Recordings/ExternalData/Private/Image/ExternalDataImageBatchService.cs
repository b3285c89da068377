/*
 * Images are loaded for image field values as they appear on screen. When a value loads, it is set
 * to Loading and then filled either from the shared image cache or by queuing it in a batcher
 * whose batch function is FetchImagesAsync, with Delay set to 1.5 seconds. Each response is
 * matched back to the values that requested it, then cached, decoded into a frozen BitmapImage and
 * applied. All property changes run on the UI thread. Most updates only touch values that are
 * still Loading, so a value unloaded to Collapsed in the meantime is left alone. Cancel stops
 * pending batches and the fetch in flight.
 */
namespace Client.Recordings.ExternalData.Private.Image
{
    using CA.Core.Collections;
    using Client.Common.Cache.ExternalData;
    using Client.Common.UI.UIHelpers;
    using Client.Recordings.ExternalData.Private.FieldValue;
    using Telvonex.UI.UIDispatcher;
    using WindowsClientApi.VideoSourceHandling.ExternalData;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using CA.Core.Remoting;
    using Client.Common;

    internal class ExternalDataImageBatchService : IExternalDataImageBatchService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IExternalDataFacade externalDataFacade;
        private readonly IExternalDataImageCacheService imageCacheService;

        private readonly BatchHelper<ExternalDataImageFieldValue> fetchImageBatcher
            = new BatchHelper<ExternalDataImageFieldValue>();

        /// <summary>
        /// One token source is shared by every fetch since the last Cancel; FetchImagesAsync
        /// creates it lazily, and Cancel disposes it and sets it to null so the next batch starts
        /// with a fresh one.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public ExternalDataImageBatchService(
            IDispatcherService dispatcherService,
            IExternalDataFacade externalDataFacade,
            IExternalDataImageCacheService imageCacheService)
        {
            this.dispatcherService = dispatcherService;
            this.externalDataFacade = externalDataFacade;
            this.imageCacheService = imageCacheService;

            this.fetchImageBatcher.BatchFunc = this.FetchImagesAsync;
            this.fetchImageBatcher.Delay = TimeSpan.FromSeconds(1.5d);
        }

        public void Cancel()
        {
            this.fetchImageBatcher.Cancel();

            this.cancellationTokenSource?.Cancel();
            this.cancellationTokenSource?.Dispose();
            this.cancellationTokenSource = null;
        }

        public void ImageFieldValueLoaded(ExternalDataImageFieldValue externalDataImageFieldValue)
        {
            // SetImageData and SetImageFromImageData take collections, so the single value is
            // wrapped in a one-element array.
            ExternalDataImageFieldValue[] Values() => new[] { externalDataImageFieldValue };

            // Requests are grouped by component, so a value without one cannot be fetched and
            // fails straight away.
            if (externalDataImageFieldValue.ComponentId == null)
            {
                this.SetImageData(Values(), ImageStatus.Error, errorMessage: "Missing component");
                return;
            }

            // Setting Loading first matters, because the later updates only apply to values that
            // are still Loading.
            this.SetImageData(Values(), ImageStatus.Loading);

            // The cache key is the server plus the address; the component is not part of it, so
            // the same address seen under two components shares one cache entry.
            var key = (externalDataImageFieldValue.ServerId, externalDataImageFieldValue.Uri);
            if (this.imageCacheService.TryGetValue(key, out var imageData))
            {
                this.SetImageFromImageData(key, imageData, Values());
            }
            else
            {
                this.fetchImageBatcher.AddRequest(externalDataImageFieldValue);
            }
        }

        public void ImageFieldValueUnloaded(ExternalDataImageFieldValue externalDataImageFieldValue)
        {
            // The value is removed from the pending batch if it is still there; its Collapsed
            // status also makes any response that arrives later skip it.
            this.fetchImageBatcher.RemoveRequest(externalDataImageFieldValue);
            this.SetImageData(
                new[] { externalDataImageFieldValue },
                ImageStatus.Collapsed);
        }

        private async Task FetchImagesAsync(IReadOnlyList<ExternalDataImageFieldValue> externalDataImageFieldValues)
        {
            this.cancellationTokenSource = this.cancellationTokenSource ?? new CancellationTokenSource();

            // The callback handles each response DTO against the whole list of values that made up
            // this batch.
            var results = new RemoteResults<ImageFetchResponseDto>(imageFetchResponseDto =>
            {
                this.HandleImageFetchResponseDto(imageFetchResponseDto, externalDataImageFieldValues);
            });

            var imageFetchRequestDtos = ExternalDataImageConverter.ToImageFetchRequestDtos(externalDataImageFieldValues);

            await this.externalDataFacade.FetchImagesAsync(
                imageFetchRequestDtos,
                results,
                this.cancellationTokenSource.Token);
        }

        private void HandleImageFetchResponseDto(
            ImageFetchResponseDto imageFetchResponseDto,
            IReadOnlyList<ExternalDataImageFieldValue> externalDataImageFieldValues)
        {
            // A response carries no reference to the value that requested it, so values are
            // matched on server (compared as Guid), component and address; every duplicate in the
            // batch matches.
            var originalImageFieldValues = externalDataImageFieldValues
                .Where(value =>
                    (Guid)value.ServerId == (Guid)imageFetchResponseDto.ServerId &&
                    value.ComponentId == imageFetchResponseDto.ComponentId &&
                    value.Uri == imageFetchResponseDto.AbsoluteUri)
                .ToList();

            if (!imageFetchResponseDto.IsImageFetchSuccessful)
            {
                this.SetImageData(
                    originalImageFieldValues,
                    ImageStatus.Error,
                    errorMessage: imageFetchResponseDto.ErrorMessage,
                    filter: value => value.Status == ImageStatus.Loading);
                return;
            }

            // A successful fetch still fails unless the MIME type begins with "image/", as in
            // "image/png".
            if (!imageFetchResponseDto.MimeType.StartsWith("image/", StringComparison.InvariantCulture))
            {
                this.SetImageData(
                    originalImageFieldValues,
                    ImageStatus.Error,
                    errorMessage: "Invalid Image",
                    filter: value => value.Status == ImageStatus.Loading);
                return;
            }

            var key = (imageFetchResponseDto.ServerId, imageFetchResponseDto.AbsoluteUri);
            // The bytes are cached before they are decoded, so data that later fails to decode is
            // cached too.
            this.imageCacheService.AddOrUpdate(key, imageFetchResponseDto.ImageData);
            this.SetImageFromImageData(key, imageFetchResponseDto.ImageData, originalImageFieldValues);
        }

        private void SetImageFromImageData(
            (ServerId Server, Uri Uri) key,
            byte[] imageData,
            IReadOnlyList<ExternalDataImageFieldValue> imageValues)
        {
            try
            {
                var image = this.ToBitmapImage(imageData, key);

                this.SetImageData(
                    imageValues,
                    ImageStatus.Ready,
                    image,
                    filter: value => value.Status == ImageStatus.Loading);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Getting Bitmap image for uri '{key.Uri}' from server '{key.Server}' failed: {e}");
                this.SetImageData(
                    imageValues,
                    ImageStatus.Error,
                    errorMessage: "Unreadable Image",
                    filter: value => value.Status == ImageStatus.Loading);
            }
        }

        /// <summary>
        /// Status is assigned after Source and ErrorMessage, so handlers reacting to a status
        /// change already find the new image or message; a null filter updates every value.
        /// </summary>
        private void SetImageData(
            IEnumerable<ExternalDataImageFieldValue> externalDataImageFieldValues,
            ImageStatus status,
            ImageSource source = null,
            string errorMessage = null,
            Func<ExternalDataImageFieldValue, bool> filter = null)
        {
            // The enumerable is only read inside the UI-thread callback, so a lazy sequence is
            // evaluated there.
            this.dispatcherService.DispatchOnUIThread(() =>
            {
                foreach (var value in externalDataImageFieldValues)
                {
                    if (filter == null || filter(value))
                    {
                        value.Source = source;
                        value.ErrorMessage = errorMessage;
                        value.Status = status;
                    }
                }
            });
        }

        private BitmapImage ToBitmapImage(byte[] imageData, (ServerId Server, Uri Uri) key)
        {
            if (imageData == null)
            {
                return null;
            }

            using (var byteArrayStream = new MemoryStream(imageData))
            {
                try
                {
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // OnLoad reads all the bytes during EndInit, so the memory stream can be
                    // disposed when the using block ends.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = byteArrayStream;
                    bitmapImage.EndInit();

                    // Freezing lets the image, built off the UI thread, be used on the UI thread.
                    bitmapImage.Freeze();

                    return bitmapImage;
                }
                catch (NotSupportedException e)
                {
                    // Caught by BitmapDecoder.Create(), file may have zero size or not be an image
                    Log.Warn($"Creating BitmapImage for uri '{key.Uri}' from server '{key.Server}' failed; image data might be corrupt or zero file size: {e}");
                    return null;
                }
                finally
                {
                    UISafeRunner.EnsureSafeThreadPoolAccess(this.dispatcherService);
                }
            }
        }
    }
}
