using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.FileStreaming;

namespace Client.Common.FileTransferring
{
    /// <summary>
    /// Invoked with the caller's own state object and a running byte count; count is a cumulative
    /// total, not the size of one chunk.
    /// </summary>
    public delegate void ProgressCallback(object state, long count);

    public interface IFileTransfer
    {
        /// <summary>
        /// Try to uploads a new file on the server. 
        /// </summary>
        /// <remarks>Will not throw an exception but stop sliently if something goes wrong.</remarks>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="filePath">The file path of the local file that needs to be uploaded.</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        Task<Guid> TryUploadFileAsync(ServerId serverId, string filePath, CancellationToken ct);

        /// <summary>
        /// Uploads a new file on the server.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="filePath">The file path of the local file that needs to be uploaded.</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="filePath"/> must not be null or empty.</exception>
        /// <exception cref="System.IO.IOException">If the file could not be opened or read.</exception>
        Task<Guid> UploadFileAsync(ServerId serverId, string filePath, CancellationToken ct);

        /// <summary>
        /// Uploads a new file on the server.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="filePath">The file path of the local file that needs to be uploaded.</param>
        /// <param name="callback">Optional callback that will be invoked on each chunk sent with the current progress.</param>
        /// <param name="state">A state that will be passed to the callback delegate.</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="filePath"/> must not be null or empty.</exception>
        /// <exception cref="System.IO.IOException">If the file could not be opened or read.</exception>
        Task<Guid> UploadFileAsync(ServerId serverId, string filePath, ProgressCallback callback, object state, CancellationToken ct);

        /// <summary>
        /// Uploads a new file on the server.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="stream">The stream to send through the channel. Will be closed on completion or exception.</param>
        /// <param name="callback">Optional callback that will be invoked on each chunk sent with the current progress.</param>
        /// <param name="state">A state that will be passed to the callback delegate.</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="stream"/> must not be null.</exception>
        /// <exception cref="System.IO.IOException">If the stream could not be read.</exception>
        Task<Guid> UploadFileAsync(ServerId serverId, Stream stream, ProgressCallback callback, object state, CancellationToken ct);

        /// <summary>
        /// Uploads a new file on the server.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="contents">The contents to send through the channel.</param>
        /// <param name="callback">Optional callback that will be invoked on each chunk sent with the current progress.</param>
        /// <param name="state">A state that will be passed to the callback delegate.</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="contents"/> must not be null.</exception>
        /// <exception cref="System.IO.IOException">Failed to write the contents to the file server.</exception>
        Task<Guid> UploadFileAsync(ServerId serverId, byte[] contents, ProgressCallback callback, object state, CancellationToken ct);

        /// <summary>
        /// Fetch a external url file to the server.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="fileUrl">The url of the external file.</param>
        /// <param name="imageFormat">The image format</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="fileUrl"/> must not be null.</exception>
        Task<Guid> FetchFromUrlAsync(ServerId serverId, Uri fileUrl, ImageFormat imageFormat, CancellationToken ct);

        /// <summary>
        /// Convert image data to a file and upload that file to the server.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="mapImage">Data corresponding to image converted to a string</param>
        /// <param name="imageFormat">The image format</param>
        /// <param name="ct"></param>
        /// <returns>The handle of the new (virutal) file that has been uploaded.</returns>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="mapImage"/> must not be null.</exception>
        Task<Guid> UploadFromImageDataAsync(ServerId serverId, string mapImage, ImageFormat imageFormat, CancellationToken ct);

        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="key">The handle of the file, as returned by UploadFile.</param>
        /// <param name="ct"></param>
        /// <returns>The size of the file, in number of bytes.</returns>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        Task<long> GetFileSizeAsync(ServerId serverId, Guid key, CancellationToken ct);

        /// <summary>
        /// Tries to download a file and write its contents to a new file.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="fileHandle">The handle of the file to download, as returned by UploadFile.</param>
        /// <param name="filePath">The path of the new file that will be created.</param>
        /// <param name="ct"></param>
        /// <returns>True if file download process was successful; otherwise, false.</returns>
        Task<bool> TryDownloadFileAsync(ServerId serverId, Guid fileHandle, string filePath, CancellationToken ct);

        /// <summary>
        /// Downloads a file and writes its contents to a new file.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="fileHandle">The handle of the file to download, as returned by UploadFile.</param>
        /// <param name="filePath">The path of the new file that will be created.</param>
        /// <param name="ct"></param>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="Telvonex.Core.Common.Exceptions.ObjectNotFoundServerExceptionDto">If the requested image was not found.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="filePath"/> must not be null or empty.</exception>
        /// <exception cref="System.IO.IOException">If the file could not be created or written to.</exception>
        Task DownloadFileAsync(ServerId serverId, Guid fileHandle, string filePath, CancellationToken ct);

        /// <summary>
        /// Downloads a file and writes its contents to a new file.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="fileHandle">The handle of the file to download, as returned by UploadFile.</param>
        /// <param name="filePath">The path of the new file that will be created.</param>
        /// <param name="callback">Optional callback that will be invoked on each chunk received with the current progress.</param>
        /// <param name="state">A state that will be passed to the callback delegate.</param>
        /// <param name="ct"></param>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="Telvonex.Core.Common.Exceptions.ObjectNotFoundServerExceptionDto">If the requested image was not found.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="filePath"/> must not be null or empty.</exception>
        /// <exception cref="System.IO.IOException">If the file could not be created or written to.</exception>
        Task DownloadFileAsync(ServerId serverId, Guid fileHandle, string filePath, ProgressCallback callback, object state, CancellationToken ct);

        /// <summary>
        /// Downloads a file and writes its contents to a new file.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="fileHandle">The handle of the file to download, as returned by UploadFile.</param>
        /// <param name="stream">The stream to write the file content to. Will be closed on completion or exception.</param>
        /// <param name="callback">Optional callback that will be invoked on each chunk received with the current progress.</param>
        /// <param name="state">A state that will be passed to the callback delegate.</param>
        /// <param name="ct"></param>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="Telvonex.Core.Common.Exceptions.ObjectNotFoundServerExceptionDto">If the requested image was not found.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.InvalidOperationException"><paramref name="stream"/> must not be null.</exception>
        /// <exception cref="System.IO.IOException">If the stream could not be written to.</exception>
        Task DownloadFileAsync(ServerId serverId, Guid fileHandle, Stream stream, ProgressCallback callback, object state, CancellationToken ct);

        /// <summary>
        /// Downloads a file.
        /// </summary>
        /// <param name="serverId">The server id of the file server.</param>
        /// <param name="fileHandle">The handle of the file to download, as returned by UploadFile.</param>
        /// <param name="ct"></param>
        /// <exception cref="Telvonex.Core.Common.Exceptions.TimeoutException">If the command timed out on the server.</exception>
        /// <exception cref="Telvonex.Core.Common.Exceptions.ObjectNotFoundServerExceptionDto">If the requested image was not found.</exception>
        /// <exception cref="WindowsClientApi.DataAccess.Exceptions.ClientServerCommunicationException">The client could not comminicate with the server.</exception>
        /// <exception cref="System.IO.IOException">If the file could not read from disk.</exception>
        /// <returns></returns>
        Task<byte[]> DownloadFileAsync(ServerId serverId, Guid fileHandle, CancellationToken ct);
    }
}
