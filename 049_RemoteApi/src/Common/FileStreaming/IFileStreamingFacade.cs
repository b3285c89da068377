namespace WindowsClientApi.Common.FileStreaming
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// Block-wise transfer. The key from StartUploadAsync names the session in later calls for the
    /// same server.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IFileStreamingFacade
    {
        Task<Guid> StartUploadAsync(ServerIdDto serverId, CancellationToken ct);

        Task UploadBlockAsync(ServerIdDto serverId, Guid key, byte[] block, CancellationToken ct);

        /// <summary>
        /// The size is an int, so a file can be at most int.MaxValue bytes.
        /// </summary>
        Task<int> GetFileSizeAsync(ServerIdDto serverId, Guid key, CancellationToken ct);

        /// <summary>
        /// Blocks are fetched by number.
        /// </summary>
        Task<byte[]> DownloadBlockAsync(ServerIdDto serverId, Guid key, int blockNumber, CancellationToken ct);

        Task EndDownloadAsync(ServerIdDto serverId, Guid key, CancellationToken ct);

        /// <summary>
        /// The server fetches the image at the address and stores it as a file; returns the file's key.
        /// </summary>
        Task<Guid> FetchFromUrlAsync(ServerIdDto serverId, Uri fileUrl, ImageFormat imageFormat, CancellationToken ct);

        /// <summary>
        /// The server stores the image data (Base64) as a file; returns the file's key.
        /// </summary>
        Task<Guid> UploadFromImageDataAsync(ServerIdDto serverId, string imageData, ImageFormat imageFormat, CancellationToken ct);
    }
}
