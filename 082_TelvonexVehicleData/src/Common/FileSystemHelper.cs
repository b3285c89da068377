/*
 * Finds the folder where the component keeps shared data. The first source is the first line of a
 * path file beside the executable. If that is unavailable, callers can use a folder under the
 * machine-wide common application data directory.
 */
using System;
using System.IO;
using System.Linq;
using Telvonex.Vehicle.Data.Common;

namespace Telvonex.Vehicle.Data.Common;

public class FileSystemHelper
{
    /// <summary>
    /// Get Common AppData Folder Path from file
    /// </summary>
    /// <param name="dataPath">Get path from file if available</param>
    /// <returns></returns>
    internal static bool TryGetComponentDataPathFromFile(out string dataPath)
    {
        dataPath = string.Empty;

        var baseDirectory = AppContext.BaseDirectory;
        // The base directory ends with a separator, so this yields the directory itself; for
        // example, "C:\App\" gives "C:\App".
        string? directoryName = Path.GetDirectoryName(baseDirectory);

        if (!Directory.Exists(directoryName))
            return false;

        var filePath = Path.Combine(directoryName, StringConstants.ComponentDataPathFile);
        if (!File.Exists(filePath))
            return false;

        // An empty file makes FirstOrDefault return null, which leads to a false result.
        dataPath = File.ReadLines(filePath).FirstOrDefault();
        return !string.IsNullOrEmpty(dataPath);
    }

    /// <summary>
    /// Get Fall Back Path
    /// </summary>
    /// <returns></returns>
    internal static string GetFallBackPath()
    {
        var commonDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var telvonexDataFolder = Path.Combine(commonDataPath, StringConstants.CalmeLixpanyName);
        // The result has the form CommonApplicationData\<CalmeLixpanyName>\<ApplicationName>.
        return Path.Combine(telvonexDataFolder, StringConstants.ApplicationName);
    }
}
