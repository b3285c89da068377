/*
 * Reports whether at least one of the three server database files exists on disk, using the shared
 * database path information and a file wrapper.
 */
using CA.Core.FileSystem;

namespace SystemReport.Private.Utilities;

internal sealed class DatabaseFileUtility : IDatabaseFileUtility
{
    private readonly IDatabasePathInformation databasePathInformation;
    private readonly IFileWrapper fileWrapper;

    public DatabaseFileUtility(IDatabasePathInformation databasePathInformation, IFileWrapper fileWrapper)
    {
        this.databasePathInformation = databasePathInformation;
        this.fileWrapper = fileWrapper;
    }

    public bool AnyDatabaseFileExists()
    {
        // The || checks stop at the first file found, in the order main, log, recording, so later
        // paths are only checked when earlier ones are absent.
        return fileWrapper.Exists(databasePathInformation.MainDatabaseFilePath) ||
               fileWrapper.Exists(databasePathInformation.LogDatabaseFilePath) ||
               fileWrapper.Exists(databasePathInformation.RecordingDatabaseFilePath);
    }
}
