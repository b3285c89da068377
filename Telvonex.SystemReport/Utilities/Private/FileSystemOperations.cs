namespace Telvonex.SystemReport.Utilities.Private
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;

    internal class FileSystemOperations : IFileSystemOperations
    {
        private const int BufferSize = 81920;

        public async Task CopyFileAsync(string sourceFile, string destinationFile, bool overwrite, CancellationToken ct)
        {
            if (!overwrite && File.Exists(destinationFile))
            {
                return;
            }

            // Shared read: log files are still being written by the running programs.
            using (var source = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, BufferSize, true))
            using (var destination = new FileStream(destinationFile, FileMode.Create, FileAccess.Write, FileShare.None, BufferSize, true))
            {
                await source.CopyToAsync(destination, BufferSize, ct);
            }
        }

        public async Task CopyFilesAsync(string sourceDirectory, string destinationDirectory, Regex fileNameFilter, CancellationToken ct)
        {
            if (!Directory.Exists(sourceDirectory))
            {
                Log.Info("System report: {0} not found, nothing copied", sourceDirectory);
                return;
            }

            CreateDirectoryIfNotExists(destinationDirectory);
            foreach (var file in Directory.EnumerateFiles(sourceDirectory))
            {
                var fileName = Path.GetFileName(file);
                if (fileNameFilter.IsMatch(fileName))
                {
                    await CopyFileAsync(file, Path.Combine(destinationDirectory, fileName), true, ct);
                }
            }
        }

        public void CreateDirectoryIfNotExists(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void CreateTextFile(string filePath, string contents)
        {
            File.WriteAllText(filePath, contents, Encoding.UTF8);
        }

        public bool TryCreateTextFile(string filePath, string contents)
        {
            try
            {
                CreateTextFile(filePath, contents);
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Log.Warn("System report: could not write {0}: {1}", filePath, exception.Message);
                return false;
            }
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public string GetTimestampedFileName(string name, DateTime timestamp, string extension, string suffix, bool includeMilliseconds)
        {
            var format = includeMilliseconds ? "yyyyMMdd_HHmmssfff" : "yyyyMMdd_HHmmss";
            var fileName = name + "_" + timestamp.ToString(format, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(suffix))
            {
                fileName += "_" + suffix;
            }

            return fileName + extension;
        }
    }
}
