using System.Diagnostics;
using DatabaseManagement.RuntimeEnvironment;

namespace DatabaseManagement.Tools;

/// <summary>
/// Runs one PostgreSQL tool from the installation's "bin" folder ("pg_dump.exe" on Windows,
/// "pg_dump" elsewhere) and returns its exit code. Error lines, and output lines no handler takes,
/// go to the tool logger; a handler gets the output as lines or as the raw stream.
/// </summary>
internal abstract class CommandLineTool
{
    private readonly IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider;
    private readonly Func<ICommandLineToolLogger> loggerProvider;

    protected CommandLineTool(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider, Func<ICommandLineToolLogger> loggerProvider)
    {
        this.postgreSqlInstallationLocationProvider = postgreSqlInstallationLocationProvider;
        this.loggerProvider = loggerProvider;
    }

    protected abstract string ToolFileName { get; }

    private string ToolFilePath => Path.Combine(
        postgreSqlInstallationLocationProvider.PostgreSqlInstallationPath,
        "bin",
        OperatingSystem.IsWindows() ? ToolFileName : Path.GetFileNameWithoutExtension(ToolFileName));

    protected Task<int> RunAsync(string arguments, CancellationToken ct, Action<IProcessOutputLineStreamer> standardOutputHandler)
    {
        return RunAsync(arguments, ct, lines =>
        {
            standardOutputHandler(lines);
            return Task.CompletedTask;
        });
    }

    protected Task<int> RunAsync(string arguments, CancellationToken ct, Func<Stream, Task> standardOutputStreamHandler)
    {
        return RunProcessAsync(arguments, ct, standardOutputStreamHandler, null, false);
    }

    /// <summary>
    /// With detached set (pg_ctl start), only the tool's exit is awaited, not the end of its output,
    /// which the server it started keeps open.
    /// </summary>
    protected Task<int> RunAsync(string arguments, CancellationToken ct,
        Func<IProcessOutputLineStreamer, Task>? standardOutputHandler = null,
        Func<IProcessOutputLineStreamer, Task>? standardErrorHandler = null,
        bool detached = false)
    {
        return RunProcessAsync(arguments, ct, null, (standardOutputHandler, standardErrorHandler), detached);
    }

    private async Task<int> RunProcessAsync(string arguments, CancellationToken ct,
        Func<Stream, Task>? streamHandler,
        (Func<IProcessOutputLineStreamer, Task>? Output, Func<IProcessOutputLineStreamer, Task>? Error)? lineHandlers,
        bool detached)
    {
        var toolFilePath = ToolFilePath;
        var logger = loggerProvider().Initialize(ToolFileName);
        logger.LogStart(toolFilePath, arguments);

        using var process = new Process
        {
            StartInfo = new ProcessStartInfo(toolFilePath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = !detached,
                RedirectStandardError = !detached
            }
        };
        process.Start();

        using var killOnCancel = ct.Register(() =>
        {
            try { process.Kill(entireProcessTree: true); } catch (InvalidOperationException) { }
        });

        if (!detached)
        {
            var outputTask = streamHandler != null
                ? streamHandler(process.StandardOutput.BaseStream)
                : ReadLinesAsync(process.StandardOutput, logger.LogOutputLine, lineHandlers?.Output, ct);
            var errorTask = ReadLinesAsync(process.StandardError, logger.LogErrorLine, lineHandlers?.Error, ct);
            try
            {
                await Task.WhenAll(outputTask, errorTask);
            }
            finally
            {
                await process.WaitForExitAsync(CancellationToken.None);
            }
        }

        await process.WaitForExitAsync(ct);
        logger.LogExit(process.ExitCode);
        return process.ExitCode;
    }

    /// <summary>
    /// Without a handler each line is logged; with one, the lines go to the handler (on its own
    /// task, as it enumerates blocking) and what it leaves unread is drained.
    /// </summary>
    private static async Task ReadLinesAsync(StreamReader reader, Action<string> log, Func<IProcessOutputLineStreamer, Task>? handler, CancellationToken ct)
    {
        if (handler == null)
        {
            while (await reader.ReadLineAsync(ct) is { } line)
                log(line);
            return;
        }

        var streamer = new ProcessOutputLineStreamer(ct);
        var consumer = Task.Run(() => handler(streamer), ct);
        _ = consumer.ContinueWith(_ => streamer.Abandon(), TaskScheduler.Default);
        try
        {
            try
            {
                while (await reader.ReadLineAsync(ct) is { } line)
                    streamer.AddLine(line);
            }
            finally
            {
                streamer.EndOfOutput();
            }

            await consumer;
        }
        finally
        {
            streamer.Dispose();
        }
    }
}
