/*
 * Immutable pair of report file name and target folder. The constructor checks both are non-null
 * and combine into a valid file path, and FullPath recombines them on each access.
 */
using Telvonex.Core.Contracts;
using CA.Core.FileSystem;
using System.IO;

namespace Client.Application.DiagnosticsReport.Private.Process
{
    public class OutputFile
    {
        internal OutputFile(string fileName, string folderPath)
        {
            Parameter.RequiresNotNull(fileName);
            Parameter.RequiresNotNull(folderPath);

            Parameter.Requires(FileUtilities.IsValidFilePath(Path.Combine(folderPath, fileName)));

            this.FileName = fileName;
            this.FolderPath = folderPath;
        }

        public string FileName { get; }

        public string FolderPath { get; }

        public string FullPath => Path.Combine(this.FolderPath, this.FileName);
    }
}
