using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Application.Settings;
using Client.Common.UI.Wizard;
using Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch;
using Client.Configuration.Discovery;
using Client.Configuration.Discovery.Private.AddDevices;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner;
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.Schedules.Dtos;
using Xunit;
using AcmWizardState = Client.Configuration.Discovery.Private.AddDevices.Wizard.WizardState;

namespace Client.Tests
{
    /// <summary>
    /// Devices and discovery: the device wizard's batch credentials check that fails, a Site Designer project with an
    /// unreadable schedule time, the add-devices result after an unexpected error, and the discovered-device list
    /// subscribed to a second server.
    /// </summary>
    public class DevicesAndDiscoveryTests
    {
        [Fact]
        public async Task WizardCredentials_ForSeveralDevices_WhenTheServerFails_LeaveNoDeviceBusy()
        {
            var facade = Fake<ICredentialsVerifierFacadeCaller>.Create((name, args) => name == "VerifyCredentialsAsync"
                ? Task.FromException(new TimeoutException())
                : null);
            var devices = new[] { Device("00408C000001"), Device("00408C000002") };

            await Assert.ThrowsAsync<TimeoutException>(() =>
                new CredentialsVerifier(facade).UpdateCredentialsAsync(devices, "root", "pass", true, CancellationToken.None));

            Assert.All(devices, d => Assert.False(d.IsVerifyingCredentials));
        }

        private static DiscoveredDeviceViewModel Device(string mac)
        {
            var errors = new ErrorStatusDto(CredentialStatus.Invalid, false, false, false, false, false, false, false, false);
            var dto = new DiscoveredDeviceDto("192.168.0.90", 80, null, ApiModeDto.Vapix, mac, "disc-" + mac, null, "Maker", true, 64,
                false, true, errors, "eth0");
            return new DiscoveredDeviceViewModel(new DiscoveredDeviceParameters(new Client.Configuration.Devices.AddEditDevices.Wizard.DiscoveredDevice(dto), _ => { }, () => true));
        }

        [Fact]
        public async Task SiteDesignerProject_WithAnUnreadableScheduleTime_IsReadKeepingTheReadableTimes()
        {
            const string project = @"{
  ""modelVersion"": ""1.0"",
  ""settings"": {
    ""projectName"": ""Shop"",
    ""schedules"": [ { ""id"": ""s1"", ""name"": ""Office hours"", ""timeData"": {
      ""monday"": [ { ""start"": ""18"", ""end"": ""20:00"" }, { ""start"": ""8:00"", ""end"": ""17:00"" } ],
      ""tuesday"": [], ""wednesday"": [], ""thursday"": [], ""friday"": [], ""saturday"": [], ""sunday"": [] } } ],
    ""items"": { ""doorStations"": [], ""mainUnits"": [], ""encoders"": [], ""speakers"": [], ""pacs"": [], ""radars"": [], ""decoders"": [] }
  }
}";

            var parsed = await SiteDesignerProjectParser.ParseResponseAsync(project);

            var schedule = Assert.IsType<MainScheduleDto>(parsed.Schedules["s1"]);
            Assert.Equal("Office hours", schedule.Name);
            var monday = Assert.Single(schedule.TimeSlots);
            var range = Assert.Single(monday.TimeRanges);
            Assert.Equal(TimeSpan.FromHours(8), range.StartTime);
            Assert.Equal(TimeSpan.FromHours(17), range.EndTime);
        }

        [Fact]
        public async Task AddDevicesResult_AfterAnUnexpectedError_IsShown_AndSkippedAgainOnceAnAddSucceeds()
        {
            var page = new ResultViewModel(Fake<ICommandManagerService>.Create());
            var state = new AcmWizardState(null, ServerId.Empty) { Result = new InstallationResult("Unknown error") };

            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);

            Assert.True(page.HasUnexpectedError);
            Assert.False(page.IsSkipped);

            state.Result = new InstallationResult(null);
            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);

            Assert.False(page.HasUnexpectedError);
            Assert.True(page.IsSkipped);
        }

        [Fact]
        public async Task DiscoveredDevices_SubscribedToASecondServer_StartOneDemoSearchWhenDemoCamerasAreSwitchedOn()
        {
            int demoSearches = 0;
            var facade = Fake<IDeviceDiscoveryFacade>.Create((name, args) =>
            {
                if (name == "DiscoverDemoDevicesAsync")
                    Interlocked.Increment(ref demoSearches);
                return null;
            });
            var settings = new DemoCameraSettings();
            var devices = new DiscoveredDeviceConcurrentObservableCollection(facade, Fake<IServerInformationService>.Create(), settings.Proxy, _ => null);

            await devices.SubscribeAsync(new ServerId(Guid.NewGuid()));
            await devices.SubscribeAsync(new ServerId(Guid.NewGuid()));
            settings.SwitchOn();

            for (int i = 0; i < 100 && Volatile.Read(ref demoSearches) == 0; i++)
                await Task.Delay(20);
            await Task.Delay(200);
            Assert.Equal(1, demoSearches);
        }

        /// <summary>The user's general settings, whose demo-camera switch is turned on.</summary>
        private sealed class DemoCameraSettings
        {
            private PropertyChangedEventHandler handlers;

            public DemoCameraSettings()
            {
                Proxy = Fake<IGeneralUserSettings>.Create((name, args) =>
                {
                    if (name == "add_PropertyChanged")
                        handlers += (PropertyChangedEventHandler)args[0];
                    else if (name == "remove_PropertyChanged")
                        handlers -= (PropertyChangedEventHandler)args[0];
                    else if (name == "get_IncludeDemoCamerasInDeviceDiscovery")
                        return true;
                    return null;
                });
            }

            public IGeneralUserSettings Proxy { get; }

            public void SwitchOn()
            {
                handlers?.Invoke(Proxy, new PropertyChangedEventArgs(nameof(IGeneralUserSettings.IncludeDemoCamerasInDeviceDiscovery)));
            }
        }
    }
}
