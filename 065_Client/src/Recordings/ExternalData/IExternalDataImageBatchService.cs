using Client.Recordings.ExternalData.Private.FieldValue;

namespace Client.Recordings.ExternalData
{
    /// <summary>
    /// Batches image downloads, starting and stopping them as field values load and unload on
    /// screen.
    /// </summary>
    internal interface IExternalDataImageBatchService
    {
        /// <summary>
        /// Cancel image fetching for all requests.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Request image if not already loaded.
        /// </summary>
        void ImageFieldValueLoaded(ExternalDataImageFieldValue externalDataImageFieldValue);

        /// <summary>
        /// Unrequest image if requested and not already loaded.
        /// </summary>
        void ImageFieldValueUnloaded(ExternalDataImageFieldValue externalDataImageFieldValue);
    }
}
