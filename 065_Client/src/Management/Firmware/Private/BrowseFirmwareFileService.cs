using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Processes;
using Client.Common.Firmware;
using Client.Management.Firmware.FirmwareFileParser;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Management.Firmware.Private
{
    /// <summary>
    /// Lets the user pick firmware files; each is read for its version and hardware ids. A file that can't be read,
    /// or that fits none of the given hardware ids, is reported to the user and left out.
    /// </summary>
    internal class BrowseFirmwareFileService : IBrowseFirmwareFileService
    {
        private readonly IViewService viewService;
        private readonly IFirmwareFileInfoReader firmwareFileInfoReader;
        private readonly IProcessService processService;

        public BrowseFirmwareFileService(IViewService viewService, IFirmwareFileInfoReader firmwareFileInfoReader, IProcessService processService)
        {
            this.viewService = viewService;
            this.firmwareFileInfoReader = firmwareFileInfoReader;
            this.processService = processService;
        }

        public async Task<IReadOnlyList<FirmwareInfoModel>> BrowseFirmwaresAsync(IViewModelBase owner, string title, IList<string> hardwareIds)
        {
            var settings = new OpenFileDialogSettings
            {
                Title = title,
                Filter = Resources.FileFilter_FirmwareFile + "|*.bin|" + Resources.FileFilter_All_Files + "|*.*",
                CheckFileExists = true,
                MultipleSelect = true,
            };

            var firmwares = new List<FirmwareInfoModel>();
            if (viewService.ShowOpenFileDialog(owner, settings) != true)
            {
                return firmwares;
            }

            var devicePrimaryIds = hardwareIds.Select(h => new HardwareId(h).GetPrimary()).ToList();
            foreach (var path in settings.FileNames)
            {
                FirmwareFileInfo fileInfo;
                try
                {
                    fileInfo = await firmwareFileInfoReader.GetFirmwareFileInfoAsync(path, CancellationToken.None);
                }
                catch (FirmwareException e)
                {
                    Log.Warn("Firmware file {0} not read: {1}", path, e.Message);
                    viewService.ShowMessageBox(owner, Resources.JobResultCode_ImportUnrecognizedFirmwareFileError, title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    continue;
                }

                if (!fileInfo.HardwareIds.Any(h => devicePrimaryIds.Contains(h.GetPrimary())))
                {
                    Log.Info("Firmware file {0} fits none of the devices: {1}", path, fileInfo);
                    viewService.ShowMessageBox(owner, Resources.JobResultCode_IncompatibleFirmware, title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    continue;
                }

                var firmwareInfoDto = new FirmwareInfoDto(
                    Guid.Empty, null, null, null,
                    fileInfo.HardwareIds.Select(h => h.ToString()).ToList(),
                    fileInfo.FirmwareVersion, path, null, null,
                    FirmwareStatusDto.ImportableFromClient);
                firmwares.Add(new FirmwareInfoModel(firmwareInfoDto, processService) { LocalPath = path });
            }

            return firmwares;
        }
    }
}
