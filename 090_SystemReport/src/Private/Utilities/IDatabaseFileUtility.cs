/*
 * Checks whether any server database file is present.
 */
namespace SystemReport.Private.Utilities;

public interface IDatabaseFileUtility
{
    bool AnyDatabaseFileExists();
}
