/*
 * Copies firmware files between the client and a server through the injected file transfer
 * service. Downloads run one file at a time and report percent progress after each file. If the
 * abort delegate is true once the loop ends, every path written so far is deleted and null is
 * returned. Uploads all start at once, each adding its result to one shared list, and the caller
 * awaits them together. ServerFirmwareService supplies the abort delegate and progress callback,
 * both tied to its client job.
 */
using CA.Core.FileSystem;
using Telvonex.ClientCommunication.Servers;
using Client.Common.FileTransferring;
using Client.Common.Firmware;
using CA.Core.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;

namespace Client.Management.Firmware.Private.Upgrade
{
	public class FirmwareHelper : IFirmwareHelper
	{
		private readonly IFileTransfer fileTransfer;

		public FirmwareHelper(IFileTransfer fileTransfer)
		{
			this.fileTransfer = fileTransfer;
		}

		public async Task<ClientPlaceholderResultDto> DownloadFromServerAsync(ServerId serverId, IList<ExportFirmwareDto> exports, string directoryPath, Func<bool> isAborted, Action<int> reportProgress, CancellationToken ct)
		{
			Parameter.RequiresNotNull(exports, () => exports);
			Parameter.RequiresNotNullOrWhiteSpace(directoryPath, () => directoryPath);
			Parameter.RequiresNotNull(isAborted, () => isAborted);
			Parameter.RequiresNotNull(reportProgress, () => reportProgress);

			Log.Info("Starting DownloadFromServer.");

			List<ExportFirmwareResultDto> results = new List<ExportFirmwareResultDto>();
			var filePaths = new List<string>();

			// When the job is already aborted, filtering is skipped, the loop below does not run,
			// and the abort branch returns null.
			if (!isAborted())
			{
				// Entries with an empty file handle are dropped, and exports.Count from here on,
				// including in the progress formula, counts only the remaining entries.
				exports = exports.Where((export) => export.FileHandle != Guid.Empty).ToList(); //Only valid firmwares
			}

			// The abort flag is checked before each file, so a download that has already begun
			// runs to completion (or to ct) before the loop stops.
			for (int index = 0; !isAborted() && index < exports.Count; index++)
			{
				var export = exports[index];

				string filePath = Path.Combine(directoryPath, GetFirmwareFileName(export));
				// The path is recorded before the transfer, so the abort cleanup also deletes a
				// file whose download failed or was cut short.
				filePaths.Add(filePath);

				// A failed download does not stop the loop; it is recorded as an unsuccessful
				// result.
				bool success = await fileTransfer.TryDownloadFileAsync(serverId, export.FileHandle, filePath, ct);

				results.Add(new ExportFirmwareResultDto(export.HardwareIds, export.FirmwareVersion, success));

				// Integer division: with 3 exports the reports are 100/3=33, 200/3=66 and
				// 300/3=100.
				reportProgress((100 * (index + 1)) / exports.Count);

				string logString = "DownloadFromServer: Firmware ({0}/{1}), Version=\"{2}\", hwIds=\"{3}\", FilePath=\"{4}\", Success={5}.";
                Log.Info(() => String.Format(CultureInfo.InvariantCulture, logString, (index + 1), exports.Count, export.FirmwareVersion, String.Join(",", export.HardwareIds), filePath, BoolToYesNo(success)));
			}

			// This check also fires when the abort comes after the last file, so a finished
			// download can still be discarded.
			if (isAborted()) //aborted flag is true when cancel was clicked or there where error during download.
			{
				Log.Info("DownloadFromServer: Aborted.");
				filePaths.ForEach(filePath => FileUtilities.TryDelete(filePath));
				return null;
			}

			// An empty list still returns a result object with no entries, not null; only an abort
			// returns null.
			if (exports.Count == 0)
			{
				Log.Info("DownloadFromServer: Zero (0) firmwares to download. No work needs to be done.");
			}

			return new ClientPlaceholderResultDto
			{
				Results = results.Cast<object>().ToList()
			};
		}

		public async Task<IList<ImportFirmwareResultDto>> UploadToServerAsync(ServerId serverId, IList<string> importableFirmwareFilePaths,
			Func<bool> isAborted, Action<int> reportProgress, CancellationToken ct)
		{
			Parameter.RequiresNotNull(importableFirmwareFilePaths, () => importableFirmwareFilePaths);
			Parameter.RequiresNotNull(isAborted, () => isAborted);
			Parameter.RequiresNotNull(reportProgress, () => reportProgress);

			Log.Info("Starting UploadToServer (imported).");

			var results = new List<ImportFirmwareResultDto>();
			IList<Task> tasks = new List<Task>();
			foreach (var path in importableFirmwareFilePaths)
			{
				// Each upload starts as soon as UploadFirmwareAsync is called, before the abort
				// check below runs.
				tasks.Add(UploadFirmwareAsync(serverId, path, ct, results));
			}

			if (isAborted())
			{
				Log.Info("UploadToServer (imported): Aborted.");
				return new List<ImportFirmwareResultDto>();
			}

			// There are no progress reports between 10 and the final 100.
			reportProgress(10); //we have started so we can look live, otherwise we can find progress hangs.

			// Results are added as uploads finish, so their order can differ from the order of the
			// input paths.
			await TaskEx.WhenAll(tasks);

			if (importableFirmwareFilePaths.Count == 0)
			{
				Log.Info("UploadToServer (imported): Zero (0) firmwares to upload. No work needs to be done.");
			}

			reportProgress(100);

			return results;
		}

		private async Task UploadFirmwareAsync(ServerId serverId, string filePath, CancellationToken ct, List<ImportFirmwareResultDto> results)
		{
			// An empty Guid from the transfer marks a failed upload; the same check sets Success
			// in the log line.
			Guid fileHandle = await fileTransfer.TryUploadFileAsync(serverId, filePath, ct);

			// Tasks add to this shared list under a lock while the caller awaits WhenAll.
			lock (results)
			{
				results.Add(new ImportFirmwareResultDto(filePath, fileHandle));
			}
			Log.Info("UploadToServer (imported): FilePath=\"{0}\", Success={1}.", filePath, BoolToYesNo(fileHandle != Guid.Empty));
		}

		/// <summary>
		/// The name comes from the firmware version and hardware ids, and DownloadFromServerAsync
		/// combines it with the target directory.
		/// </summary>
		private static string GetFirmwareFileName(ExportFirmwareDto firmware)
		{
			return FirmwareInfoModel.GetImportTempPath(firmware.FirmwareVersion, firmware.HardwareIds);
		}
		
		private static string BoolToYesNo(bool value)
		{ 
			if (!value) 
				return "No";

			return "Yes";
		}
	}
}
