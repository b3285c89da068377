using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using CA.Core.FileSystem;
using WindowsClientApi.Common.FileStreaming;
using WindowsClientApi.Common.ServerManagement;
using System.IO;
using ByteArray = System.Byte[];

namespace Client.Common.FileTransferring;

/// <summary>
///     Client implementation of a client/server model file transfer service, bypassing Management Server.
/// </summary>
public class FileTransfer : IFileTransfer
{
    /// <summary>
    /// The size of each upload read and each reused buffer (64 KiB).
    /// </summary>
    private const int BlockSize = 65536;
    private readonly IFileStreamingFacade _fileStreamingFacade;

    /// <summary>
    ///     Constructor specifying the file streaming facade used to transfer the file.
    /// </summary>
    public FileTransfer(IFileStreamingFacade fileStreamingFacade)
    {
        _fileStreamingFacade = fileStreamingFacade;
    }

    /// <summary>
    /// Returns Guid.Empty when the file cannot be read. Cancellation and other exceptions still
    /// propagate.
    /// </summary>
    public async Task<Guid> TryUploadFileAsync(ServerId serverId, string filePath, CancellationToken ct)
    {
        Guid fileHandle = Guid.Empty;
        try
        {
            fileHandle = await UploadFileAsync(serverId, filePath, ct);
        }
        catch (UnauthorizedAccessException e)
        {
            Log.Error("Could not upload file {0}", e);
        }
        catch (FileNotFoundException e)
        {
            Log.Error("Could not upload file {0}", e);
        }
        catch (IOException e)
        {
            Log.Error("Could not upload file {0}", e);
        }

        return fileHandle;
    }

    public async Task<Guid> UploadFileAsync(ServerId serverId, string filePath, CancellationToken ct)
    {
        return await UploadFileAsync(serverId, filePath, null, null, ct);
    }

    /// <summary>
    /// FileShare.Read lets other readers open the file during the upload. The stream is disposed
    /// only after the upload has been awaited.
    /// </summary>
    public async Task<Guid> UploadFileAsync(ServerId serverId, string filePath, ProgressCallback? callback, object? state, CancellationToken ct)
    {
        Log.Debug("Starting upload of {0}", filePath);
        using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            return await UploadFileAsync(serverId, fs, callback, state, ct);
        }
    }

    /// <summary>
    /// Starts an upload to get a key, then sends one block per read until a read returns 0. For a
    /// 150000-byte file the blocks are 65536, 65536 and 18928. An empty stream sends no blocks but
    /// still returns the key.
    /// </summary>
    public async Task<Guid> UploadFileAsync(ServerId serverId, Stream stream, ProgressCallback? callback, object? state, CancellationToken ct)
    {
        ArgumentNullException.ThrowIfNull(stream);

        long byteCount = 0;
        ByteArray block = new byte[BlockSize];
        Guid uploadKey = await _fileStreamingFacade.StartUploadAsync((ServerIdDto)serverId, ct);

        while (true)
        {
            int bytesRead = await ReadAsync(stream, block, 0, BlockSize, ct);
            if (bytesRead == 0)
            {
                break;
            }

            // The same array is refilled on the next read. This relies on the facade being done
            // with it once the await completes.
            if (bytesRead == BlockSize)
            {
                await _fileStreamingFacade.UploadBlockAsync((ServerIdDto)serverId, uploadKey, block, ct);
                byteCount += block.Length;
            }
            else
            {
                // A short read can occur before the end on some streams. Copying to an exact-size
                // array keeps bytes left over from the previous block out of the upload.
                var shrunkBlock = new byte[bytesRead];
                Array.Copy(block, shrunkBlock, bytesRead);
                await _fileStreamingFacade.UploadBlockAsync((ServerIdDto)serverId, uploadKey, shrunkBlock, ct);
                byteCount += shrunkBlock.Length;
            }

            // The callback gets the running total, not the size of this block.
            callback?.Invoke(state, byteCount);
        }

        Log.Debug("Ending upload");

        return uploadKey;
    }

    /// <summary>
    ///     Uploads file data to server and returns a server-unique key to the file.
    /// </summary>
    /// <param name="serverId">BlgsId of server to which the file will be uploaded.</param>
    /// <param name="contents">The contents of the file to be uploaded.</param>
    /// <param name="callback">Callback to be invoked on each transfered block.</param>
    /// <param name="state">Callback state.</param>
    public async Task<Guid> UploadFileAsync(ServerId serverId, ByteArray contents, ProgressCallback? callback, object? state, CancellationToken ct)
    {
        using (var stream = new MemoryStream(contents))
        {
            return await UploadFileAsync(serverId, stream, callback, state, ct);
        }
    }

    /// <summary>
    ///     The file will be downloaded from the internet.
    /// </summary>
    /// <param name="serverId">BlgsId of server to which the file will be uploaded.</param>
    /// <param name="fileUrl">Location of the file.</param>
    /// <param name="imageFormat">Format of the image.</param>
    /// <returns>Server-unique identifier for the uploaded file.</returns>
    public async Task<Guid> FetchFromUrlAsync(ServerId serverId, Uri fileUrl, ImageFormat imageFormat, CancellationToken ct)
    {
        return await _fileStreamingFacade.FetchFromUrlAsync((ServerIdDto)serverId, fileUrl, imageFormat, ct);
    }

    public async Task<Guid> UploadFromImageDataAsync(ServerId serverId, string mapImage, ImageFormat imageFormat, CancellationToken ct)
    {
        return await _fileStreamingFacade.UploadFromImageDataAsync((ServerIdDto)serverId, mapImage, imageFormat, ct);
    }

    /// <summary>
    ///     Get the size of the uploaded file.
    /// </summary>
    /// <param name="serverId">BlgsId for the server.</param>
    /// <param name="key">The server-unique id for a file that has previously been uploaded.</param>
    /// <returns>Size of the uploaded file.</returns>
    public async Task<long> GetFileSizeAsync(ServerId serverId, Guid key, CancellationToken ct)
    {
        return await _fileStreamingFacade.GetFileSizeAsync((ServerIdDto)serverId, key, ct);
    }

    /// <summary>
    /// Only file-access errors are caught. On those, the partly written file is deleted and false
    /// is returned.
    /// </summary>
    public async Task<bool> TryDownloadFileAsync(ServerId serverId, Guid fileHandle, string filePath, CancellationToken ct)
    {
        bool success = false;

        try
        {
            await DownloadFileAsync(serverId, fileHandle, filePath, ct);
            success = true;
        }
        catch (UnauthorizedAccessException e)
        {
            Log.Error("Could not download file {0}", e);
        }
        catch (FileNotFoundException e)
        {
            Log.Error("Could not download file {0}", e);
        }
        catch (IOException e)
        {
            Log.Error("Could not download file {0}", e);
        }

        if (!success)
        {
            FileUtilities.TryDelete(filePath);
        }

        return success;
    }

    /// <summary>
    ///     Download a file from the server and saves it locally.
    /// </summary>
    /// <param name="serverId">BlgsId of server to which the file will be downloaded.</param>
    /// <param name="fileHandle">Key identifying the file on the server.</param>
    /// <param name="filePath">Path to a file where downloaded data can be saved.</param>
    public async Task DownloadFileAsync(ServerId serverId, Guid fileHandle, string filePath, CancellationToken ct)
    {
        await DownloadFileAsync(serverId, fileHandle, filePath, null, null, ct);
    }

    /// <summary>
    ///     Download a file from the server and saves it to disk.
    /// </summary>
    /// <param name="serverId">BlgsId of server to which the file will be downloaded.</param>
    /// <param name="fileHandle">Key identifying the file on the server.</param>
    /// <param name="filePath">Path to a file where downloaded data can be saved.</param>
    /// <param name="callback">Callback to be invoked on each downloaded block.</param>
    /// <param name="state">Callback state.</param>
    public async Task DownloadFileAsync(ServerId serverId, Guid fileHandle, string filePath, ProgressCallback? callback, object? state, CancellationToken ct)
    {
        // FileMode.Create truncates an existing file at this path.
        using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        {
            await DownloadFileAsync(serverId, fileHandle, fs, callback, state, ct);
        }
    }

    /// <param name="serverId">BlgsId of server to which the file will be downloaded.</param>
    /// <param name="fileHandle">Key identifying the file on the server.</param>
    /// <param name="stream">Stream destination for the downlowded file.</param>
    /// <param name="callback">Callback to be invoked on each downloaded block.</param>
    /// <param name="state">Callback state.</param>
    public async Task DownloadFileAsync(ServerId serverId, Guid fileHandle, Stream stream, ProgressCallback? callback, object? state, CancellationToken ct)
    {
        ArgumentNullException.ThrowIfNull(stream);

        int blockCount = 0;
        long byteCount = 0;

        while (true)
        {
            // Blocks are requested by index 0, 1, 2 and so on, because of the post-increment. A
            // null block marks the end.
            ByteArray? block = await _fileStreamingFacade.DownloadBlockAsync((ServerIdDto)serverId, fileHandle, blockCount++, ct);
            if (block == null)
            {
                break;
            }

            await WriteAsync(stream, block, 0, block.Length, ct);
            byteCount += block.Length;

            callback?.Invoke(state, byteCount);
        }

        await _fileStreamingFacade.EndDownloadAsync((ServerIdDto)serverId, fileHandle, ct);
    }

    /// <summary>
    ///     Download a file from the server and saves it to disk.
    /// </summary>
    /// <param name="serverId">BlgsId of server to which the file will be downloaded.</param>
    /// <param name="fileHandle">Key identifying the file on the server.</param>
    public async Task<ByteArray> DownloadFileAsync(ServerId serverId, Guid fileHandle, CancellationToken ct)
    {
        // The buffer is sized from the server's reported length. If the blocks add up to more than
        // that, Array.Copy throws; if they add up to less, the tail stays zero.
        long fileSize = await GetFileSizeAsync(serverId, fileHandle, ct);
        var buffer = new byte[fileSize];
        long bytesRetrieved = 0;

        int blockCount = 0;

        while (true)
        {
            byte[]? block = await _fileStreamingFacade.DownloadBlockAsync((ServerIdDto)serverId, fileHandle, blockCount++, ct);
            if (block == null)
            {
                break;
            }

            Array.Copy(block, 0, buffer, bytesRetrieved, block.Length);
            bytesRetrieved += block.Length;
        }

        // Called once, after the last block has been read.
        await _fileStreamingFacade.EndDownloadAsync((ServerIdDto)serverId, fileHandle, ct);

        return buffer;
    }

    /// <summary>
    /// Bridges the stream's Begin/End pair to a Task; cancellation goes through WithCancellation.
    /// </summary>
    private static Task WriteAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken ct)
    {
        return Task.Factory
                .FromAsync(stream.BeginWrite, stream.EndWrite, buffer, offset, count, null)
                .WithCancellation(ct);
    }

    private static Task<int> ReadAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken ct)
    {
        return Task<int>.Factory
                        .FromAsync(stream.BeginRead, stream.EndRead, buffer, offset, count, null)
                        .WithCancellation(ct);
    }
}
