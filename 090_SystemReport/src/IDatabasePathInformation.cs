/*
 * Exposes full file paths of the three server database files.
 */
namespace SystemReport;

public interface IDatabasePathInformation
{
    string MainDatabaseFilePath { get; }

    string LogDatabaseFilePath { get; }

    string RecordingDatabaseFilePath { get; }
}
