using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Acap;
using CA.Core.Localization;
using Client.Application.Settings;
using Client.Common.Firmware;
using Client.Common.Network;
using Client.Common.UI.UIHelpers;
using Client.Common.UI.Wizard.Private;
using Client.Management.Acap.Private.UI;
using Client.Management.Acap.Private.UI.SelectInstallBehavior;
using Client.Management.AssignIP;
using Client.Management.AssignIP.Data;
using Client.Management.Certificates.Install;
using Client.Management.Certificates.Private;
using Client.Management.Certificates.Private.UI.CertificateWizard;
using Client.Management.CollectData.Private;
using Client.Management.CollectData.Private.Zip;
using Client.Management.DateTimeSettings;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.Tags;
using Client.Management.DevicePassword;
using Client.Management.Firmware.Private.UI;
using Client.Management.Restart.Private;
using Client.Management.RestorePoint.Private;
using Client.Management.RestorePoint.RestoreWizard.RetrieveDiff;
using Client.Management.RestorePoint.RestoreWizard.SelectTime;
using Client.Management.RestorePoint.RestoreWizard.Summary;
using Client.Management.RestorePoint.RestoreWizard.TimeWarning;
using Client.Management.RestorePoint.SummaryTable;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Remoting;
using Telvonex.Remoting.Common;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.AssignIp;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.CollectData;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.DeviceTags;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.DeviceHandling.Restart;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
using WindowsClientApi.DeviceHandling.UserHandling;
using Xunit;
using RestoreWizard = Client.Management.RestorePoint.RestoreWizard;

namespace Client.Tests
{
    /// <summary>
    /// The client's device management jobs under Mono: addresses for an assigned range, the firmware offered per
    /// model, uploaded HTTPS certificates installed, tags kept per server, device passwords, the manual date limits,
    /// restart, collected data packed, camera applications, the restore wizard's pages. The client has no .resx, so
    /// while these tests run its Resources answer each key with its name; they run apart from the parallel tests for
    /// that reason (and the restore test sets the service locator).
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceManagementTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly ServerId ServerA = new ServerId(new Guid("aaaaaaaa-0000-0000-0000-000000000001"));
        private static readonly ServerId ServerB = new ServerId(new Guid("bbbbbbbb-0000-0000-0000-000000000002"));

        private readonly object previousResources;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DeviceManagementTests-" + Guid.NewGuid().ToString("N"));

        public DeviceManagementTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
            Directory.Delete(folder, true);
        }

        // ---- assign IP: free addresses of a range asked on the devices' server, handed out lowest first ----

        [Fact]
        public async Task AssignIP_RangeForTwoDevices_AsksTheirServer_AndHandsOutAddressesInNumericOrder()
        {
            IList<string> asked = null;
            var facade = Fake<IAssignIPAddressFacade>.Create((name, args) =>
            {
                asked = new List<string> { ((ServerIdDto)args[0]).ServerId.ToString(), (string)args[1], args[2].ToString(), (string)args[3] };
                return Task.FromResult<IList<string>>(new List<string> { "10.0.0.200", "10.0.0.10", "10.0.0.9" });
            });
            var servers = new ConnectedServers();

            var free = await new AssignIpAddressFacadeCaller(servers.Caller(facade)).FindFreeAddressesAsync(ServerA, "10.0.0.2-10.0.0.254", 2, "255.255.255.0", CancellationToken.None);
            var lowest = free.OrderBy(address => address, new IPAddressComparer()).Take(2).ToList();
            var sent = Client.Common.Cameras.Data.DtoDOConverter.ConvertToDeviceIPSettingsDtoList(new List<SetIPSettings>
            {
                new SetIPSettings(7, false, lowest[0], "255.255.255.0", "10.0.0.1"),
                new SetIPSettings(8, false, lowest[1], "255.255.255.0", "10.0.0.1"),
            });

            Assert.Equal(new[] { ServerA }, servers.Called);
            Assert.Equal(new[] { ((Guid)ServerA).ToString(), "10.0.0.2-10.0.0.254", "2", "255.255.255.0" }, asked);
            Assert.Equal(new[] { "10.0.0.9", "10.0.0.10" }, lowest);
            Assert.Equal(new[] { 7, 8 }, sent.Select(dto => dto.DeviceId));
            Assert.Equal(new[] { "10.0.0.9", "10.0.0.10" }, sent.Select(dto => dto.IpAddress));
            Assert.All(sent, dto => Assert.Equal("10.0.0.1", dto.DefaultRouter));
        }

        // ---- firmware: each model group is offered only the files whose primary hardware id is its own ----

        [Fact]
        public async Task UpgradeFirmwareDialog_OffersEachModelItsOwnFirmware_AndPreselectsTheLatestOfTheInstalledTrack()
        {
            var firmwares = new ConcurrentObservableCollection<FirmwareInfoModel>(new[]
            {
                Firmware("9.80.1", "9.80", false, "7A5"),
                Firmware("9.80.3", "9.80", true, "7A5.P1033_ONLY"),
                Firmware("11.2.1", "11.2", true, "7A6"),
            });
            var devices = new List<ManageableDeviceDto> { Device(1, "7A5", "9.80.1"), Device(2, "7A5", "9.80.1"), Device(3, "7B0", "8.40.1") };
            var viewModel = new UpgradeFirmwareDialogViewModel(
                null, null, null, Fake<IFirmwareCacheService>.Create((name, args) => name == "get_FirmwareInfos" ? firmwares : null),
                null, new RunningProgressService(), devices, Fake<IGeneralUserSettings>.Create(), null,
                Fake<IServerInformationService>.Create((name, args) => name == "GetAllConnectionStates" ? new Dictionary<ServerId, ServerConnectionState>() : null),
                null, Fake<IPreferredLanguageService>.Create());

            await viewModel.OnLoadedAsync();

            var p1033 = viewModel.DeviceGroups.Single(group => group.HardwareId == "7A5");
            Assert.Equal(2, p1033.DeviceCount);
            Assert.Equal(new[] { "9.80.1", "9.80.3" }, p1033.Firmwares.Select(f => f.Model.FirmwareInfoDto.FirmwareVersion));
            Assert.Equal("9.80.3", p1033.SelectedFirmware.Model.FirmwareInfoDto.FirmwareVersion);
            Assert.True(p1033.IsChecked);
            var other = viewModel.DeviceGroups.Single(group => group.HardwareId == "7B0");
            Assert.False(other.IsEnabled);
            Assert.Null(other.SelectedFirmware);
            Assert.False(viewModel.ShowInformationBox);
        }

        // ---- certificates: uploaded server certificates installed per server on their devices, then HTTPS enabled ----

        [Fact]
        public async Task EnableHttps_WithUploadedCertificates_SendsOneInstallRequestPerCertificateAndServer_ThenEnablesHttpsOnTheirDevices()
        {
            var requests = new List<InstallCertificateRequestDto>();
            var https = new List<object[]>();
            var facade = Fake<ICertificateFacade>.Create((name, args) =>
            {
                if (name == "StartInstallCertificatesRootJobAsync")
                    requests.AddRange((IEnumerable<InstallCertificateRequestDto>)args[0]);
                if (name == "StartEnableDisableHttpsRootJobAsync")
                    https.Add(args);
                return null;
            });
            var remote = new CertificateManagementRemoteService(new RunningProgressService(), facade, null, null, null, null);
            DeviceViewModel a1 = DeviceOn(ServerA, 1), a2 = DeviceOn(ServerA, 2), b3 = DeviceOn(ServerB, 3);
            var wizard = new WizardState(new List<DeviceViewModel> { a1, a2, b3 })
            {
                CertificateWizardType = CertificateWizardType.ExternalCertificate,
                LoadedCertificates = new[] { ServerCertificate("gate.pfx", a1, a2, b3), ServerCertificate("lobby.pfx", a2) },
            };

            await new HttpsService(null, remote).EnableHttpsAsync(wizard, new HostViewModel());

            Assert.Equal(new[] { "gate.pfx A 1,2", "gate.pfx B 3", "lobby.pfx A 2" }, requests.Select(r =>
                r.Certificate.CertFilePath + " " + (r.ServerId == (Guid)ServerA ? "A" : "B") + " " + string.Join(",", r.Devices)));
            Assert.All(requests, r => Assert.Equal("Server:pass", r.Certificate.CertificateType + ":" + r.Certificate.Password));
            var enabled = Assert.Single(https);
            Assert.Equal(new[] { a1.DeviceId, a2.DeviceId, b3.DeviceId }, (IEnumerable<IdDto>)enabled[0]);
            Assert.Equal(true, enabled[1]);
            Assert.Null(enabled[2]);
        }

        // ---- tags: one tag per name over all servers; a fetch from a server brings its changes ----

        [Fact]
        public async Task TagCache_JoinsTagsByNameOverServers_AndARefetchUpdatesDevicesAndDropsRemovedTags()
        {
            IList<DeviceTagDto> tagsOnA = new List<DeviceTagDto> { Tag(ServerA, 1, 1, "Gate", 1, 2), Tag(ServerA, 2, 1, "Lobby", 3) };
            IList<DeviceTagDto> tagsOnB = new List<DeviceTagDto> { Tag(ServerB, 9, 1, "Gate", 5) };
            var facade = Fake<IDeviceTagFacade>.Create((name, args) => Task.FromResult(((ServerIdDto)args[0]).ServerId == ServerA ? tagsOnA : tagsOnB));
            var cache = new TagCache(Fake<IEventMessenger>.Create(), InlineDispatcher.Create(), facade);

            await cache.AddServerAsync(ServerA);
            await cache.AddServerAsync(ServerB);
            var tags = cache.RootNodes.Last().Children;
            Assert.Equal(new[] { "Gate", "Lobby" }, tags.Select(tag => tag.Name));
            Assert.Equal(new[] { (Guid)ServerA, (Guid)ServerB }, tags[0].TagIds.Select(tag => tag.ServerId));

            tagsOnA = new List<DeviceTagDto> { Tag(ServerA, 1, 2, "Gate", 1, 2, 4), Tag(ServerA, 3, 1, "Roof", 2) };
            await cache.AddServerAsync(ServerA);

            Assert.Equal(new[] { "Gate", "Roof" }, tags.Select(tag => tag.Name));
            Assert.Equal(new[] { 1, 2, 4 }, tags[0].TagIds.Single(tag => tag.ServerId == (Guid)ServerA).DeviceIds);
            Assert.Equal(new[] { 5 }, tags[0].TagIds.Single(tag => tag.ServerId == (Guid)ServerB).DeviceIds);
        }

        // ---- device credentials: one job for a shared password, one job per device for individual ones ----

        [Fact]
        public async Task SetPassword_SharedPasswordIsOneJob_IndividualPasswordsOneJobPerDevice_AndNoDevicesIsRefused()
        {
            var jobs = new List<(List<IdDto> Devices, string User, string Password)>();
            var service = new SetPasswordService(Fake<ISetPasswordFacade>.Create((name, args) =>
            {
                jobs.Add((((IList<IdDto>)args[0]).ToList(), (string)args[1], (string)args[2]));
                return Task.FromResult(0);
            }));
            var devices = new List<IdDto> { new IdDto((Guid)ServerA, 1), new IdDto((Guid)ServerB, 2) };

            await service.SetPasswordAsync(devices, "root", "shared", CancellationToken.None);
            await service.SetPasswordIndividualUsersAsync(new[]
            {
                new UserAndDeviceIdDto((Guid)ServerA, new UserDto("root", default(UserRole), false, false, "first"), 1),
                new UserAndDeviceIdDto((Guid)ServerB, new UserDto("operator", default(UserRole), false, false, "second"), 2),
            }, CancellationToken.None);

            Assert.Equal(3, jobs.Count);
            Assert.Equal(devices, jobs[0].Devices);
            Assert.Equal(("root", "shared"), (jobs[0].User, jobs[0].Password));
            Assert.Equal(new IdDto((Guid)ServerB, 2), jobs[2].Devices.Single());
            Assert.Equal(("operator", "second"), (jobs[2].User, jobs[2].Password));
            await Assert.ThrowsAsync<ArgumentException>(() => service.SetPasswordAsync(new List<IdDto>(), "root", "x", CancellationToken.None));
            Assert.Equal(3, jobs.Count);
        }

        // ---- date and time: a manual time must lie within what the devices accept ----

        [Fact]
        public void ManualDateTime_IsAcceptedOnlyFrom1970ToEndOf2031()
        {
            var rule = new DateTimeWithinTelvonexBoundariesValidation();
            Func<DateTime, bool> accepts = time => rule.Validate(time.ToString(CultureInfo.CurrentCulture));

            Assert.True(accepts(new DateTime(1970, 1, 1)));
            Assert.True(accepts(new DateTime(2031, 12, 31, 23, 59, 59)));
            Assert.False(accepts(new DateTime(1969, 12, 31, 23, 59, 59)));
            Assert.False(accepts(new DateTime(2032, 1, 1)));
            Assert.False(rule.Validate(string.Empty));
            Assert.False(rule.Validate(new DateTime(2020, 1, 1)));
        }

        // ---- restart: one restart job on every relevant server; no devices is refused ----

        [Fact]
        public async Task Restart_StartsTheJobOnEveryRelevantServer_AndRefusesAnEmptySelection()
        {
            var restarted = new List<IdDto>();
            var servers = new ConnectedServers();
            var service = new RestartService(servers.Caller(Fake<IRestartFacade>.Create((name, args) =>
            {
                restarted.AddRange((IEnumerable<IdDto>)args[0]);
                return Task.FromResult(0);
            })));
            var devices = new[] { new IdDto((Guid)ServerA, 4) };

            await service.RestartDevicesAsync(devices);

            Assert.Equal(new[] { devices[0], devices[0] }, restarted);
            Assert.Equal(new[] { ServerA, ServerB }, servers.Called);
            await Assert.ThrowsAsync<ArgumentException>(() => service.RestartDevicesAsync(new IdDto[0]));
            Assert.Equal(2, restarted.Count);
        }

        // ---- collect data: the servers' device data packed into one zip, one entry per device ----

        [Fact]
        public async Task CollectedData_FromTwoServers_IsPackedAsOneEntryPerDevice()
        {
            var parameters = new DialogResult(folder, "collected.zip", ".txt", "/axis-cgi/serverreport.cgi", false, CollectDataMode.Utf8);
            var task = new ImportCollectedDataClientTask(new ZipFileService(), parameters, new[] { ServerA, ServerB });
            task.AddParameter(ServerA, new CollectDeviceDataJobParameterDto { ResultData = new List<CollectDataResultDto> { new CollectDataResultDto("00408C000001", new byte[] { 1, 2 }) } });
            task.AddParameter(ServerB, new CollectDeviceDataJobParameterDto { ResultData = new List<CollectDataResultDto> { new CollectDataResultDto("00408C000002", new byte[] { 3 }) } });

            var result = (ImportCollectedDataClientTaskResultDto)await task.ExecuteAsync();

            Assert.Equal(Path.Combine(folder, "collected.zip"), result.Path);
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(result.Path))
            {
                Assert.Equal(new[] { "00408C000001.txt", "00408C000002.txt" }, zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>().Select(entry => entry.Name).OrderBy(name => name));
                Assert.Equal(2, zip.GetEntry("00408C000001.txt").Size);
            }
        }

        // ---- camera application install: install, upgrade, overwrite, downgrade or unsupported per device ----

        [Fact]
        public async Task InstallActions_ComparesTheLatestVersionWithTheInstalledOne_AndFallsBackToTheFileVersionWhenTheServerFails()
        {
            const string name = "Vmd4Application";
            var devices = new List<InstallWizardDevice>
            {
                AcapDevice(1, true),
                AcapDevice(2, true, new AcapDataDto(name, "2.0.1")),
                AcapDevice(3, true, new AcapDataDto(name, "2.1")),
                AcapDevice(4, true, new AcapDataDto(name, "3-0-0")),
                AcapDevice(5, false),
            };
            var latest = devices.ToDictionary(d => d.DeviceId.Id, d => new Version(2, 1, 5));
            var service = new InstallActionService(Fake<IAcapFileFacade>.Create((n, args) => Task.FromResult<IDictionary<int, Version>>(latest)));

            var actions = await service.GetDeviceInstallActionsAsync(devices, AcapType.Vmd4Application, "VMD 4", null, CancellationToken.None);

            Assert.Equal(new[] { "Install", "Upgrade", "Overwrite", "Downgrade", "Unsupported" }, actions.Select(a => a.Action.ToString()));
            Assert.Equal(new Version(2, 1, 5), actions[0].InstallVersion);
            Assert.Equal(new Version(0, 0), actions[4].InstallVersion);

            var communicationFailure = (Exception)Activator.CreateInstance(Type.GetType(
                "System.ServiceModel.CommunicationException, System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true), "down");
            var offline = new InstallActionService(Fake<IAcapFileFacade>.Create((n, args) => { throw communicationFailure; }));

            var fallback = await offline.GetDeviceInstallActionsAsync(devices.Take(2).ToList(), AcapType.Vmd4Application, "VMD 4", new Version(1, 9), CancellationToken.None);

            Assert.Equal(new[] { "Install", "Downgrade" }, fallback.Select(a => a.Action.ToString()));
            Assert.All(fallback, action => Assert.Equal(new Version(1, 9), action.InstallVersion));
        }

        // ---- restore: each visit of the wizard's time warning decides its skip on the time chosen then ----

        [Fact]
        public async Task RestoreWizard_BackPastTheSkippedTimeWarning_AnotherTime_Next_TheDiffIsAskedForTheNewTimesPoints()
        {
            var dto = Device(7, "7A5", "9.80.1");
            dto.ChangeServerId(ServerA);
            var device = new Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel(dto);
            RestoreWizard.RestorePointGroupViewModel Group(string name, int days) => new RestoreWizard.RestorePointGroupViewModel(new RestorePointGroupIdDto(Guid.NewGuid()), name,
                DateTime.UtcNow.AddDays(days), default(RestorePointGroupTypeDto), new[] { new RestoreWizard.RestorePointViewModel(new RestorePointIdDto(Guid.NewGuid()), null, device) });
            var older = Group("before upgrade", -1);
            var newer = Group("after upgrade", 0);
            var asked = new List<RestorePointIdDto>();
            var down = (Exception)Activator.CreateInstance(Type.GetType(
                "System.ServiceModel.CommunicationException, System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true), "down");
            var facade = Fake<IRestorePointFacade>.Create((n, args) => { asked = ((IList<RestorePointIdDto>)args[0]).ToList(); throw down; });
            var builder = new Telvonex.DependencyInjection.ContainerBuilder();
            builder.Register<DeviceIconPath>();
            ServiceLocator.SetLocator(new Locator(builder.Build()));
            try
            {
                var selectTime = new SelectTimeControlViewModel();
                var wizard = new RestoreWizard.RestoreDeviceWizardDialogViewModel(selectTime, new TimeWarningControlViewModel(), new RetrieveRestoreDiffControlViewModel(new RestorePointService(facade)),
                    new RestoreSummaryControlViewModel(new SummaryTableControlViewModel()), new WizardControlViewModelProvider<RestoreWizard.WizardState>(),
                    new RestoreWizard.WizardState(new[] { older, newer }, new[] { device })).WizardControlViewModel;

                // the device has a point at each time: no time warning, the page skips itself
                selectTime.SelectedRestorePointGroup = older;
                await ((IAsyncCommand)wizard.NextCommand).ExecuteAsync(null);
                Assert.Equal(older.RestorePoints.Single().RestorePointId, asked.Single());
                await ((IAsyncCommand)wizard.BackCommand).ExecuteAsync(null);
                Assert.Same(selectTime, wizard.CurrentWizardPage);
                selectTime.SelectedRestorePointGroup = newer;
                await ((IAsyncCommand)wizard.NextCommand).ExecuteAsync(null);
            }
            finally
            {
                ServiceLocator.SetLocator(null);
            }

            Assert.Equal(newer.RestorePoints.Single().RestorePointId, asked.Single());
        }

        [Fact]
        public void RestoreSummary_RowsRestoredOrWithACommunicationError_ShowTheirIconAndText()
        {
            var dto = Device(7, "7A5", "9.80.1");
            dto.ChangeServerId(ServerA);
            var point = new RestoreWizard.RestorePointViewModel(new RestorePointIdDto(Guid.NewGuid()), null,
                new Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.DeviceViewModel(dto));
            var group = new RestoreWizard.RestorePointGroupViewModel(null, "before upgrade", DateTime.UtcNow, default(RestorePointGroupTypeDto), new[] { point });
            var icons = new List<DeviceIconStatus>();
            var texts = new List<string>();
            var iconPath = Fake<IDeviceIconPath>.Create((n, args) => { icons.Add((DeviceIconStatus)args[1]); return null; });
            ServiceLocator.SetLocator(Fake<IServiceLocator>.Create((n, args) => iconPath));
            try
            {
                var summary = new RestoreSummaryControlViewModel(new SummaryTableControlViewModel());
                foreach (var status in new[] { RestorePointDiffResultCodeDto.SuccessfulRestore, RestorePointDiffResultCodeDto.CommunicationError })
                {
                    // as the summary's list shows a row and the user selects it
                    var row = new RestoreWizard.RestorePointDiffViewModel(group, point) { StatusCodeDto = status };
                    Assert.Null(row.Icon);
                    summary.SelectedDeviceWithRestorePoint = row;
                    texts.Add(summary.NoConfigurationText);
                }
            }
            finally
            {
                ServiceLocator.SetLocator(null);
            }

            Assert.Equal(new[] { DeviceIconStatus.Ok, DeviceIconStatus.Disconnected }, icons.ToArray());
            Assert.Equal(new[] { null, "RestoreWizard_Summary_CommunicationError" + Environment.NewLine + "RestoreWizard_Summary_NoRestore" }, texts);
        }

        // as the client starts set it: the container for the view models that ask the service locator
        private sealed class Locator(Telvonex.DependencyInjection.IResolver resolver) : IServiceLocator
        {
            public T Get<T>() => resolver.Resolve<T>();
        }

        private static FirmwareInfoModel Firmware(string version, string track, bool isLatest, params string[] hardwareIds)
        {
            return new FirmwareInfoModel(new FirmwareInfoDto((Guid)ServerA, null, null, null, hardwareIds, version, null, track, null, isLatest, null,
                FirmwareStatusDto.RepositoryAvailableFirmware), null);
        }

        private static ManageableDeviceDto Device(int id, string hardwareId, string firmwareVersion)
        {
            return new ManageableDeviceDto(id, 1, "P1033", "Axis", default(ProductType), "10.0.0." + id, null, null, null, 80, "00408C00000" + id,
                new List<string>(), new List<string>(), firmwareVersion, false, null, default(NetworkStatus), default(MaintenanceStatus), "server", "root", default(ApiModeDto))
            {
                HardwareId = hardwareId,
                DeviceConnection = new DeviceConnection(),
            };
        }

        private static DeviceViewModel DeviceOn(ServerId server, int id)
        {
            var device = Device(id, "7A5", "9.80.1");
            device.ChangeServerId(server);
            return new DeviceViewModel(device);
        }

        private static PreInstallCertificateViewModel ServerCertificate(string file, params DeviceViewModel[] devices)
        {
            return new PreInstallCertificateViewModel
            {
                FilePath = file,
                CertificateRawData = new byte[] { 0x30, 0x82 },
                CertificateType = CA.Core.Certificates.CertificateType.Server,
                Password = "pass",
                TargetDevices = devices,
            };
        }

        private static DeviceTagDto Tag(ServerId server, int id, int version, string name, params int[] devices)
        {
            return new DeviceTagDto((Guid)server, id, version, name, devices.ToList());
        }

        private static InstallWizardDevice AcapDevice(int id, bool supportsAcaps, params AcapDataDto[] installed)
        {
            return new InstallWizardDevice(new IdDto((Guid)ServerA, id), "10.0.0." + id, "00408C00000" + id, default(DeviceArchitectureDto), supportsAcaps,
                new List<SupportedAcapDto>(), installed);
        }

        /// <summary>A UI dispatcher that runs the work on the calling thread.</summary>
        private sealed class InlineDispatcher : RealProxy
        {
            private InlineDispatcher() : base(typeof(IDispatcherService))
            {
            }

            public static IDispatcherService Create() => (IDispatcherService)new InlineDispatcher().GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                if (call.Args.Length > 0 && call.Args[0] is Action action)
                {
                    action();
                    result = Task.FromResult(0);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// The client's remote caller over a remoting client that runs each call here and notes the server whose
        /// address it was sent to; ServerA and ServerB are connected.
        /// </summary>
        private sealed class ConnectedServers
        {
            private readonly Dictionary<ServerId, RemoteUri> addresses = new Dictionary<ServerId, RemoteUri>
            {
                [ServerA] = new RemoteUri(new Uri("net.tcp://127.0.0.1:55756/"), null, null),
                [ServerB] = new RemoteUri(new Uri("net.tcp://127.0.0.1:55757/"), null, null),
            };

            public List<ServerId> Called { get; } = new List<ServerId>();

            public RemoteCaller<TFacade> Caller<TFacade>(TFacade facade)
            {
                var remotingClient = Fake<IRemotingClient>.Create((name, args) =>
                {
                    Called.Add(addresses.Single(address => ReferenceEquals(address.Value, args[1])).Key);
                    return ((Delegate)args[0]).DynamicInvoke();
                });
                var connections = Fake<IRemoteServerConnectionService>.Create((name, args) =>
                    name == nameof(IRemoteServerConnectionService.GetActiveServers) ? addresses.Keys.ToList()
                    : name == nameof(IRemoteServerConnectionService.TryGetRemoteServerConnection) ? Fake<IRemoteServerConnection>.Create((member, _) => member == "get_RemoteUri" ? addresses[(ServerId)args[0]] : null)
                    : null);
                return new RemoteCaller<TFacade>(facade, remotingClient, connections, Fake<IServerSelectionService>.Create(), new EventMessenger());
            }
        }
    }

    /// <summary>
    /// The device management tests swap the client's resource manager for the time they run, so they run apart from
    /// the tests that run in parallel.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class DeviceManagementCollection
    {
        public const string Name = "Client device management";
    }
}
