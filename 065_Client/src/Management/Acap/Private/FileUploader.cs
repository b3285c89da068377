/*
 * Sends local files to a server through the injected file transfer and returns the Guid handle the
 * transfer gives for each file. The single-file method passes the transfer's result straight
 * through. The list method uploads one file at a time, awaiting each upload before starting the
 * next, so the handles come back in the same order as the paths.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Common.FileTransferring;

namespace Client.Management.Acap.Private
{
    /// <summary>
    /// Wrapper to handle the upload of acap to the server
    /// </summary>
    internal class FileUploader: IFileUploader
    {
        private readonly IFileTransfer fileTransfer;

        public FileUploader(IFileTransfer fileTransfer)
        {
            this.fileTransfer = fileTransfer;
        }

        /// <inheritdoc />
        public async Task<Guid> TryUploadFileToServerAsync(ServerId serverId, string filePath, CancellationToken ct)
        {
            Parameter.RequiresNotNull(filePath, nameof(filePath));

            return await fileTransfer.TryUploadFileAsync(serverId, filePath, ct);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Guid>> UploadFilesToServerAsync(ServerId serverId, IReadOnlyList<string> filePaths, CancellationToken ct)
        {
            Parameter.RequiresNotNull(filePaths, nameof(filePaths));
            
            var fileHandles = new List<Guid>();

            foreach (var item in filePaths)
            {
                // Whatever Guid the try call returns is added without a check, so the list has one
                // entry per path unless a call throws.
                var fileHandle = await fileTransfer.TryUploadFileAsync(serverId, item, ct);
                fileHandles.Add(fileHandle);
            }

            return fileHandles;
        }
    }
}
