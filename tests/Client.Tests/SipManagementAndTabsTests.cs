using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CA.Core.FeatureToggling;
using CA.Core.Localization;
using Client.Common.CsvParser;
using Client.Management.SessionInitiationProtocol;
using Client.Management.SessionInitiationProtocol.CsvHandling;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using Xunit;
using ManagementList = Client.Management.DeviceManagement.List.DeviceList;
using Workspace = Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

namespace Client.Tests
{
    /// <summary>
    /// The SIP wizard's CSV device mapping, CSV files read in each Unicode form, and the camera management workspace's
    /// device list: its index by server and device id, and its refetch in the user's language.
    /// </summary>
    public class SipManagementAndTabsTests
    {
        private static readonly ServerId ServerA = new ServerId(new Guid("aaaaaaaa-0000-0000-0000-000000000001"));

        [Fact]
        public void CsvManager_IdentifierColumnsClearedAfterBeingChosen_NoLongerReportsThemInUse()
        {
            var csv = new CsvData(new[] { new[] { "10.0.0.1:80", "00408C000001" }, new[] { "10.0.0.2", "00408C000002" } });
            var deviceCache = Fake<ManagementList.IDeviceCache>.Create((name, args) =>
                name == "get_Devices" ? new ManagementList.ObservableDeviceCollection() : null);
            var manager = new CsvManager(deviceCache, csv)
            {
                ColumnIndicesForDeviceMapping = new Dictionary<DeviceIdentificationType, int>
                {
                    { DeviceIdentificationType.Address, 0 },
                    { DeviceIdentificationType.MacAddress, 1 },
                },
            };
            Assert.True(manager.IsDeviceIdentificationInUse(DeviceIdentificationType.MacAddress));

            manager.ColumnIndicesForDeviceMapping = null;

            Assert.False(manager.IsDeviceIdentificationInUse(DeviceIdentificationType.MacAddress));
            Assert.False(manager.IsDeviceIdentificationInUse(DeviceIdentificationType.Port));
            Assert.Empty(manager.GetDeviceIdentificationStrings(0));
        }

        [Fact]
        public void CsvFiles_SavedAsUtf32LittleEndianWithByteOrderMark_AreReadAsUtf32()
        {
            var utf32 = new System.Text.UTF32Encoding(false, true);
            var bom = utf32.GetPreamble();

            var sipCsv = new CsvParser().Parse(bom.Concat(utf32.GetBytes("10.0.0.1,00408C000001\n10.0.0.2,00408C000002")).ToArray());
            var report = Client.Configuration.DeviceReportParser.CsvData.Parse(
                bom.Concat(utf32.GetBytes("Address,Serial" + Environment.NewLine + "10.0.0.1,00408C000001")).ToArray(), ",");

            Assert.Equal("10.0.0.1", sipCsv[0, 0]);
            Assert.Equal("00408C000002", sipCsv[1, 1]);
            Assert.Equal(new[] { "Address", "Serial" }, report.Keys);
            Assert.Equal("00408C000001", report[0, "Serial"]);
        }

        [Fact]
        public void WorkspaceDeviceCollection_BuiltFromDevices_FindsThemByServerAndId_AndAfterClearFindsNone()
        {
            var first = DeviceOn(ServerA, 1);
            var second = DeviceOn(ServerA, 2);

            var devices = new Workspace.ObservableDeviceCollection(new[] { first, second });

            Assert.Same(second, devices.GetDeviceViewModel(ServerA, 2));
            Assert.Equal(2, devices.GetDeviceViewModels(ServerA).Count());

            devices.Clear();

            Assert.Null(devices.GetDeviceViewModel(ServerA, 1));
            Assert.Empty(devices.GetDeviceViewModels(ServerA));
            Assert.Empty(devices.GetDeviceViewModels(new[] { new IdDto((Guid)ServerA, 2) }));
        }

        [Fact]
        public async Task WorkspaceDeviceCache_Refresh_FetchesTheDevicesInTheUsersLanguage_AsTheFirstFetchDoes()
        {
            var languages = new List<string>();
            var facade = Fake<IDeviceFacade>.Create((name, args) =>
            {
                languages.Add((string)args[args.Length - 1]);
                return Task.FromResult<IEnumerable<ManageableDeviceDto>>(new List<ManageableDeviceDto>());
            });
            var language = Fake<IPreferredLanguageService>.Create((name, args) => name == nameof(IPreferredLanguageService.TryGetPreferredLanguage) ? "de-DE" : null);
            var cache = new Workspace.DeviceCache(Fake<IEventMessenger>.Create(), Fake<IDispatcherService>.Create(), facade,
                Fake<Workspace.IServerCommunicationMonitor>.Create(), Fake<IDevelopmentFeatures>.Create(), Fake<IServerInformationService>.Create(), language);

            await cache.AddServerAsync(ServerA);
            await cache.UpdateAsync();

            Assert.Equal(new[] { "de-DE", "de-DE" }, languages);
        }

        private static Workspace.DeviceViewModel DeviceOn(ServerId server, int id)
        {
            var device = new ManageableDeviceDto(id, 1, "P1033", "Axis", default(ProductType), "10.0.0." + id, null, null, null, 80, "00408C00000" + id,
                new List<string>(), new List<string>(), "9.80.1", false, null, default(NetworkStatus), default(MaintenanceStatus), "server", "root", default(ApiModeDto));
            device.ChangeServerId(server);
            return new Workspace.DeviceViewModel(device);
        }
    }
}
