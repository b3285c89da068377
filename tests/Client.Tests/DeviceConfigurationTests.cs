using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.UI.Wizard;
using Client.Management.DeviceConfiguration.Private;
using Client.Management.DeviceConfiguration.Private.FileFormat;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;
using WindowsClientApi.DeviceHandling.Devices;
using Xunit;
using ConfigurationWizardState = Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.WizardState;
using CreateFileWizardState = Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.WizardState;
using ConfigurationDeviceViewModel = Client.Management.DeviceManagement.List.DeviceList.DeviceViewModel;

namespace Client.Tests
{
    /// <summary>
    /// The device list's device configuration (read the devices' parameters into view models, apply the chosen ones)
    /// and save configuration (a device's chosen configuration to a file, read back as a value source), through the
    /// commands' steps between their dialogs (the view service can't be had under Mono), the configuration service
    /// over a faked facade, the wizards' parameter pages and the file format. The client's Resources answer each key
    /// with its name while these run (see DeviceManagementCollection).
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class DeviceConfigurationTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly Guid Server = new Guid("dddddddd-0000-0000-0000-000000000004");

        private readonly object previousResources;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "DeviceConfigurationTests-" + Guid.NewGuid().ToString("N"));

        public DeviceConfigurationTests()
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

        [Fact]
        public async Task DeviceConfiguration_ReadsTheDevicesParameters_AndAppliesTheCheckedOnesToTheDevicesRead()
        {
            var devices = new[] { Device(1), Device(2), Device(3) };
            SetDeviceConfigurationDto applied = null;
            IList<IdDto> appliedTo = null;
            var facade = Fake<IDeviceConfigurationFacade>.Create((name, args) =>
            {
                if (name == nameof(IDeviceConfigurationFacade.GetDeviceConfigurationsAsync))
                {
                    return Task.FromResult<IEnumerable<GetDeviceConfigurationResultDto>>(new[]
                    {
                        Read(1, Parameters("cam-1", 10, 20), vmd2: "<Vmd2><namedObject name=\"door\"/></Vmd2>"),
                        Read(2, Parameters("cam-2", 10)),
                        new GetDeviceConfigurationResultDto(new IdDto(Server, 3), GetDeviceConfigurationResultCodeDto.InvalidCredentials, null),
                    });
                }

                appliedTo = (IList<IdDto>)args[0];
                applied = (SetDeviceConfigurationDto)args[1];
                return Task.FromResult(0);
            });
            var service = new DeviceConfigurationService(facade, new RunningProgressService());
            var owner = new HostViewModel();

            var state = await DeviceConfigurationCommand.ReadConfigurationsAsync(service, ListBuilder(), owner, devices);

            // the device that could not be read is no target; a value the devices share is the merged value
            Assert.Equal(new[] { 1, 2 }, state.DeviceConfigurations.Keys.Select(device => device.DeviceId.Id));
            Assert.Equal(new[] { "Network.Bonjour.Enabled", "Image.I0.Name", "Image.I0.Rate", "Image.I0.Zoom" }, state.ParameterDefinitions.Select(parameter => parameter.FullName));
            Assert.Equal(new Dictionary<string, string> { ["Network.Bonjour.Enabled"] = "yes", ["Image.I0.Rate"] = "10", ["Image.I0.Zoom"] = "20" }, state.MergedConfiguration.ParameterValues);
            Assert.False(state.ParameterDefinitions.Single(parameter => parameter.FullName == "Image.I0.Zoom").ExistsOnAllDevices);
            Assert.Equal("GetParameterTypeInfo_boolean", state.ParameterDefinitions[0].ParameterTypeInfo);
            Assert.Equal("cam-2", state.DeviceConfigurations.Values.Last().ParameterValues["Image.I0.Name"]);

            // the parameters page over the first device's values, as the wizard shows a device source
            var page = new Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure.Parameters.ParametersControlViewModel(new ParameterListControlViewModel(null));
            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);
            page.Update(state.DeviceConfigurations.Values.First().ParameterValues, true, true);
            page.ParameterListControlViewModel.Parameters.Single(parameter => parameter.FullName == "Image.I0.Zoom").IsChecked = false;
            page.AppendToWizardData(state, WizardDirection.Forward);
            state.IsConfiguringVmdWindows = true;
            state.SelectedAcapVmdConfigurations = state.DeviceConfigurations.Values.First().AcapConfigurations;

            await service.ApplyConfigurationAsync(owner, state.Devices, DeviceConfigurationCommand.ToSetDeviceConfiguration(state));

            Assert.Equal(new[] { new IdDto(Server, 1), new IdDto(Server, 2) }, appliedTo);
            Assert.Equal(new[] { "Network.Bonjour.Enabled=yes", "Image.I0.Name=cam-1", "Image.I0.Rate=10" }, applied.ParameterList.Select(parameter => parameter.Name + "=" + parameter.Value));
            Assert.Equal("<Vmd2><namedObject name=\"door\"/></Vmd2>", applied.Vmd2Configuration.Configuration);
            Assert.True(applied.ApplyVmd);
            Assert.Empty(applied.ActionRules);
        }

        [Fact]
        public async Task DeviceConfiguration_NoDeviceRead_ReportsTheFailure_AndOpensNoWizard()
        {
            var progress = new ReportingProgressService();
            var facade = Fake<IDeviceConfigurationFacade>.Create((name, args) => Task.FromResult<IEnumerable<GetDeviceConfigurationResultDto>>(new[]
            {
                new GetDeviceConfigurationResultDto(new IdDto(Server, 1), GetDeviceConfigurationResultCodeDto.CommunicationError, null),
            }));

            Assert.Null(await DeviceConfigurationCommand.ReadConfigurationsAsync(new DeviceConfigurationService(facade, progress), ListBuilder(), new HostViewModel(), new[] { Device(1) }));
            Assert.Equal(new[] { "SaveConfigurationCommand_Getting_Configuration_Title: SaveConfigurationCommand_Getting_Configuration_Failed" }, progress.Errors);

            // a value source read from another device: the same failure gives no source
            var service = new DeviceConfigurationService(Fake<IDeviceConfigurationFacade>.Create((name, args) =>
                Task.FromResult(new GetDeviceConfigurationResultDto(new IdDto(Server, 4), GetDeviceConfigurationResultCodeDto.DeviceError, null))), progress);
            Assert.Null(await service.GetConfigurationAsync(new HostViewModel(), new IdDto(Server, 4)));
            Assert.Equal(2, progress.Errors.Count);
        }

        [Fact]
        public async Task SaveConfiguration_WritesTheChosenPartsToAFile_ThatReadsBackAsAValueSource()
        {
            var device = Device(1);
            var rule = new ActionRuleDto("Record on motion", true, new ActionDto("a1", "Record", "com.record", new Dictionary<string, string> { ["stream"] = "1" }),
                null, new EventDto("tns1:VideoSource/MotionAlarm", "boolean(//SimpleItem[@Name=\"State\" and @Value=\"1\"])"), new List<EventDto>(), new List<string> { "s1" }, 30);
            var configuration = new DeviceConfigurationDto(
                Parameters("cam-1", 10, 20), true, new List<ActionRuleDto> { rule }, new List<ScheduleDto> { new ScheduleDto("s1", "Office hours", "BEGIN:VCALENDAR") },
                true, new List<StreamProfileDto> { new StreamProfileDto("Quality", "best", "resolution=1920x1080", null, false) },
                true, new List<Vmd1WindowDto> { new Vmd1WindowDto(new Dictionary<string, string> { ["Name"] = "Entrance", ["Left"] = "100" }) },
                false, null);
            var facade = Fake<IDeviceConfigurationFacade>.Create((name, args) => Task.FromResult<IEnumerable<GetDeviceConfigurationResultDto>>(new[]
            {
                new GetDeviceConfigurationResultDto(new IdDto(Server, 1), GetDeviceConfigurationResultCodeDto.Ok, configuration),
            }));
            var files = new ConfigurationFileService(new ConfigurationXmlParser(), new ConfigurationFileManager());

            CreateFileWizardState state = await SaveConfigurationCommand.ReadConfigurationAsync(new DeviceConfigurationService(facade, new RunningProgressService()), ListBuilder(), new HostViewModel(), device);

            // the create-file wizard's parameters page: every parameter but the zoom chosen, then the other parts
            var page = new Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure.Parameters.ParametersControlViewModel(new ParameterListControlViewModel(null));
            await page.ApplyWizardDataToPageAsync(state, WizardDirection.Forward);
            foreach (var parameter in page.ParameterListControlViewModel.Parameters)
            {
                parameter.IsChecked = parameter.FullName != "Image.I0.Zoom";
            }

            page.AppendToWizardData(state, WizardDirection.Forward);
            state.ActionRules.Selected = state.ActionRules.Available;
            state.StreamProfiles.IsChecked = true;
            state.StreamProfiles.Selected = state.StreamProfiles.Available;
            state.VmdWindows.IsChecked = true;
            state.VmdWindows.SelectedVmd1 = state.VmdWindows.AvailableVmd1;
            var path = Path.Combine(folder, "P1033.cfg");

            SaveConfigurationCommand.SaveConfiguration(files, state, device, path);

            ConfigurationFile file = files.LoadConfiguration(path);
            var source = DeviceConfigurationConverter.Convert(file);
            Assert.Equal(("P1033", "9.80.1"), (file.Model, file.FirmwareVersion));
            Assert.Equal(new Dictionary<string, string> { ["Network.Bonjour.Enabled"] = "yes", ["Image.I0.Name"] = "cam-1", ["Image.I0.Rate"] = "10" }, source.ParameterValues);
            var readRule = source.ActionRules.Single();
            Assert.Equal(("Record on motion", "com.record", "1", "tns1:VideoSource/MotionAlarm", 30), (readRule.Name, readRule.PrimaryAction.TemplateType, readRule.PrimaryAction.Parameters["stream"], readRule.StartEvent.TopicFilter, readRule.ActivationTimeout));
            Assert.Equal(new[] { "s1" }, readRule.ScheduleIds);
            Assert.Equal("Office hours", source.Schedules.Single().Name);
            Assert.True(source.IsSourceSupportingStreamProfiles);
            Assert.Equal("resolution=1920x1080", source.StreamProfiles.Single().Parameters);
            Assert.True(source.IsSourceSupportingVmd);
            Assert.Equal("Entrance", source.Vmd1Windows.Single().Parameters["Name"]);
        }

        [Fact]
        public void ConfigurationFile_ThatIsNoConfiguration_IsRefusedAsUnreadable()
        {
            var files = new ConfigurationFileService(new ConfigurationXmlParser(), new ConfigurationFileManager());
            var notXml = Path.Combine(folder, "notes.cfg");
            File.WriteAllText(notXml, "camera=1");
            var noModel = Path.Combine(folder, "other.cfg");
            File.WriteAllText(noModel, "<DeviceConfiguration><FirmwareVersion>9.80.1</FirmwareVersion></DeviceConfiguration>");

            Assert.Throws<ConfigurationFileParseException>(() => files.LoadConfiguration(notXml));
            Assert.Contains("Model", Assert.Throws<ConfigurationFileParseException>(() => files.LoadConfiguration(noModel)).Message);
        }

        [Fact]
        public void FileCryptography_DataThatFillsNoWholeBlock_DecryptsToTheDataEncrypted()
        {
            var cryptography = new AesCryptographyService();
            var key = cryptography.DeriveKeyFromPassword("secret");
            var iv = cryptography.GenerateInitializationVector();
            var data = System.Text.Encoding.UTF8.GetBytes("<DeviceConfiguration/>");

            Assert.Equal(data, cryptography.DecryptBytes(cryptography.EncryptBytes(data, key, iv), key, iv));
        }

        private static ParameterViewModelListBuilder ListBuilder() => new ParameterViewModelListBuilder(new ParameterViewModelProvider(), new ParameterViewModelMerger());

        private static ConfigurationDeviceViewModel Device(int id)
        {
            var device = new ManageableDeviceDto(id, 1, "P1033", "Axis", default(ProductType), "10.0.0." + id, null, null, null, 80, "00408C00000" + id,
                new List<string> { "Camera " + id }, new List<string>(), "9.80.1", false, null, NetworkStatus.Ok, default(MaintenanceStatus), "server", "root", default(ApiModeDto))
            {
                DeviceConnection = new DeviceConnection(),
            };
            device.ChangeServerId(Server);
            return new ConfigurationDeviceViewModel(device);
        }

        /// <summary>A bonjour switch and the image's name and rate on every device; the zoom only where given.</summary>
        private static IList<ParameterDefinitionDto> Parameters(string name, int rate, int? zoom = null)
        {
            var parameters = new List<ParameterDefinitionDto>
            {
                new BoolParameterDto("Network.Bonjour.Enabled", "Bonjour", "Network", true, "yes", "no"),
                new StringParameterDto("Image.I0.Name", "Name", "Image", name, 64),
                new IntegerParameterDto("Image.I0.Rate", "Frame rate", "Image", rate, new List<IntegerRangeDto> { new IntegerRangeDto(1, 30) }),
            };
            if (zoom.HasValue)
            {
                parameters.Add(new IntegerParameterDto("Image.I0.Zoom", "Zoom", "Image", zoom, null));
            }

            return parameters;
        }

        private static GetDeviceConfigurationResultDto Read(int id, IList<ParameterDefinitionDto> parameters, string vmd2 = null)
        {
            var configuration = new DeviceConfigurationDto(parameters, false, null, null, false, null, false, null, vmd2 != null, vmd2 == null ? null : new Vmd2Dto(vmd2));
            return new GetDeviceConfigurationResultDto(new IdDto(Server, id), GetDeviceConfigurationResultCodeDto.Ok, configuration);
        }

        /// <summary>The client's progress service, noting the error it would show in a message box.</summary>
        private sealed class ReportingProgressService : ProgressService
        {
            public ReportingProgressService()
                : base(null, Fake<IProgressErrorMessageService>.Create())
            {
            }

            public List<string> Errors { get; } = new List<string>();

            protected override void ShowError(object owner, string message, string title) => Errors.Add(title + ": " + message);
        }
    }
}
