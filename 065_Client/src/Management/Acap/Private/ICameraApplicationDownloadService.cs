namespace Client.Management.Acap.Private;

using System;
using System.Threading.Tasks;
using System.Threading;

/// <summary>
/// Downloads a camera application from a URI to a local file path, cancellable.
/// </summary>
internal interface ICameraApplicationDownloadService
{
    Task DownloadFileAsync(Uri downloadUri, string applicationFilePath, CancellationToken ct);
}
