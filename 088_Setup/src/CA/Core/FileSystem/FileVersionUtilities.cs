/*
 * Reads Windows file version resources into IFileVersionInfo wrappers, either for any path or for
 * the entry assembly of the process. Every lookup goes through TryGetFileVersionInfoForPath, which
 * logs and returns null when the file is missing. The entry-assembly result is computed once, on
 * the first request, and cached by the Lazy field. A null result is cached the same way, so after
 * one failed lookup every call to GetInfoForEntryAssembly throws.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Telvonex.Core.Logging;
using CA.Core.FileSystem.Private;

namespace CA.Core.FileSystem
{
    public class FileVersionUtilities : IFileVersionUtilities
    {
        private readonly Lazy<IFileVersionInfo> entryAssemblyFileVersionInfoOrNull = new Lazy<IFileVersionInfo>(TryGetFileVersionInfoForEntryAssembly);

        public IFileVersionInfo GetInfoForEntryAssembly()
        {
            return entryAssemblyFileVersionInfoOrNull.Value ??
                   throw new InvalidOperationException("Could not get the file version of the entry assembly");
        }

        public bool TryGetInfoForFile(string path, out IFileVersionInfo fileVersionInfo)
        {
            // The assignment inside the comparison sets the out parameter on failure as well, so
            // callers get null together with false.
            return (fileVersionInfo = TryGetFileVersionInfoForPath(path)) != null;
        }

        private static IFileVersionInfo TryGetFileVersionInfoForEntryAssembly()
        {
            var entryAssemblyPath = Assembly.GetEntryAssembly()?.Location;

            if (string.IsNullOrEmpty(entryAssemblyPath))
            {
                Log.Error("Failed to retrieve the location of the entry assembly.");
                return null;
            }

            return TryGetFileVersionInfoForPath(entryAssemblyPath);
        }

        private static IFileVersionInfo TryGetFileVersionInfoForPath(string pathToFile)
        {
            try
            {
                return new FileVersionInfoWrapper(FileVersionInfo.GetVersionInfo(pathToFile));
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                Log.Error($"Failed retrieving file version info for '{pathToFile}'. {fileNotFoundException}");
                return null;
            }
        }       
    }
}
