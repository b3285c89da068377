namespace Telvonex.SystemReport.Utilities
{
    using System;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// The file work of the report plug-ins.
    /// </summary>
    public interface IFileSystemOperations
    {
        /// <summary>
        /// Copies one file; with overwrite false an existing destination is kept.
        /// </summary>
        Task CopyFileAsync(string sourceFile, string destinationFile, bool overwrite, CancellationToken ct);

        /// <summary>
        /// Copies the files of a folder (not its sub-folders) whose names match the filter; a missing folder adds
        /// nothing.
        /// </summary>
        Task CopyFilesAsync(string sourceDirectory, string destinationDirectory, Regex fileNameFilter, CancellationToken ct);

        void CreateDirectoryIfNotExists(string path);

        void CreateTextFile(string filePath, string contents);

        /// <summary>
        /// Writes the text file; a failure is logged and reported as false.
        /// </summary>
        bool TryCreateTextFile(string filePath, string contents);

        bool FileExists(string filePath);

        /// <summary>
        /// name_yyyyMMdd_HHmmss (with milliseconds when asked, then _suffix when given) plus the extension.
        /// </summary>
        string GetTimestampedFileName(string name, DateTime timestamp, string extension, string suffix, bool includeMilliseconds);
    }
}
