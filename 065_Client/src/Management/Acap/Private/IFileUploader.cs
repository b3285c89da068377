namespace Client.Management.Acap.Private;

using Telvonex.ClientCommunication.Servers;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.Threading;

/// <summary>
/// Uploads files to a server, returning a Guid list for a batch or one Guid for a single file.
/// </summary>
internal interface IFileUploader
{
    Task<IReadOnlyList<Guid>> UploadFilesToServerAsync(ServerId serverId, IReadOnlyList<string> filePaths, CancellationToken ct);
    Task<Guid> TryUploadFileToServerAsync(ServerId serverId, string filePath, CancellationToken ct);
}
