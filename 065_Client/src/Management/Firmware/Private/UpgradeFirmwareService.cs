/*
 * Drives the user-facing upgrade flow. It fetches the latest firmware lists for the distinct
 * models of the given devices and merges them into one firmware list plus a hardware-id-to-model
 * map. It shows the upgrade dialog and, after confirmation, runs the upgrade under a progress
 * display. When internet firmware is chosen and no identity is stored, it first asks for an
 * account.
 */
using System.Linq;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;

using CA.Core.Remoting;

using Client.Common.Firmware;
using Client.Management.Firmware.Private.UI;
using Client.Management.Firmware.Private.Upgrade;
using Client.Properties;

using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

using Telvonex.Core.Threading;

using Telvonex.Firmware;
using WindowsClientApi.Common.LongRunning;

using System;
using System.Collections.Generic;
using System.ServiceModel;
using Telvonex.ClientCommunication;

namespace Client.Management.Firmware.Private
{
  internal class UpgradeFirmwareService : IUpgradeFirmwareService
  {
    public UpgradeFirmwareService(
      IFirmwareListService firmwareListService,
      IProgressService progressService,
      IViewService viewService,
      IDeviceFirmwareUpgrader deviceFirmwareUpgrader,
      Lazy<IFirmwareSettingsService> firmwareSettingsService,
      Func<UpgradeFirmwareDialogParameters, UpgradeFirmwareDialogViewModel> dialogProvider)
    {
      this.firmwareListService = firmwareListService;
      this.progressService = progressService;
      this.viewService = viewService;
      this.deviceFirmwareUpgrader = deviceFirmwareUpgrader;
      this.firmwareSettingsService = firmwareSettingsService;
      this.dialogProvider = dialogProvider;
    }

    public async Task ShowUpgradeFirmwareAsync(
      IList<ManageableDeviceDto> devices, ViewModelBase owner)
    {
      // Devices of the same model collapse to one entry, so each model is requested once.
      var modelDtos = devices
        .ToModelDtos()
        .Distinct((first, second) => first.Model == second.Model)
        .ToList();

      var firmwareList = await firmwareListService.GetLatestFirmwareListAsync(
        modelDtos, owner, UpgradeFirmwareDialogViewModel.Title);

      // A null list ends the flow without showing the dialog.
      if (firmwareList == null)
        return;

      // The first list serves as the base for Merge, and its LatestUpdate is passed to the dialog.
      var firmwareListDto = firmwareList.First();

      var firmwareInfos = firmwareListService.Merge(firmwareList, firmwareListDto).ToList();

      var dict = MergeHardwareIdToModelRelations(
        firmwareList.Select(l => l.HardwareIdToModelDictionary));

      var dialogViewModel = dialogProvider(
        new UpgradeFirmwareDialogParameters(devices, firmwareInfos, firmwareListDto.LatestUpdate, dict));

      var result = viewService.ShowDialog<UpgradeFirmwareDialog>(owner, dialogViewModel);

      // ShowDialog yields a nullable bool; only an explicit true proceeds, and false or null
      // cancels.
      if (result == true)
      {
        var upgrades = dialogViewModel.ModelsToUpgrade.ToUpgradeInfo().ToList();
        await UpgradeAsync(owner, upgrades);
      }
    }

    private async Task UpgradeAsync(ViewModelBase owner, IList<UpgradeInfo> upgrades)
    {
      await progressService.ShowProgressAsync(owner,
        async (model, ct) =>
      {
        model.Title = Resources.UpgradeFirmwareDialog_Title;
        model.Message = Resources.UpgradeFirmwareCommand_UpgradingFirmware;
        // Any exception from the work below is reported with the failed-upgrade message.
        model.AddErrorMessage<Exception>(Resources.UpgradeFirmwareDialog_Failed);

        MyTelvonexAccountDto account = await firmwareSettingsService.Value.GetTelvonexIdentityAsync();
        // The account dialog appears only if some upgrade needs an internet download and no
        // identity is stored. The progress display is hidden while it shows. Cancelling it ends
        // the flow without upgrading, and a chosen account is saved before the upgrade starts.
        if (upgrades.Any(upgrade => upgrade.FirmwareLocation == FirmwareLocation.DownloadableFromInternet)
          && account == null)
        {
          model.Hide();

          account = await firmwareSettingsService.Value.ShowMyTelvonexAccountDialogAsync(null);

          if (account == null)
            return;

          model.Show();

          await firmwareSettingsService.Value.SetTelvonexIdentityAsync(account);
        }

        await deviceFirmwareUpgrader.UpgradeAsync(upgrades, account, ct);
      });
    }

    /// <summary>
    /// Unions the model lists per hardware id across all dictionaries, keeping first-seen order and
    /// skipping duplicates. For example, {A:[m1]} and {A:[m1,m2], B:[m3]} give A:[m1,m2] and
    /// B:[m3]. The string keys are then wrapped as HardwareId.
    /// </summary>
    private static IDictionary<Telvonex.Firmware.FirmwareInfo.HardwareId, IList<string>> MergeHardwareIdToModelRelations(
      IEnumerable<IDictionary<string, IList<string>>> dictionaries)
    {
      var result = new Dictionary<string, IList<string>>();
      foreach (var dictionary in dictionaries)
      {
        foreach (var hardwareId in dictionary.Keys)
        {
          if (result.ContainsKey(hardwareId))
          {
            foreach (var model in dictionary[hardwareId])
            {
              if (!result[hardwareId].Contains(model))
                result[hardwareId].Add(model);
            }
          }
          else
          {
            // Copied with ToList so later Add calls do not change the source dictionary's list.
            result[hardwareId] = dictionary[hardwareId].ToList();
          }
        }
      }

      return result.ToDictionary(
        pair => new Telvonex.Firmware.FirmwareInfo.HardwareId(pair.Key),
        pair => pair.Value);
    }

    private readonly IFirmwareListService firmwareListService;
    private readonly IProgressService progressService;
    private readonly IViewService viewService;
    private readonly IDeviceFirmwareUpgrader deviceFirmwareUpgrader;
    private readonly Lazy<IFirmwareSettingsService> firmwareSettingsService;
    private readonly Func<UpgradeFirmwareDialogParameters, UpgradeFirmwareDialogViewModel> dialogProvider;
  }
}
