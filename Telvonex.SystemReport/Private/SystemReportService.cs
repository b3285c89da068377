namespace Telvonex.SystemReport.Private
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Each pass writes into a fresh temporary folder, then adds that folder's files to the zip (created on the
    /// first pass, updated on later ones) and removes the temporary folder.
    /// </summary>
    internal class SystemReportService : ISystemReportService
    {
        private readonly IEnumerable<ISystemReportPlugin> plugins;

        public SystemReportService(IEnumerable<ISystemReportPlugin> plugins)
        {
            this.plugins = plugins;
        }

        public Task GenerateReportAsync(string filePath, string folderName, IReadOnlyCollection<Type> filter, IResults<int> progress, CancellationToken ct)
        {
            return GenerateReportAsync(Guid.Empty, filePath, folderName, filter, progress, ct);
        }

        public async Task GenerateReportAsync(Guid serverId, string filePath, string folderName, IReadOnlyCollection<Type> filter, IResults<int> progress, CancellationToken ct)
        {
            var selected = plugins.Where(plugin => filter.Any(attribute => plugin.GetType().IsDefined(attribute, false))).ToList();
            var workFolder = Path.Combine(Path.GetTempPath(), "SystemReport_" + Guid.NewGuid().ToString("N"));
            var destinationFolder = Path.Combine(workFolder, folderName);
            Directory.CreateDirectory(destinationFolder);

            try
            {
                for (var index = 0; index < selected.Count; index++)
                {
                    ct.ThrowIfCancellationRequested();
                    await RunPluginAsync(selected[index], new ReportParameters(serverId, destinationFolder), ct);
                    progress.Post((index + 1) * 100 / selected.Count);
                }

                ct.ThrowIfCancellationRequested();
                AddToArchive(filePath, workFolder);
                progress.Post(100);
            }
            finally
            {
                Directory.Delete(workFolder, true);
            }
        }

        private static async Task RunPluginAsync(ISystemReportPlugin plugin, ReportParameters reportParameters, CancellationToken ct)
        {
            Log.Info("System report: {0}", plugin.GetType().Name);
            try
            {
                await plugin.AddToReportAsync(reportParameters, ct);
            }
            catch (Exception exception) when (!(exception is OperationCanceledException))
            {
                throw new SystemReportException("System report plug-in " + plugin.GetType().Name + " failed", exception);
            }
        }

        private static void AddToArchive(string filePath, string workFolder)
        {
            try
            {
                using (var archive = ZipFile.Open(filePath, File.Exists(filePath) ? ZipArchiveMode.Update : ZipArchiveMode.Create))
                {
                    foreach (var file in Directory.EnumerateFiles(workFolder, "*", SearchOption.AllDirectories))
                    {
#if NETCOREAPP
                        var entryName = Path.GetRelativePath(workFolder, file).Replace(Path.DirectorySeparatorChar, '/');
#else
                        var entryName = file.Substring(workFolder.TrimEnd(Path.DirectorySeparatorChar).Length + 1).Replace(Path.DirectorySeparatorChar, '/');
#endif
                        archive.CreateEntryFromFile(file, entryName, CompressionLevel.Optimal);
                    }
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is InvalidDataException)
            {
                throw new SystemReportException("Could not write the system report " + filePath, exception);
            }
        }
    }
}
