/*
 * Sends client audit entries to servers by two routes. Batched AddAuditLogDto entries are merged
 * into one queued batch per server. A send loop starts after a one-second delay and drains the
 * queue. A batch is re-queued after five seconds when its server is disconnected or the call fails
 * with a communication or cancellation error. The other PostAuditLog overloads skip the queue and
 * send one entry per call straight away, logging and dropping any non-fatal failure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos;

namespace Client.Common.AuditLogging.Private;

[SingleInstance]
internal class AuditLogService : IAuditLogService
{
    private readonly TimeSpan sendDelay = TimeSpan.FromSeconds(1);
    private readonly TimeSpan retryDelay = TimeSpan.FromSeconds(5);
    private readonly ILogFacade logFacade;
    /// <summary>
    /// Holds at most one ServerAuditLogs per server, because EnqueueItems merges into an existing
    /// batch before enqueuing a new one.
    /// </summary>
    private readonly ConcurrentQueue<ServerAuditLogs> logQueue;
    private readonly IServerInformationService serverInformationService;
    /// <summary>
    /// Makes the search-and-append in EnqueueItems atomic with TryDequeue, so entries are never
    /// appended to a batch after the send loop has taken it.
    /// </summary>
    private readonly object logQueueLock = new();

    /// <summary>
    /// Either the batching delay or the most recent send loop; new posts wait on it before starting
    /// another loop.
    /// </summary>
    private Task latestSendTask;

    public AuditLogService(ILogFacade logFacade, IServerInformationService serverInformationService)
    {
        this.logFacade = logFacade;
        this.serverInformationService = serverInformationService;
        this.logQueue = new ConcurrentQueue<ServerAuditLogs>();
    }

    public void PostAuditLog(ServerId serverId, params AddAuditLogDto[] logEntries)
    {
        this.EnqueueItems(serverId, logEntries);

        // Not awaited, so the post returns while the delay runs; entries posted during the delay
        // join their server's batch, so a burst within the delay is sent as one batch per server.
        this.CreateNewSendTaskAsync().CrashOnFaulted();
    }

    public void PostAuditLog(ServerId serverId, DateTime timestamp, int? loggedObjectId, WindowsClientApi.Common.LogHandling.Dtos.LogType logType, params object[] args)
    {
        var entry = new WindowsClientApi.Common.LogHandling.Dtos.AddLogObjectDto
        {
            Timestamp = timestamp,
            LoggedObjectId = loggedObjectId,
            LogType = logType,
            Args = args
        };

        this.SendUserTriggeredEntryAsync(serverId, entry).CrashOnFaulted();
    }

    public void PostAuditLog(ServerId serverId, DateTime timestamp, int? loggedObjectId, WindowsClientApi.Common.LogHandling.Dtos.DetailedLogType detailedLogType, WindowsClientApi.Common.LogHandling.Dtos.LogCategoryType logCategoryType, params object[] args)
    {
        var entry = new WindowsClientApi.Common.LogHandling.Dtos.AddLogObjectDto
        {
            Timestamp = timestamp,
            LoggedObjectId = loggedObjectId,
            DetailedLogType = detailedLogType,
            LogCategoryType = logCategoryType,
            Args = args
        };

        this.SendUserTriggeredEntryAsync(serverId, entry).CrashOnFaulted();
    }

    public void PostAuditLog(ServerId serverId, IList<AddLogObject> logObjects)
    {
        foreach (var entry in Convert.ToDto(logObjects))
        {
            this.SendUserTriggeredEntryAsync(serverId, entry).CrashOnFaulted();
        }
    }

    /// <summary>
    /// Failures are logged at info level and swallowed; the entry is not retried.
    /// </summary>
    private async Task SendUserTriggeredEntryAsync(ServerId serverId, WindowsClientApi.Common.LogHandling.Dtos.AddLogObjectDto entry)
    {
        try
        {
            await this.logFacade.AddUserTriggedEntriesAsync(serverId, new List<WindowsClientApi.Common.LogHandling.Dtos.AddLogObjectDto> { entry });
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Info("Exception thrown when audit logging. {0}", exception);
        }
    }

    private void EnqueueItems(ServerId serverId, IEnumerable<AddAuditLogDto> addLogObjects)
    {
        lock (this.logQueueLock)
        {
            var logObjectByServer = this.logQueue.FirstOrDefault(x => x.ServerId == serverId);

            if (logObjectByServer is not null)
            {
                logObjectByServer.AddLogObjects.AddRange(addLogObjects);
                return;
            }

            this.logQueue.Enqueue(new ServerAuditLogs(serverId, addLogObjects));
        }
    }

    /// <summary>
    /// Waits retryDelay before re-queuing, and the calling send loop awaits this, so the whole loop
    /// pauses five seconds for each retried batch.
    /// </summary>
    private async Task EnqueueItemsWithDelayAsync(ServerAuditLogs serverAuditLogs)
    {
        await Task.Delay(this.retryDelay);

        this.EnqueueItems(serverAuditLogs.ServerId, serverAuditLogs.AddLogObjects);
    }

    private async Task CreateNewSendTaskAsync()
    {
        // A completed or absent task means no burst is pending, so a fresh one-second delay
        // starts; otherwise the caller waits on the pending delay or running loop.
        if (this.latestSendTask is null || this.latestSendTask.IsCompleted)
        {
            // Queue error codes to be sent only after delay. They are expected to come in batches.
            this.latestSendTask = Task.Delay(this.sendDelay);
        }

        await this.latestSendTask;
        // Each caller that gets past the await assigns a new loop; a loop that finds nothing left
        // exits through HasMoreToSend.
        this.latestSendTask = this.SendAuditLogsAsync();
    }

    private async Task SendAuditLogsAsync()
    {
        // The loop ends once no queued batch belongs to a connected server; batches for
        // disconnected servers stay queued until a later post starts another loop.
        while (this.HasMoreToSend())
        {
            ServerAuditLogs serverAuditLogs;

            lock (this.logQueueLock)
            {
                if (!this.logQueue.TryDequeue(out serverAuditLogs))
                {
                    continue;
                }
            }

            // Dequeue is first-in first-out, so a batch for a disconnected server can be taken
            // even though HasMoreToSend was true because of another server.
            if (!this.serverInformationService.IsConnected(serverAuditLogs.ServerId))
            {
                Log.Info($"Server disconnected when audit logging. Retrying.");
                await this.EnqueueItemsWithDelayAsync(serverAuditLogs);
                continue;
            }

            try
            {
                Log.Debug($"Audit log {serverAuditLogs.AddLogObjects.Count} logs to {serverAuditLogs.ServerId}");

                await this.logFacade.AddClientAuditLogEntryAsync(serverAuditLogs.ServerId, serverAuditLogs.AddLogObjects);
            }
            catch (CommunicationException exception)
            {
                Log.Info("Exception thrown when audit logging. Retrying. {0}", exception);
                await this.EnqueueItemsWithDelayAsync(serverAuditLogs);
            }
            catch (OperationCanceledException exception)
            {
                Log.Info("Exception thrown when audit logging. Retrying. {0}", exception);
                await this.EnqueueItemsWithDelayAsync(serverAuditLogs);
            }
            catch (Exception exception) when(exception.IsNotFatal())
            {
                // Any other non-fatal error drops the batch without re-queuing it.
                Log.Info("Exception thrown when audit logging. Retrying. {0}", exception);
            }
        }
    }

    private bool HasMoreToSend()
    {
        lock (this.logQueueLock)
        {
            return this.logQueue.Any(x => this.serverInformationService.IsConnected(x.ServerId));
        }
    }

    private class ServerAuditLogs
    {
        public ServerAuditLogs(ServerId serverId, IEnumerable<AddAuditLogDto> addLogObjects)
        {
            this.ServerId = serverId;
            // A List argument is kept, not copied, so later merges append to that same list; a
            // params array is copied by ToList.
            this.AddLogObjects = addLogObjects as List<AddAuditLogDto> ?? addLogObjects.ToList();
        }

        public ServerId ServerId { get; }
        public List<AddAuditLogDto> AddLogObjects { get; }
    }
}
