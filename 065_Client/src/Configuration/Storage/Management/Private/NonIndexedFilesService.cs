/*
 * Asks the server, through the injected facade, to start a job that collects non-indexed files for
 * one disk. If that call fails with a communication error, it logs a warning naming the disk's
 * server and passes the error on to the caller.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Storage.Management.Private
{
    internal class NonIndexedFilesService : INonIndexedFilesService
    {
        private readonly INonIndexedFilesFacade nonIndexedFilesFacade;

        public NonIndexedFilesService(INonIndexedFilesFacade nonIndexedFilesFacade)
        {
            this.nonIndexedFilesFacade = nonIndexedFilesFacade;
        }

        public async Task CollectNonIndexedFilesAsync(IdDto diskId)
        {
            try
            {
                await this.nonIndexedFilesFacade.CollectNonIndexedFilesJobAsync(diskId);
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Failed to start a collect non-indexed files job on server {diskId.ServerId} : {e.Message}.");
                // Rethrown after logging so callers still see the failure; other exception types
                // are neither caught nor logged here.
                throw;
            }
        }
    }
}
