/*
 * Copies the main, recording and log database files into the report's destination folder. Each
 * file keeps its own file name there. All three copies are started together, and the method
 * completes only when every copy has finished.
 */
using Telvonex.SystemReport;
using Telvonex.SystemReport.Utilities;
using CA.Core.SystemReport.Attributes;

namespace SystemReport.Private.Plugins;

[DatabaseInformation]
internal sealed class AllDatabasePlugin : ISystemReportPlugin
{
    private readonly IFileSystemOperations fileSystemOperations;

    private readonly IDatabasePathInformation databasePathInformation;

    public AllDatabasePlugin(IFileSystemOperations fileSystemOperations, IDatabasePathInformation databasePathInformation)
    {
        this.fileSystemOperations = fileSystemOperations;
        this.databasePathInformation = databasePathInformation;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
        await Task.WhenAll(new List<string>
        {
            databasePathInformation.MainDatabaseFilePath,
            databasePathInformation.RecordingDatabaseFilePath,
            databasePathInformation.LogDatabaseFilePath
        }.Select(databaseFile =>
        {
            string? databaseName = Path.GetFileName(databaseFile);
            // Path.GetFileName returns null only for a null path, so a missing path is skipped
            // instead of aborting the other copies.
            if (databaseName == null)
            {
                return Task.CompletedTask;
            }
            string destinationFile = Path.Combine(reportParameters.DestinationFolder, databaseName);
            // Task.WhenAll waits for all three copies; if any copy fails, the awaited task
            // rethrows that failure after the others finish.
            return fileSystemOperations.CopyFileAsync(databaseFile, destinationFile, false, ct);
        }));
    }
}
