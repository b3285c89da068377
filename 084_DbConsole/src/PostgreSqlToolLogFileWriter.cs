/*
 * Writes lines for named tool logs into one file per name in the tools log folder. Every write
 * goes through one blocking queue drained by a single background task, so callers never touch the
 * files and each log keeps its queued order. Activate starts that consumer, and entries queued
 * before it wait in the queue. A file is created, or truncated, on the first line for its name. It
 * is closed when an end-of-log marker for that name is processed or when DeactivateAsync closes
 * all remaining files.
 */
using System.Collections.Concurrent;
using System.Text;

using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using DatabaseManagement.Wrappers;

namespace DbConsole;

[SingleInstance]
internal class PostgreSqlToolLogFileWriter : IPostgreSqlToolLogFileWriter, IAsyncDisposable
{
    /// <summary>
    /// EndOfLog has a null line, and records compare by value, so any entry with a null line equals
    /// the marker; QueueEntry maps null to empty for that reason.
    /// </summary>
    private record LogEntry(string? Line)
    {
        public static LogEntry EndOfLog { get; } = new((string?)null);

        public static implicit operator LogEntry(string? line) => new(line);
    }

    private readonly record struct LogFile(string FilePath, FileStream Stream, StreamWriter Writer);

    private readonly IDbConsoleLocationProvider locationProvider;
    private readonly IDirectoryWrapper directoryWrapper;

    private const string ToolLogFileExtension = ".tlog";
    private readonly BlockingCollection<(string, LogEntry)> logQueue;
    private readonly ConcurrentDictionary<string, LogFile> logFiles;

    private CancellationTokenSource? cts;
    private Task? queueProcessingTask;

    public PostgreSqlToolLogFileWriter(IDbConsoleLocationProvider dbConsoleLocationProvider, IDirectoryWrapper directoryWrapper)
    {
        locationProvider = dbConsoleLocationProvider;
        this.directoryWrapper = directoryWrapper;

        // Collection expressions give an unbounded first-in-first-out BlockingCollection and an
        // empty dictionary.
        logQueue = [];
        logFiles = [];
    }

    public void Activate()
    {
        Asserter.Requires(cts == null, "This method can only be called once.");

        cts = new CancellationTokenSource();
        queueProcessingTask = ProcessQueueAsync(cts.Token);

        Log.Debug($"{nameof(PostgreSqlToolLogFileWriter)} task started");
    }

    public async Task DeactivateAsync()
    {
        if (queueProcessingTask == null)
            return;

        Log.Debug($"Shutting down {nameof(PostgreSqlToolLogFileWriter)} task");

        // Stops new entries; the consuming enumeration then ends by itself once the queue has been
        // drained.
        logQueue.CompleteAdding();

        // Waits for the drain to finish or for five seconds, whichever comes first; cancelling
        // afterwards ends a drain that is still running, and any entries left unwritten are
        // dropped.
        await Task.WhenAny(queueProcessingTask, Task.Delay(TimeSpan.FromSeconds(5)));
        await cts!.CancelAsync();

        // Awaiting does not throw on cancellation, because ProcessQueueAsync swallows
        // OperationCanceledException.
        await queueProcessingTask;
        queueProcessingTask = null;

        // Closes the files of logs whose end-of-log marker never arrived.
        foreach (var logFile in logFiles.Values)
        {
            await CloseAsync(logFile);
        }

        Log.Debug($"{nameof(PostgreSqlToolLogFileWriter)} task shutdown completed");
    }

    public void QueueEntry(string logName, string? line = null)
    {
        QueueLogEntry((logName, line ?? string.Empty));
    }

    public void QueueEndOfLog(string logName)
    {
        QueueLogEntry((logName, LogEntry.EndOfLog));
    }

    public async ValueTask DisposeAsync()
    {
        await DeactivateAsync();

        cts?.Dispose();
        logQueue.Dispose();
    }

    private void QueueLogEntry((string logName, LogEntry logEntry) logEntry)
    {
        // Entries arriving after deactivation are ignored instead of reaching Add, which throws
        // once adding is completed.
        if (logQueue.IsAddingCompleted)
            return;

        logQueue.Add(logEntry);
    }

    private async Task ProcessQueueAsync(CancellationToken ct)
    {
        // Yields at once, so Activate gets the task back without running the loop on its own
        // thread.
        await Task.Yield();

        try
        {
            foreach ((string logName, var logEntry) in logQueue.GetConsumingEnumerable(ct))
            {
                try
                {
                    if (logEntry == LogEntry.EndOfLog)
                    {
                        await RemoveLogFileAsync(logName);
                        continue;
                    }

                    var logFile = GetLogFile(logName);
                    await logFile.Writer.WriteLineAsync(logEntry.Line);
                }
                catch (Exception e) when (e.IsNotFatal() && e is not OperationCanceledException)
                {
                    Log.Error($"Failed to write to '{logName}' log: {e}");
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private LogFile GetLogFile(string logName)
    {
        // Only the single consumer task calls this, so each name opens one file. FileMode.Create
        // overwrites an older file of the same name, and FileShare.Read lets others read it while
        // it is written.
        return logFiles.GetOrAdd(logName, _ =>
        {
            directoryWrapper.CreateDirectory(locationProvider.ToolsLogPath);

            string filePath = Path.Combine(locationProvider.ToolsLogPath, logName + ToolLogFileExtension);

            var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
            var streamWriter = new StreamWriter(fileStream, Encoding.UTF8);

            Log.Info($"Opened PostgreSQL tool log file for writing: {filePath}");

            return new LogFile(filePath, fileStream, streamWriter);
        });
    }

    private async Task RemoveLogFileAsync(string logName)
    {
        // A marker for a name with no open file is ignored; a later line under that name opens and
        // truncates the file again.
        if (!logFiles.TryRemove(logName, out var logFile))
            return;

        await CloseAsync(logFile);
    }

    private static async Task CloseAsync(LogFile logFile)
    {
        // The writer is disposed first so that its buffered text is flushed into the stream before
        // the stream closes.
        await logFile.Writer.DisposeAsync();
        await logFile.Stream.DisposeAsync();

        Log.Info($"Closed PostgreSQL tool log file: {logFile.FilePath}");
    }
}
