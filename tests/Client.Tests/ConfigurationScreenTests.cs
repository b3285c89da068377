using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Net;
using Client.Common.LicenseHandling;
using Client.Configuration.Devices.AddEditDevices.Validators;
using Client.Configuration.Devices.AddEditDevices.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
using Client.Configuration.EventCategories;
using Client.Configuration.IO.Data;
using Client.Configuration.License.Private;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.IO;
using WindowsClientApi.Services.EventCategories;
using Xunit;

namespace Client.Tests
{
    public class ConfigurationScreenTests
    {
        private readonly ServerId server = new ServerId(Guid.NewGuid());

        // ---- event categories ----

        [Fact]
        public async Task EditingEventCategories_SendsOneUpdateEach_ApplyingOnlyTheDecidedFields()
        {
            var facade = new FakeEventCategoryFacade();
            facade.Stored.Add(new EventCategoryDto(1, "theft", "Theft", "#FFFF0000", TimeSpan.FromDays(90), null, 4));
            facade.Stored.Add(new EventCategoryDto(2, "fire", "Fire", null, null, new EventCategoryUserPrivilegesDto(true, false), 0));
            var service = new EventCategoryService(facade);

            var categories = await service.GetAllAsync(server, CancellationToken.None);
            Assert.Equal(new ServerIdDto((Guid)server), facade.AskedFor);

            // several selected: no new name, keep time cleared on purpose, colour left as each has it
            await service.UpdateAsync(categories, null, true, null, false, "#FF00FF00", CancellationToken.None);
            Assert.Equal(new[] { "1 Theft #FFFF0000 ", "2 Fire  " }, facade.Updated.Select(Text));

            // one selected and renamed, colour cleared on purpose, keep time left as it is
            await service.UpdateAsync(categories.Take(1).ToList(), "Burglary", false, TimeSpan.FromDays(5), true, null, CancellationToken.None);
            Assert.Equal("1 Burglary  90.00:00:00", Text(facade.Updated.Single()));

            await service.RemoveAsync(categories.Skip(1).ToList(), CancellationToken.None);
            var removed = Assert.Single(facade.Removed);
            Assert.Equal(2, removed.Id);
            Assert.Equal("Fire", removed.Name);
        }

        private static string Text(EventCategoryUpdateDto update)
        {
            return update.Id + " " + update.Name + " " + update.Color + " " + update.KeepTime;
        }

        // ---- I/O ports ----

        [Fact]
        public void IOPorts_ComeWithTheirDevice_EditsGoBackWithTheirRevision_AndAPortOfAnUnlistedDeviceFailsTheList()
        {
            // IOPorts.GetIOPortsNoProgressAsync converts the facade's answer with IOPortConverter; IOPorts itself can't
            // load under Mono (its other methods take a WPF Window).
            var port = Assert.Single(IOPortConverter.ConvertToModelList(PortList()));

            Assert.Equal("Door", port.Name);
            Assert.Equal("192.168.0.90", port.Device.Address);
            Assert.True(port.IsInput);
            Assert.False(port.IsOutput);
            Assert.Equal(42L, port.Revision);

            port.Name = "Front door";
            port.HasInitialState = true;
            port.InitialState = IOState.Active;
            IOPortDto sent = IOPortConverter.ConvertToDtoList(new[] { port }).Single();

            Assert.Equal(3, sent.Id);
            Assert.Equal(1, sent.Version);
            Assert.Equal("Front door", sent.Name);
            Assert.True(sent.HasInitialState);
            Assert.Equal(IOStateDto.Active, sent.InitialState);
            Assert.Equal("42", sent.Revision);

            var broken = PortList();
            broken.Ports.Add(new IOPortDto(4, 1) { Name = "Siren", DeviceId = 9, Revision = "1" });
            Assert.Throws<ArgumentException>(() => IOPortConverter.ConvertToModelList(broken));
        }

        private static IOPortListDataDto PortList()
        {
            var data = new IOPortListDataDto();
            data.Devices[5] = new IOPortDeviceDto { Id = 5, Address = "192.168.0.90", Name = "I/O module" };
            data.Ports.Add(new IOPortDto(3, 1) { Name = "Door", DeviceId = 5, PortType = IOPortTypeDto.Input, State = IOStateDto.Inactive, IsEnabled = true, Revision = "42" });
            return data;
        }

        // ---- users and permissions: camera rights of an identity ----

        [Fact]
        public void GrantingACameraRight_SwitchesVideoOn_ReachesTheOtherSelectedCameras_AndLeavesUntouchedRightsUnsent()
        {
            var gatePrivileges = CameraPrivileges("Gate", isPtzCapable: true);
            var lobbyPrivileges = CameraPrivileges("Lobby", isPtzCapable: false);
            var selected = new List<object>();
            var gate = new CameraResourceViewModel(gatePrivileges, RoleTypeDto.Operator, () => selected, true);
            var lobby = new CameraResourceViewModel(lobbyPrivileges, RoleTypeDto.Operator, () => selected, true);
            selected.Add(gate);
            selected.Add(lobby);

            gate.HasPtzAccess = true;

            Assert.True(gatePrivileges.Ptz.Value);
            Assert.True(gatePrivileges.Access.Value);
            Assert.False(gatePrivileges.AudioIn.ValueChanged);
            Assert.False(gatePrivileges.ManualRecording.ValueChanged);
            Assert.Null(gate.HasFullAccess);
            // the lobby camera has no PTZ: it takes neither PTZ nor the video that comes with it
            Assert.False(lobbyPrivileges.AnyChanges);

            lobby.HasAudioInAccess = true;

            Assert.True(lobbyPrivileges.Access.Value);
            Assert.True(lobbyPrivileges.AudioIn.Value);
            Assert.True(gatePrivileges.AudioIn.Value);
            Assert.False(lobbyPrivileges.AudioOut.ValueChanged);
        }

        [Fact]
        public void RemovingVideo_TakesAwayTheRightsThatRestOnIt_AndAnUnselectedCamerasEditStaysLocal()
        {
            var gatePrivileges = CameraPrivileges("Gate", isPtzCapable: true);
            var lobbyPrivileges = CameraPrivileges("Lobby", isPtzCapable: false);
            var selected = new List<object>();
            var gate = new CameraResourceViewModel(gatePrivileges, RoleTypeDto.Operator, () => selected, true);
            var lobby = new CameraResourceViewModel(lobbyPrivileges, RoleTypeDto.Operator, () => selected, true);

            // neither is selected: the edit stays on the camera it was made on
            gate.HasFullAccess = true;
            Assert.True(gate.HasFullAccess);
            Assert.False(lobbyPrivileges.AnyChanges);

            gate.PriorityLevel = 3;
            gate.HasVideoAccess = false;

            Assert.False(gatePrivileges.Access.Value);
            Assert.False(gatePrivileges.Ptz.Value);
            Assert.False(gatePrivileges.AudioIn.Value);
            Assert.False(gatePrivileges.AudioOut.Value);
            Assert.False(gatePrivileges.ManualRecording.Value);
            Assert.Equal(0, gate.PriorityLevel);
            Assert.False(gate.HasFullAccess);
        }

        private static CameraPrivilegesDto CameraPrivileges(string name, bool isPtzCapable)
        {
            return new CameraPrivilegesDto
            {
                Name = name,
                IsPtzCapable = isPtzCapable,
                Access = new ChangeAwareDto<bool?>(false),
                Ptz = new ChangeAwareDto<bool?>(false),
                PtzPriority = new ChangeAwareDto<uint?>(0),
                ManualRecording = new ChangeAwareDto<bool?>(false),
                AudioIn = new ChangeAwareDto<bool?>(false),
                AudioOut = new ChangeAwareDto<bool?>(false)
            };
        }

        // ---- add-device wizard: address and credentials ----

        [Fact]
        public async Task WizardCredentials_GoToEverySecureDevice_SuccessTakesThemAndAFailureShowsItsError()
        {
            var accepted = Device(digest: true);
            var unreachable = Device(digest: true);
            var insecure = Device(digest: false);
            var facade = new FakeCredentialsFacade();
            facade.Answer = request => request.ConnectionInfoDto.DeviceIdentifier == unreachable.Device.DeviceIdentifier
                ? Errors(CredentialStatus.Invalid, communicationError: true)
                : Errors(CredentialStatus.Valid);

            await new CredentialsVerifier(facade).UpdateCredentialsAsync(new[] { accepted, unreachable, insecure }, "root", "pass", true, CancellationToken.None);

            Assert.Equal(2, facade.Requests.Count);
            Assert.All(facade.Requests, r => Assert.Equal("root", r.ConnectionInfoDto.UserName));
            Assert.All(facade.Requests, r => Assert.Equal("pass", r.ConnectionInfoDto.Password));

            Assert.False(accepted.HasError);
            Assert.True(accepted.IsChecked);
            Assert.Equal("root", accepted.Device.UserName);
            Assert.True(unreachable.HasError);
            Assert.True(unreachable.Device.ErrorStatusDto.IsCommunicationError);
            Assert.False(unreachable.IsChecked);
            Assert.Null(unreachable.Device.UserName);
            Assert.Null(insecure.Device.UserName);
            Assert.All(new[] { accepted, unreachable, insecure }, d => Assert.False(d.IsVerifyingCredentials));
        }

        [Fact]
        public async Task WizardCredentials_WrongPasswordIsReturnedNotStored_AndTheBusyFlagClearsWhenTheServerFails()
        {
            var device = Device(digest: true);
            var facade = new FakeCredentialsFacade { Answer = _ => Errors(CredentialStatus.Invalid) };
            var verifier = new CredentialsVerifier(facade);

            ErrorStatusDto error = await verifier.VerifyAndUpdateCredentialsAsync(device, "root", "wrong", true, CancellationToken.None);

            Assert.True(error.HasInvalidCredentials);
            Assert.Equal("wrong", facade.Single.Password);
            Assert.Null(device.Device.UserName);
            Assert.False(device.IsChecked);
            Assert.False(device.IsVerifyingCredentials);

            facade.Failure = new TimeoutException();
            await Assert.ThrowsAsync<TimeoutException>(() => verifier.VerifyAndUpdateCredentialsAsync(device, "root", "pass", true, CancellationToken.None));
            Assert.False(device.IsVerifyingCredentials);
        }

        [Fact]
        public void WizardAddressAndPort_TakeAnAddressWithoutPortAndAPortFrom1To65535()
        {
            var address = new AddressValidator();
            var port = new PortValidator();

            Assert.True(address.Validate("192.168.0.90"));
            Assert.True(address.Validate("camera-1.example.local"));
            Assert.False(address.Validate("192.168.0.90:80"));
            Assert.False(address.Validate(""));
            Assert.False(address.Validate(80));

            Assert.True(port.Validate("1"));
            Assert.True(port.Validate("65535"));
            Assert.False(port.Validate("0"));
            Assert.False(port.Validate("65536"));
            Assert.False(port.Validate("http"));
            Assert.False(port.Validate(80));
        }

        private static DiscoveredDeviceViewModel Device(bool digest)
        {
            var dto = new DiscoveredDeviceDto("192.168.0.90", 80, null, ApiModeDto.Vapix, "00408C000001", "disc-1", null, "Maker", true, 64,
                false, digest, Errors(CredentialStatus.Invalid), "eth0");
            return new DiscoveredDeviceViewModel(new DiscoveredDeviceParameters(new DiscoveredDevice(dto), _ => { }, () => true));
        }

        private static ErrorStatusDto Errors(CredentialStatus credentials, bool communicationError = false)
        {
            return new ErrorStatusDto(credentials, communicationError, false, false, false, false, false, false, false);
        }

        // ---- licences ----

        [Fact]
        public async Task Licence_AnExpiredTrialIsToldAndKeptUntilTheServerSaysOtherwise_AndAnOfflineClientAsksNoServer()
        {
            var internet = new FakeInternet();
            var licenceServer = new FakeClientLicenseManagementService { ServerCanContact = true };
            var information = new LicenseInformationService(internet, licenceServer, null);
            var told = new List<LicenseStatus>();
            information.LicenseStatusChanged += (s, e) => told.Add(e.Data);

            var expired = Status(new LicenseNeed(new[] { "00408C000001" }, DateTime.UtcNow.AddDays(-40), TimeSpan.FromDays(40)));
            information.Subscription(expired);

            Assert.Same(expired, Assert.Single(told));
            Assert.True(information.GetLicenseStatus(server).IsSystemUnlicensed(false));
            Assert.Null(information.GetLicenseStatus(ServerId.Empty));

            information.RemovedSubscription(server);
            Assert.Null(information.GetLicenseStatus(server));

            Assert.False(await information.CanContactLicenseSystemAsync(server, CancellationToken.None));
            Assert.Equal(0, licenceServer.Asked);
            internet.IsConnectedToInternet = true;
            Assert.True(await information.CanContactLicenseSystemAsync(server, CancellationToken.None));
            Assert.Equal(1, licenceServer.Asked);
        }

        private LicenseStatus Status(params LicenseNeed[] expiredTrials)
        {
            return new LicenseStatus(server, true, false, false, false, LicenseMode.Registered, 1, 0, 0, 0,
                new LicenseViewModel[0], new LicenseUnit[0], new TrialDevice[0], expiredTrials);
        }

        // ---- fakes for the server facades ----

        private class FakeEventCategoryFacade : IEventCategoryFacade
        {
            public readonly List<EventCategoryDto> Stored = new List<EventCategoryDto>();
            public ServerIdDto AskedFor;
            public List<EventCategoryUpdateDto> Updated;
            public List<EventCategoryRemoveDto> Removed;

            public Task<IReadOnlyList<EventCategoryDto>> GetAllAsync(ServerIdDto serverId, CancellationToken ct)
            {
                AskedFor = serverId;
                return Task.FromResult<IReadOnlyList<EventCategoryDto>>(Stored);
            }

            public Task<EventCategoryDto> CreateAsync(ServerIdDto serverId, string name, TimeSpan? keepTime, string color, CancellationToken ct)
            {
                throw new NotSupportedException();
            }

            public Task UpdateAsync(IEnumerable<EventCategoryUpdateDto> categories, CancellationToken ct)
            {
                Updated = categories.ToList();
                return Task.CompletedTask;
            }

            public Task RemoveAsync(IEnumerable<EventCategoryRemoveDto> categories, CancellationToken ct)
            {
                Removed = categories.ToList();
                return Task.CompletedTask;
            }
        }

        private class FakeCredentialsFacade : ICredentialsVerifierFacadeCaller
        {
            public Func<VerifyDeviceRequestDto, ErrorStatusDto> Answer;
            public Exception Failure;
            public readonly List<VerifyDeviceRequestDto> Requests = new List<VerifyDeviceRequestDto>();
            public ConnectionInfoDto Single;

            public Task VerifyCredentialsAsync(IList<VerifyDeviceRequestDto> devices, IRemotePartialResult<VerifiedDeviceDto> partialResult, CancellationToken ct = default(CancellationToken))
            {
                foreach (var request in devices)
                {
                    Requests.Add(request);
                    partialResult.Report(Verified(request.ConnectionInfoDto, Answer(request)));
                }

                return Task.CompletedTask;
            }

            public Task<VerifiedDeviceDto> VerifyCredentialsAsync(ConnectionInfoDto device, CancellationToken ct)
            {
                Single = device;
                if (Failure != null)
                {
                    return Task.FromException<VerifiedDeviceDto>(Failure);
                }

                return Task.FromResult(Verified(device, Answer(null)));
            }

            public Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync(ConnectionInfoDto device, CancellationToken ct) => throw new NotSupportedException();

            private static VerifiedDeviceDto Verified(ConnectionInfoDto device, ErrorStatusDto errors)
            {
                return new VerifiedDeviceDto(device.DeviceIdentifier, device.MacAddress, "P1375", "Maker", true, 64, errors, false, true, "eth0");
            }
        }

        private class FakeInternet : IInternetAvailabilityService
        {
            public bool IsConnectedToInternet { get; set; }

            public void Start()
            {
            }

            public void Stop()
            {
            }
        }

        private class FakeClientLicenseManagementService : Client.Configuration.License.IClientLicenseManagementService
        {
            public bool ServerCanContact;
            public int Asked;

            public Task<bool> CanServerContactLicenseSystemAsync(ServerId serverId, CancellationToken ct)
            {
                Asked++;
                return Task.FromResult(ServerCanContact);
            }

            public Task<Uri> RequestSystemManagementUrlAsync(ServerId serverId, CancellationToken ct) => throw new NotSupportedException();

            public Task<bool> CanClientContactLicenseSystemAsync(ServerId serverId, CancellationToken ct) => throw new NotSupportedException();

            public Task<Uri> GetLicensePortalUrlAsync(ServerId serverId, CancellationToken ct) => throw new NotSupportedException();
        }
    }
}
