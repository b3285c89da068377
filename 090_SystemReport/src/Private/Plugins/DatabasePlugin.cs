/*
 * Copies the product's database file into the report folder under a timestamped name. The source
 * is found by combining common application data with DatabaseFilePath. The target name is the
 * source's base name with "_system" appended, timestamped with the current local time and given an
 * ".fdb" extension.
 */
namespace SystemReport.Private.Plugins
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.SystemReport;
    using Telvonex.SystemReport.Utilities;

    [DatabaseFile]
    public class DatabasePlugin : ISystemReportPlugin
    {
        private const string DatabaseFilePrefix = "{0}_system";
        
        private readonly IProductInformation productInformation;
        private readonly IFileSystemOperations fileSystemOperations;

        public DatabasePlugin(IProductInformation productInformation, IFileSystemOperations fileSystemOperations)
        {
            this.productInformation = productInformation;
            this.fileSystemOperations = fileSystemOperations;
        }
        
        public async Task AddToReportAsync(string destinationFolder, CancellationToken ct)
        {
            // If DatabaseFilePath is an absolute path, Path.Combine returns it unchanged and the
            // common application data folder is ignored.
            var databasePath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData), productInformation.DatabaseFilePath);

            await CopyDatabaseFileAsync(databasePath, destinationFolder, ct);
        }
        
        private async Task CopyDatabaseFileAsync(string filePath, string destinationFolder, CancellationToken ct)
        {
            // A source of "data\main.fdb" yields the name "main_system", which
            // GetTimestampedFileName then extends with the time and ".fdb".
            var fileName = string.Format(
                CultureInfo.InvariantCulture, DatabaseFilePrefix, Path.GetFileNameWithoutExtension(filePath));

            var timestampedFileName = fileSystemOperations.GetTimestampedFileName(fileName, DateTime.Now, ".fdb", null, false);
            var destinationFilePath = Path.Combine(destinationFolder, timestampedFileName);
            await fileSystemOperations.CopyFileAsync(filePath, destinationFilePath, false, ct);
        }
    }
}
