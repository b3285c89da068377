/*
 * Starts a server job that collects non-indexed files on one disk, then reports the client's share
 * of that job as done. The facade creates the job and returns one handle holding the server id,
 * the root job handle and the client job handle. The root job is started, the client job for that
 * server and root handle is fetched and registered, and an empty placeholder result is reported
 * for it. A communication failure is logged and rethrown.
 */
using Client.Configuration.Storage.Management.Private;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Application.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
  internal class NonIndexedFilesService : INonIndexedFilesService
  {
    private readonly INonIndexedFilesFacade nonIndexedFilesFacade;
    private readonly ILongRunningFacade longRunningFacade;
    /// <summary>
    /// Maps a server id and root job handle to the client-side job object that registers and
    /// reports the client part.
    /// </summary>
    private readonly Func<ServerId, Guid, IClientJob> clientJobEventProvider;

    public NonIndexedFilesService(INonIndexedFilesFacade nonIndexedFilesFacade, ILongRunningFacade longRunningFacade, Func<ServerId, Guid, IClientJob> clientJobEventProvider)
    {
      this.nonIndexedFilesFacade = nonIndexedFilesFacade;
      this.longRunningFacade = longRunningFacade;
      this.clientJobEventProvider = clientJobEventProvider;
    }

    public async Task CollectNonIndexedFilesAsync(IdDto diskId)
    {
      try
      {
        CollectNonIndexedFilesHandleDto handleId = await nonIndexedFilesFacade.CreateCollectNonIndexedFilesJobAsync(diskId);

        await longRunningFacade.StartRootJobAsync(handleId.ServerId, handleId.RootJobHandle, CancellationToken.None);

        IClientJob clientJob = clientJobEventProvider(handleId.ServerId, handleId.RootJobHandle);
        // The client handle is registered on the job before completion is reported for that same
        // handle.
        clientJob.Register(handleId.ClientJobHandle);

        // CancellationToken.None is passed, as it is to StartRootJobAsync, so neither call can be
        // cancelled from here.
        await clientJob.ReportClientFinishedAsync(handleId.ClientJobHandle, new ClientPlaceholderResultDto(), CancellationToken.None);
      }
      catch (CommunicationException e)
      {
        // Only CommunicationException is logged; the rethrow keeps the failure visible to callers,
        // and other exceptions pass through unlogged.
        Log.Warn($"Failed to start a collect non-indexed files job on server {diskId.ServerId} : {e.Message}.");
        throw;
      }
    }
  }
}
