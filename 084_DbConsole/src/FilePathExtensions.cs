/*
 * Classifies a path as a cluster backup or a database backup by its file extension alone, compared
 * case-insensitively; the FilePath overloads pass their FullName to the string overloads.
 */
using DbConsole.CommandLine.Path;

namespace DbConsole;

internal static class FilePathExtensions
{
    public static bool IsClusterBackupFile(this FilePath filePath)
    {
        return filePath.FullName.IsClusterBackupFile();
    }

    public static bool IsClusterBackupFile(this string filePath)
    {
        // Path.GetExtension keeps the leading dot, so "a.DBCBACKUP" matches, while a name with no
        // extension yields an empty string and never matches.
        return string.Equals(Path.GetExtension(filePath), ".dbcbackup", StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool IsDatabaseBackupFile(this FilePath filePath)
    {
        return filePath.FullName.IsDatabaseBackupFile();
    }

    public static bool IsDatabaseBackupFile(this string filePath)
    {
        return string.Equals(Path.GetExtension(filePath), ".dbbackup", StringComparison.InvariantCultureIgnoreCase);
    }
}
