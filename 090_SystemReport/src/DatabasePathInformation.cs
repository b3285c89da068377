/*
 * Builds full paths for the main, log and recording database files by joining the server databases
 * folder from ILocations with file names that each subclass supplies.
 */
using CA.Core.ApplicationSettings;

namespace SystemReport;

public abstract class DatabasePathInformation : IDatabasePathInformation
{
    private readonly ILocations locations;

    protected DatabasePathInformation(ILocations locations)
    {
        this.locations = locations;
    }

    /// <summary>
    /// Each name is combined with the folder as given, so a subclass returns a bare file name.
    /// </summary>
    protected abstract string MainDatabaseName { get; }

    protected abstract string LogDatabaseName { get; }

    protected abstract string RecordingDatabaseName { get; }

    public string MainDatabaseFilePath => Path.Combine(locations.ServerDatabasesFilePath, MainDatabaseName);

    public string LogDatabaseFilePath => Path.Combine(locations.ServerDatabasesFilePath, LogDatabaseName);

    public string RecordingDatabaseFilePath => Path.Combine(locations.ServerDatabasesFilePath, RecordingDatabaseName);
}
