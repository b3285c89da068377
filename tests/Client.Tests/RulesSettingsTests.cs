using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Configuration.Rules.RuleHandling.UI;
using Client.Configuration.Rules.RuleHandling.UI.Actions.Private.AccessControl;
using Client.Configuration.Rules.RuleHandling.UI.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.HttpsTrigger;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.AccessControl;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual;
using CameraViewModel = Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data.CameraViewModel;
using MultipleCamerasSelectedViewModel = Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data.MultipleCamerasSelectedViewModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.RuleHandling.Triggers;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The rule editor's settings: the access-control trigger and action, the HTTPS trigger dialog, the manual trigger's cameras and
    /// the trigger page's commands. The client's Resources answer each key with its name while these run (see
    /// DeviceManagementCollection); the view services stay null, as Mono can't make them (their members take WPF windows).
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class RulesSettingsTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly ServerId Server = new ServerId(new Guid("cccccccc-0000-0000-0000-000000000065"));

        private readonly object previousResources;

        public RulesSettingsTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        [Fact]
        public async Task AccessControlTrigger_WithADoorThenSwitchedToAccessDenied_NeedsAnAccessPoint()
        {
            var door = new AccessControlDoor(1, 1, "Front", "door-1");
            var point = new AccessControlPoint(2, 1, "Front reader", "point-2", door, default);
            var service = Fake<IAccessControlService>.Create((name, args) => name == "GetDoorsAsync"
                ? Task.FromResult(new[] { door }.AsEnumerable())
                : (object)Task.FromResult(new[] { point }.AsEnumerable()));
            var viewModel = new AccessControlTriggerViewModel(service, null);
            var parentRule = new AggregatedRuleModel(null) { ServerId = Server };
            await viewModel.InitializeAsync(parentRule, null, Enumerable.Empty<DeviceTriggerCapabilitiesDto>(), Enumerable.Empty<CameraTriggerCapabilitiesDto>());

            viewModel.SelectedDoor = viewModel.SelectableDoors.Single();
            viewModel.SelectedTriggerType = viewModel.TriggerTypes.Single(t => t.AccessControlTriggerType == AccessControlTriggerType.AccessDenied);
            var (isValid, _) = await viewModel.TryGetAndValidateAsync(parentRule, Enumerable.Empty<DeviceTriggerCapabilitiesDto>(), Enumerable.Empty<CameraTriggerCapabilitiesDto>());

            Assert.False(isValid);

            viewModel.SelectedAccessPoint = viewModel.SelectableAccessPoints.Single();
            (isValid, _) = await viewModel.TryGetAndValidateAsync(parentRule, Enumerable.Empty<DeviceTriggerCapabilitiesDto>(), Enumerable.Empty<CameraTriggerCapabilitiesDto>());

            Assert.True(isValid);
            Assert.Equal("point-2", viewModel.Trigger.AccessPoint.Token);
            Assert.Null(viewModel.Trigger.Door);
        }

        [Fact]
        public async Task AccessControlAction_AStoredLockAction_OpensWithLockDoorAndItsDoorSelected()
        {
            var door = new AccessControlDoor(1, 1, "Front", "door-1");
            var viewModel = new AccessControlActionViewModel(Fake<IAccessControlService>.Create((name, args) => Task.FromResult(new[] { door }.AsEnumerable())), null);
            var stored = new AccessControlActionModel(5, 1, Server) { Door = door, AccessControlActionType = AccessControlActionType.Lock };
            await viewModel.InitializeAsync(new AggregatedRuleModel(null) { ServerId = Server }, stored, Enumerable.Empty<DeviceActionCapabilitiesDto>(), null);

            Assert.True(viewModel.IsInitialized);
            Assert.Equal("AccessControlActionDialog_LockDoor", viewModel.SelectedActionType.Name);
            Assert.Equal("door-1", viewModel.SelectedDoor.Token);
        }

        [Fact]
        public void HttpsTriggerDialog_ForAServerWithoutInformation_OpensWithoutASampleUrl()
        {
            var dialog = new HttpsTriggerDialogViewModel(Fake<IServerInformationService>.Create())
            {
                ServerId = Server,
                Trigger = new HttpsTriggerModel(3, 1, Server) { TriggerName = "FrontDoor" },
            };

            dialog.OnLoaded();

            Assert.Equal("FrontDoor", dialog.TriggerName);
            Assert.Null(dialog.SampleUrl);
        }

        [Fact]
        public void ManualTrigger_WhoseMultipleCamerasIncludeARemovedOne_BindsTheCamerasStillListed()
        {
            var front = new CameraViewModel(1, "Front");
            var multiple = new MultipleCamerasSelectedViewModel(-1, "Multiple") { SelectedCameras = { front, new CameraViewModel(9, "Removed") } };
            var cameras = new ConcurrentObservableCollection<CameraViewModel> { front, new CameraViewModel(2, "Back"), multiple };

            var bound = ManualTriggerHelper.GetBoundCameras(cameras, multiple).ToList();

            Assert.Equal(new[] { 1, 2 }, bound.Select(c => c.Id));
            Assert.Equal(new[] { true, false }, bound.Select(c => c.IsBound));
        }

        [Fact]
        public void TriggerPage_WithNoRuleLoaded_OffersNeitherEditNorRemove()
        {
            var page = new TriggerPageViewModel(null, Fake<IServerInformationService>.Create((name, args) => name == "IsConnected" ? (object)true : null), null, () => null);

            Assert.False(page.EditTriggerCommand.CanExecute(null));
            Assert.False(page.RemoveTriggerCommand.CanExecute(null));
        }
    }
}
