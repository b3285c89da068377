using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.Common.UI.Wizard;
using Client.Management.RestorePoint.RestoreWizard;
using Client.Management.RestorePoint.RestoreWizard.SelectTime;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using Xunit;
using WorkspaceDeviceViewModel = Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel;
using WorkspaceSelection = Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands.DeviceSelectionCommandParameters;

namespace Client.Tests
{
    /// <summary>
    /// The selection the camera management workspace's device list (ACS and ACM) hands to the commands written on the
    /// device management list (restart, firmware, apps, data collection, certificates); the restore wizard's first page.
    /// (The commands and the other wizard pages take WPF types, which Mono lacks.)
    /// </summary>
    public class DeviceListCommandsTests
    {
        private static readonly Guid Server = new Guid("cccccccc-0000-0000-0000-000000000003");

        [Fact]
        public void WorkspaceSelection_AsTheDeviceManagementList_KeepsOneViewModelPerDevice_WithTheDevicesCurrentData()
        {
            var selection = new List<WorkspaceDeviceViewModel> { new WorkspaceDeviceViewModel(Device(7, NetworkStatus.Ok)) };
            var converted = new WorkspaceSelection(new HostViewModel(), () => selection).ToDeviceManagement();

            // the commands read the selection more than once and compare what they read (valid devices, the rest)
            var first = converted.SelectedDevices().Single();
            Assert.Same(first, converted.SelectedDevices().Single());
            Assert.Equal(7, first.Device.Id);
            Assert.False(first.HasError);

            selection[0].Update(Device(7, NetworkStatus.NotAccessible));
            Assert.Same(first, converted.SelectedDevices().Single());
            Assert.True(first.HasError);

            selection.Add(new WorkspaceDeviceViewModel(Device(8, NetworkStatus.Ok)));
            Assert.Equal(new[] { 7, 8 }, converted.SelectedDevices().Select(device => device.Device.Id.Value));
        }

        [Fact]
        public async Task RestoreWizard_SelectTime_ListsTheGroups_AndHandsOnTheOnePicked()
        {
            var device = new WorkspaceDeviceViewModel(Device(7, NetworkStatus.Ok));
            var restorePoint = new RestorePointViewModel(new RestorePointIdDto(Guid.NewGuid()), null, device);
            var older = new RestorePointGroupViewModel(null, "before upgrade", DateTime.UtcNow.AddDays(-1), default(RestorePointGroupTypeDto), new[] { restorePoint });
            var newer = new RestorePointGroupViewModel(null, "after upgrade", DateTime.UtcNow, default(RestorePointGroupTypeDto), new[] { restorePoint });
            var state = new WizardState(new[] { older, newer }, new[] { device });
            var page = new SelectTimeControlViewModel();

            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);
            Assert.Equal(new[] { older, newer }, page.RestorePointGroups);
            Assert.False(page.CanNavigateToNext);

            page.SelectedRestorePointGroup = older;
            Assert.True(page.CanNavigateToNext);
            page.AppendToWizardData(state, WizardDirection.Forward);
            Assert.Same(older, state.SelectedRestorePointGroup);

            // coming back to the page lists the groups once, not twice
            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);
            Assert.Equal(2, page.RestorePointGroups.Count);
        }

        private static ManageableDeviceDto Device(int id, NetworkStatus status)
        {
            var device = new ManageableDeviceDto(id, 1, "P1033", "Axis", default(ProductType), "10.0.0." + id, null, null, null, 80, "00408C00000" + id,
                new List<string> { "camera " + id }, new List<string>(), "9.80.1", false, null, status, default(MaintenanceStatus), "server", "root", default(ApiModeDto))
            {
                DeviceConnection = new DeviceConnection(),
            };
            device.ChangeServerId(Server);
            return device;
        }
    }
}
