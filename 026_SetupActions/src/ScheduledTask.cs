using System.Globalization;
using System.Text;
using CA.Core.Processes;
using SetupActions.Properties;

namespace SetupActions;

/// <summary>
/// Wraps schtasks.exe to create, run and delete scheduled tasks, and returns its exit code without
/// reading it.
/// </summary>
internal static class ScheduledTask
{
    /// <summary>
    /// Creates the task from the logon XML template and returns the schtasks exit code. The /F flag
    /// overwrites a task that already has the same name.
    /// </summary>
    public static int AddStartOnLogOn(string taskName, string filePath, string arguments = "")
    {
        var workingDirectory = Path.GetDirectoryName(filePath);
        // The template's placeholders are replaced with ordinal matching. Any placeholder that is
        // missing is simply left unchanged.
        var taskXml = Resources.OnUserLogInTask;
        taskXml = taskXml.Replace("$$COMMAND$$", filePath, StringComparison.Ordinal);
        taskXml = taskXml.Replace("$$ARGUMENTS$$", arguments, StringComparison.Ordinal);
        taskXml = taskXml.Replace("$$WORKINGDIR$$", workingDirectory, StringComparison.Ordinal);
        // Uses a random file name in the temp folder, so two calls running at once do not write
        // over each other's XML.
        var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // The template declares UTF-16, so the file must be written as Unicode or schtasks may
        // refuse to parse it.
        File.WriteAllText(tempFile, taskXml, Encoding.Unicode);
        var schTasksCommand = string.Format(
            CultureInfo.InvariantCulture,
            """
            /CREATE /TN "{0}" /XML "{1}" /F
            """,
            taskName,
            tempFile);
        // The XML file has to stay on disk until schtasks has read it, so the delete comes after
        // this call.
        var exitCode = ProcessHelper.Exec("schtasks.exe", schTasksCommand);
        
        // Only delete the file if it's safe to do so
        if (IsFileSafeToDelete(tempFile))
        {
            File.Delete(tempFile);
        }
        else
        {
            Log.Warn("AddStartOnLogOn: Temporary XML file not deleted due to security check failure: {0}", tempFile);
        }
        
        // The exit code is returned whether or not the temp file was deleted.
        return exitCode;
    }

    /// <summary>
    /// Removes an existing scheduled task.
    /// </summary>
    /// <returns>
    /// Returns the exit code of the "schtasks" process.
    /// </returns>
    public static int Remove(string taskName)
    {
        var schTasksCommand = string.Format(CultureInfo.InvariantCulture, """/DELETE /TN "{0}" /F""", taskName);
        return ProcessHelper.Exec("schtasks.exe", schTasksCommand);
    }

    /// <summary>
    /// Starts the named task right away and returns the schtasks exit code.
    /// </summary>
    public static int Run(string taskName)
    {
        var schTasksCommand = string.Format(CultureInfo.InvariantCulture, "/RUN /TN \"{0}\"", taskName);
        return ProcessHelper.Exec("schtasks.exe", schTasksCommand);
    }

    /// <summary>
    /// Adds a scheduled task to start the database maintainer.
    /// </summary>
    public static int AddDbMaintainerTask(string taskName, string filePath)
    {
        // Same steps as AddStartOnLogOn, but the arguments are always "--ACS".
        var workingDirectory = Path.GetDirectoryName(filePath);
        var taskXml = Resources.DbMaintainerTask;
        taskXml = taskXml.Replace("$$COMMAND$$", filePath, StringComparison.Ordinal);
        taskXml = taskXml.Replace("$$ARGUMENTS$$", "--ACS", StringComparison.Ordinal);
        taskXml = taskXml.Replace("$$WORKINGDIR$$", workingDirectory, StringComparison.Ordinal);
        var tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        File.WriteAllText(tempFile, taskXml, Encoding.Unicode);
        // There is no /F flag, so if a task with this name already exists, schtasks fails and
        // returns a nonzero exit code.
        var schTasksCommand = string.Format(
            CultureInfo.InvariantCulture,
            """
            /CREATE /TN "{0}" /XML "{1}"
            """,
            taskName,
            tempFile);
        var exitCode = ProcessHelper.Exec("schtasks.exe", schTasksCommand);
        
        // Only delete the file if it's safe to do so
        if (IsFileSafeToDelete(tempFile))
        {
            File.Delete(tempFile);
        }
        else
        {
            Log.Warn("AddDbMaintainerTask: Temporary XML file not deleted due to security check failure: {0}", tempFile);
        }
        
        return exitCode;
    }

    /// <summary>
    /// Checks a file and each directory of its path for reparse points (symbolic links, junctions).
    /// </summary>
    /// <param name="filePath">The file path to check</param>
    /// <returns>True if the file is safe to delete, false if reparse points are detected</returns>
    private static bool IsFileSafeToDelete(string filePath)
    {
        Log.Debug("Starting security check for file: {0}", filePath);

        if (string.IsNullOrEmpty(filePath))
        {
            Log.Debug("File path is null or empty");
            return false;
        }

        // Returns false for a missing file, so the caller logs a warning rather than deleting it.
        var fileInfo = new FileInfo(filePath);
        
        // If file doesn't exist, there is nothing to delete
        if (!fileInfo.Exists)
        {
            Log.Debug("File does not exist: {0}", filePath);
            return false;
        }

        // Check if the file itself is a reparse point
        if (fileInfo.Attributes.HasFlag(FileAttributes.ReparsePoint))
        {
            Log.Debug("File itself has reparse point: {0}", filePath);
            return false;
        }

        // Get the directory path
        var directoryPath = Path.GetDirectoryName(filePath);
        if (string.IsNullOrEmpty(directoryPath))
        {
            Log.Debug("Could not determine directory path");
            return false;
        }

        // Check all parent directories for reparse points
        var directoryInfo = new DirectoryInfo(directoryPath);
        // Walks from the file's folder up to the root. A reparse point anywhere along the way
        // blocks the delete.
        while (directoryInfo != null)
        {
            Log.Debug("Checking directory: {0}", directoryInfo.FullName);
            
            // Check if this directory still exists
            if (!directoryInfo.Exists)
            {
                Log.Debug("Directory does not exist, stopping check: {0}", directoryInfo.FullName);
                // Stops the walk without failing, so a missing ancestor still ends with a true
                // result.
                break;
            }

            // Check for reparse point (symbolic link, junction, or mount point)
            if (directoryInfo.Attributes.HasFlag(FileAttributes.ReparsePoint))
            {
                Log.Debug("Parent directory has reparse point: {0}", directoryInfo.FullName);
                Log.Debug("  Directory attributes: {0}", directoryInfo.Attributes);
                return false;
            }

            directoryInfo = directoryInfo.Parent;
        }

        // No reparse points found in the directory path
        return true;
    }
}
