/*
 * Turns the per-server results of a collect-data job into one zip archive on disk.
 * PerformTaskAsync flattens every server's result entries, joins the folder and file name chosen
 * in the dialog, and calls ZipResults under a token linked from the per-server tokens. ZipResults
 * writes one entry per result, reports progress, and returns the saved path, or null when the
 * archive could not be produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

using CA.Core.FileSystem;
using CA.Core.IO;

using Client.Application.Jobs;
using Client.Common;
using Client.Management.CollectData.Private.Zip;
using Client.Properties;

using WindowsClientApi.Common.Jobs;
using WindowsClientApi.DeviceHandling.CollectData;

namespace Client.Management.CollectData.Private
{
    internal class ImportCollectedDataClientTask : ClientTaskBase<CollectDeviceDataJobParameterDto, ImportCollectedDataClientTaskResultDto>
    {
        private readonly IZipFileService zipFileService;
        private readonly DialogResult parameters;

        /// <summary>
        /// Each instance gets a fresh random id, which CollectDataService passes to the facade when
        /// it starts the job.
        /// </summary>
        public ImportCollectedDataClientTask(IZipFileService zipFileService, DialogResult parameters, ServerId[] serverIds) : base(Guid.NewGuid(), serverIds)
        {
            this.zipFileService = zipFileService;
            this.parameters = parameters;
        }

        protected override Task<ImportCollectedDataClientTaskResultDto> PerformTaskAsync(
            IDictionary<ServerId, CollectDeviceDataJobParameterDto> results,
            IDictionary<ServerId, CancellationToken> tokens)
        {
            ReportMessage(Resources.CollectDataService_PreparingZipFile);
            var collectedDataList = results.SelectMany(e => e.Value.ResultData).ToList();

            var filePath = Path.Combine(parameters.FolderPath, parameters.FileName);

            // The linked source is disposed when the method returns; the work runs synchronously
            // and its result is wrapped with Task.FromResult.
            using var cts = new AndLinkedCancellationTokenSource(tokens.Values.ToArray());
            var savedPath = ZipResults(filePath, collectedDataList, cts.Token);

            var clientTaskResultDto = new ImportCollectedDataClientTaskResultDto
            {
                Path = savedPath
            };
            // Path is null whenever ZipResults failed or was cancelled.
            return Task.FromResult(clientTaskResultDto);
        }

        private string ZipResults(string outputFilePath, IList<CollectDataResultDto> results, CancellationToken ct)
        {
            if (!zipFileService.TryCreate(outputFilePath, out var zipFile))
            {
                Log.Warn("Could not create zip file");
                return null;
            }

            try
            {
                ReportMessage(Resources.CollectDataService_SavingDeviceData);
                int totalDevices = results.Count;
                int handledDevices = 0;

                // SharpZipLib requires BeginUpdate before Add; the entries are not committed until
                // TryClose.
                zipFile.BeginUpdate();

                foreach (var data in results)
                {
                    ct.ThrowIfCancellationRequested();

                    Log.Debug($"Packing data from {data.MacAddress}");
                    // Each entry is named by MAC address plus the chosen ending, so a result from
                    // AABBCCDDEEFF with ".txt" becomes AABBCCDDEEFF.txt.
                    string fileName = Txt.I($"{data.MacAddress}{parameters.FileEnding}");
                    zipFile.Add(new ZipByteArrayDataSource(data.Data), fileName);

                    handledDevices++;
                    // Progress is the fraction of entries written, so four results report 0.25,
                    // 0.5, 0.75 and 1.0. An empty list never divides by zero, because the loop
                    // body never runs.
                    ReportProgress((double)handledDevices / totalDevices);
                }

                // An empty result list reaches this point with no entries, so TryClose returns
                // false and the file is deleted.
                if (zipFile.TryClose() == false)
                {
                    Log.Warn("The zip could not be accessed or did not contain any data.");
                    outputFilePath.TryDelete();
                    return null;
                }
                else if (parameters.OpenDirectoryAfterCompletion)
                {
                    outputFilePath.TryOpenDestinationFolder();
                }

                return outputFilePath;
            }
            catch (OperationCanceledException)
            {
                // Cancellation and other non-fatal errors both close and delete the partial
                // archive and fall through to return null. Fatal exceptions propagate without this
                // cleanup.
                zipFile.TryClose();

                outputFilePath.TryDelete();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                zipFile.TryClose();

                outputFilePath.TryDelete();
            }

            return null;
        }
    }
}
