namespace Client.LiveView.Views.Private.Communication
{
    using System;

    using Telvonex.ClientCommunication;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Modules.Progress;

    using Client.Common.FileTransferring;

    using WindowsClientApi.Video.LiveViewLayout;

    /// <summary>
    /// Task enabling an async call to the server for downloading the image linked to a map.
    /// </summary>
    public class DownloadMapImageDataTask : AsyncTask
    {
        #region Private data members
        private readonly MapImageDto mapImageDto;

        #endregion

        #region Construction
        /// <summary>
        /// Constructor for the map image download task.
        /// </summary>
        /// <param name="remoteServer">The remote server to download the image from.</param>
        /// <param name="mapImageDto">Reference to the image to download.</param>
        internal DownloadMapImageDataTask(IRemoteServer remoteServer, MapImageDto mapImageDto)
            : base(remoteServer)
        {
            // The duration is set to the maximum because the download size is unknown when the
            // task is built.
            EstimatedDuration = TimeSpan.MaxValue;
            this.mapImageDto = mapImageDto;
        }
        #endregion
        
        #region Public properties
        /// <summary>
        /// Get the resulted map image.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", 
            "CA1819:PropertiesShouldNotReturnArrays", Justification = "We don't want a list here")]
        public byte[] MapImageData
        {
            // This stays null until the download finishes, and it is also set when a cancel is
            // pending.
            get;
            set;
        }
        #endregion
        
        #region Private/protected methods
        /// <summary>
        /// Override that performs the requested call to the server. Basic flow:
        /// 1. Get the view service of the remote server.
        /// 2. Prepare the download of the image data.
        /// 3. Download the image data, posting progress per chunk.
        /// 4. Return the completion arguments, marked as cancelled if a cancel is pending.
        /// </summary>
        protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
        {
            // Get view service
            using (IServiceHelper<IViewFacade> serviceHelper = RemoteServer.GetFacade<IViewFacade>())
            {
                // Set initial progress
                PostProgress(0);

                // The server first prepares the image and returns an id, which the file transfer
                // calls then use.
                Guid mapImageDataWebId =
                        serviceHelper.Service.PrepareMapImageDataDownload(mapImageDto);

                // The size is cast to int, so it assumes the image is under 2 GB, which is the
                // byte array limit anyway.
                int fileSize = (int)FileTransfer.GetFileSize(RemoteServer, mapImageDataWebId);

                var downloadFile = FileTransfer.DownloadFile(RemoteServer, mapImageDataWebId);

                // Chunks are copied in order, so their combined length must not exceed the
                // reported size or Array.Copy throws.
                int currentOffset = 0;
                byte[] result = new byte[fileSize];

                foreach (byte[] chunk in downloadFile)
                {
                    Array.Copy(chunk, 0, result, currentOffset, chunk.Length);
                    currentOffset += chunk.Length;

                    // This guard avoids dividing by zero for an empty file, in which case no
                    // progress is posted.
                    if (fileSize > 0)
                    {
                        // The multiplication is done before the division to keep integer
                        // precision. For example, 250 of 1000 bytes gives 25.
                        PostProgress(100 * currentOffset / fileSize);
                    }
                }

                MapImageData = result;

                return IsCancelPending ? new AsyncTaskCompletedEventArgs(null, true, this) : new AsyncTaskCompletedEventArgs(null, false, this);
            }
        }
        #endregion
    }
}
