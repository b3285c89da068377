using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Client.Application.Settings;
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.ChangeConnectionInfo;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceWarranty;
using Client.Management.DeviceWarranty.Oauth;
using Client.Management.DeviceWarranty.Private.Data;
using Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;
using Client.Management.DeviceWarranty.Private.ServerOauth;
using Client.Management.DeviceWarranty.Private.StateMachine;
using Client.Management.DeviceWarranty.Private.StorageService;
using Client.Management.DeviceWarranty.Private.UI;
using Client.Management.ExportImport.Internal.Import;
using Client.Management.ExportImport.Internal.Import.DeviceSelectPage;
using Client.Management.RestorePoint;
using Client.Management.RestorePoint.ReplaceWizard.SelectConfiguration.Additional;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using Xunit;
using RestorePointReplaceState = Client.Management.RestorePoint.ReplaceWizard.WizardState;

namespace Client.Tests
{
    /// <summary>
    /// Device management: a device's connection edit, the device list's index, a replacing device's restore point
    /// settings, the warranty registration after a refused token, and the device import's selection.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceConnectionWarrantyAndImportTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000065"));

        private readonly object previousResources;

        public DeviceConnectionWarrantyAndImportTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        [Fact]
        public async Task ChangeConnectionInformation_HttpsDeviceGivenAnotherPort_StaysHttpsOnThatPort()
        {
            var device = Device(7);
            device.DeviceConnection = new DeviceConnection
            {
                CommunicationMode = CommunicationMode.Ip, IpAddress = "10.0.0.7", Protocol = DeviceProtocol.Https, HttpPort = 80, HttpsPort = 443,
            };
            var sent = new List<EditDeviceRequestDto>();
            var facade = Fake<IDeviceFacade>.Create((name, args) =>
            {
                if (name != nameof(IDeviceFacade.EditDevicesAsync))
                    return null;
                sent.AddRange((IEnumerable<EditDeviceRequestDto>)args[0]);
                return Task.FromResult<IEnumerable<EditDeviceResultDto>>(new[] { new EditDeviceResultDto(DeviceOperationResult.Success, null, null, default(ApiModeDto), null, null, null) });
            });
            var dialog = new ConnectionDialog(device, facade);
            await dialog.OnLoadedAsync();

            dialog.Port = "8443";
            Assert.True(await dialog.OkAsync());

            var connection = sent.Single().DeviceConnection;
            Assert.Equal(DeviceProtocol.Https, connection.Protocol);
            Assert.Equal(8443, connection.HttpsPort);
            Assert.Equal(80, connection.HttpPort);
        }

        [Fact]
        public void DeviceCollection_BuiltFromDevices_FindsThemById_AndAfterClearFindsNone()
        {
            var devices = new ObservableDeviceCollection(new[] { new DeviceViewModel(Device(7)), new DeviceViewModel(Device(8)) });

            Assert.Equal(7, devices.GetDeviceViewModel(Server, 7).DeviceId.Id);
            Assert.Equal(2, devices.GetDeviceViewModels(Server).Count());

            devices.Clear();

            Assert.Null(devices.GetDeviceViewModel(Server, 7));
            Assert.Empty(devices.GetDeviceViewModels(Server));
        }

        [Fact]
        public async Task WarrantySync_ServerRefusesTheAccessToken_NextStateRefreshesTheTokens()
        {
            var data = new StateMachineData();
            data.Initiate(GuiLevel.NoGui, default(DeviceSelectionPolicy));
            data.DevicesToSynchronize = new List<DeviceData>
            {
                new DeviceData(Server, 7, "00408C000007", "P1033", "9.80.1", null, null, false, null, null, 0, false, false, null),
            };
            var tokens = Fake<ITokenManager>.Create((name, args) => name == nameof(ITokenManager.GetTokensAsync)
                ? Task.FromResult(new OauthTokens("access", DateTime.UtcNow.AddHours(1), "refresh", DateTime.UtcNow.AddDays(30)))
                : null);
            var client = Fake<IDeviceSynchronizeClient>.Create((name, args) => Task.FromResult(DeviceSynchronizeResult.InvalidAccessToken));
            var state = new StateExecutorSynchronizeDevices(data, Fake<IStorageService>.Create(), tokens, client,
                Fake<IGeneralUserSettings>.Create(), Fake<INetworkErrorPopup>.Create());

            var result = await state.TryExecuteAsync();

            Assert.Equal(ExecutionState.RefreshTokensUsingRefreshKey, result.NextState);
        }

        [Fact]
        public async Task ReplaceFromRestorePoint_DeviceWithBothMaskKinds_TakesTheFixedMasks()
        {
            var fixedMask = new RestorePointItemViewModel(new RestorePointItemIdDto(Guid.NewGuid()), "Mask 1", RestorePointItemTypeDto.FixedPrivacyMask, "1");
            var state = new RestorePointReplaceState
            {
                SupportedTypes = new List<RestorePointItemTypeDto> { RestorePointItemTypeDto.FixedPrivacyMask, RestorePointItemTypeDto.PtzPrivacyMask },
                AvailableRestorePointItems = new List<RestorePointItemViewModel> { fixedMask },
            };
            var page = new AdditionalSettingsControlViewModel();

            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);
            page.AppendToWizardData(state, WizardDirection.Forward);

            Assert.True(page.IsSupportingPrivacyMasks);
            Assert.Same(fixedMask, state.SelectedRestorePointItems.Single());
        }

        [Fact]
        public async Task DeviceImport_AnotherServerChosen_SelectAllShowsThatServersSelection()
        {
            // the first device is already on the first server, so there only the second (checked) one counts: all selected;
            // on the second server both count, and the first is unchecked: some selected
            var first = ImportRow(false, new WizardDataDeviceAtServer { MacAddressExist = true }, new WizardDataDeviceAtServer());
            var second = ImportRow(true, new WizardDataDeviceAtServer(), new WizardDataDeviceAtServer());
            var data = new WizardDataRoot
            {
                DataServers = new List<WizardDataServer> { new WizardDataServer { Name = "one", Address = "10.0.0.1" }, new WizardDataServer { Name = "two", Address = "10.0.0.2" } },
                DataDevices = new List<WizardDataDevice> { first, second },
            };
            first.GetSelectedServerIndex = second.GetSelectedServerIndex = () => data.ServerSelectedIndex;
            var page = new DeviceSelectPageViewModel();
            await page.ApplyWizardDataToPageAsync(data, WizardDirection.Forward);
            Assert.True(page.IsCheckedSelectAllDevices);

            page.ComboBoxServerSelectedIndex = 1;

            Assert.Null(page.IsCheckedSelectAllDevices);
        }

        private static WizardDataDevice ImportRow(bool isChecked, params WizardDataDeviceAtServer[] atServers)
        {
            return new WizardDataDevice { IsChecked = isChecked, OccurenceAtServer = atServers.ToList() };
        }

        // the dialog's OK as the OK button runs it, without closing a window
        private sealed class ConnectionDialog(ManageableDeviceDto device, IDeviceFacade facade)
            : ChangeConnectionInformationViewModel(device, facade, new RunningProgressService(), null)
        {
            public Task<bool> OkAsync() => OnOkAsync();
        }

        private static ManageableDeviceDto Device(int id)
        {
            var device = new ManageableDeviceDto(id, 1, "P1033", "Axis", default(ProductType), "10.0.0." + id, null, null, null, 80, "00408C00000" + id,
                new List<string>(), new List<string>(), "9.80.1", false, null, default(NetworkStatus), default(MaintenanceStatus), "server", "root", default(ApiModeDto))
            {
                DeviceConnection = new DeviceConnection { CommunicationMode = CommunicationMode.Ip, IpAddress = "10.0.0." + id, HttpPort = 80 },
            };
            device.ChangeServerId((Guid)Server);
            return device;
        }
    }
}
