using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Application.ViewNavigation;
using Client.Application.Workspace;
using Client.Common.Cache.Private;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.DoorStation.Private;
using Client.LiveView.WorkspaceLiveView.Private.Monitor;
using Client.Views.AudioTransmit;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Services.OnScreenControl;
using Xunit;
using CameraFeatures = Client.LiveView.CameraFeatures;
using LiveOnScreenControl = Client.LiveView.OnScreenControl;
using ViewsOnScreenControl = Client.Views.OnScreenControl;

namespace Client.Tests
{
    /// <summary>
    /// Live view features: door station speaking, camera feature and on-screen control inputs and their contract form,
    /// and camera stepping in a monitor window.
    /// </summary>
    public class LiveFeaturesTests
    {
        [Fact]
        public async Task SpeakerService_SecondStartAfterTheFirstEnds_CanStillBeStopped()
        {
            var transmissions = new List<TaskCompletionSource<bool>>();
            var transmit = Fake<IAudioTransmitService>.Create((name, args) =>
            {
                var transmission = new TaskCompletionSource<bool>();
                ((CancellationToken)args[2]).Register(() => transmission.TrySetCanceled());
                transmissions.Add(transmission);
                return transmission.Task;
            });
            var speaker = new SpeakerService(transmit, Fake<IViewNavigationService>.Create(), Fake<IViewFrameService>.Create(),
                Fake<ISelectedWorkspaceService>.Create());
            var device = new IdDto(7);
            var first = speaker.StartSpeakingAsync(device, false, null);
            var second = speaker.StartSpeakingAsync(device, false, null);

            transmissions[0].SetResult(true);
            await first;

            Assert.True(speaker.IsSpeaking(device));
            speaker.StopSpeaking(device);
            Assert.True(transmissions[1].Task.IsCanceled);
            await second;
        }

        [Fact]
        public void MapItemOnScreenControls_ChoiceFeature_KeepsItsOptions()
        {
            var choice = new ViewsOnScreenControl.MultiOptionParameter
            {
                ParameterName = "mode",
                ParameterType = ViewsOnScreenControl.ParameterType.MultiOption,
                Values = new[] { new ViewsOnScreenControl.MultiOptionValue("day", "Day"), new ViewsOnScreenControl.MultiOptionValue("night", "Night") },
            };
            var feature = new ViewsOnScreenControl.DeviceFeature(new List<UserTypeDto> { UserTypeDto.Operator }, "ir", "IR", null, null, null, null,
                null, null, null, false, null, new List<ViewsOnScreenControl.ParameterBase> { choice });
            var deviceFeatures = new ViewsOnScreenControl.DeviceFeatureGroup("root", "Root", new List<ViewsOnScreenControl.DeviceFeatureGroup>(),
                new List<ViewsOnScreenControl.DeviceFeature> { feature });

            // as OldOnScreenControlService builds a map item's menu from the device's features
            var group = LiveOnScreenControl.DtoDoConverter.ConvertToDeviceFeatureGroup(ViewsOnScreenControl.DtoDoConverter.ConvertToFeatureGroupDto(deviceFeatures));

            var options = ((LiveOnScreenControl.MultiOptionParameter)group.Features.Single().Parameters.Single()).Values;
            Assert.Equal(new[] { "day", "night" }, options.Select(option => option.Name));
        }

        [Fact]
        public void OnScreenControlTrigger_LineAndChoice_SendsTheShapeKindAndTheOptions()
        {
            var line = new LiveOnScreenControl.ShapeParameter { ParameterName = "tripwire", ParameterType = ViewsOnScreenControl.ParameterType.Line };
            var choice = new LiveOnScreenControl.MultiOptionParameter
            {
                ParameterName = "direction",
                ParameterType = ViewsOnScreenControl.ParameterType.MultiOption,
                Values = new List<LiveOnScreenControl.MultiOptionValue> { new LiveOnScreenControl.MultiOptionValue("in", "In"), new LiveOnScreenControl.MultiOptionValue("out", "Out") },
                SelectedValue = "in",
            };
            var feature = new LiveOnScreenControl.DeviceFeature(new List<UserTypeDto> { UserTypeDto.Operator }, "cross", "Cross", null, null, null, null,
                null, null, false, null, new List<LiveOnScreenControl.ParameterBase> { line, choice });

            var sent = LiveOnScreenControl.DtoDoConverter.ConvertToFeatureDto(feature).Parameters;

            Assert.Equal(ShapeTypeDto.Line, sent.OfType<ShapeParameterDto>().Single().ShapeTypeDto);
            Assert.Equal(new[] { "in", "out" }, sent.OfType<MultiOptionsParameterDto>().Single().ValueNiceNames.Keys);
        }

        [Fact]
        public void CameraFeatureRange_AlignedDecimalWithADot_IsAcceptedAndValid()
        {
            var input = new CameraFeatures.UI.RangeParameterViewModel(new CameraFeatures.RangeParameter { Minimum = 0, Maximum = 1, Step = 0.2 });

            InCulture("en-US", () => input.SelectedValue = "0.6");

            Assert.True(input.CanNavigateToNext);
            Assert.Null(InCulture("en-US", () => input[nameof(input.SelectedValue)]));
        }

        [Fact]
        public void OnScreenControlRange_DecimalWithAComma_ViewModelAndRuleAgree()
        {
            var input = new LiveOnScreenControl.UI.RangeParameterViewModel(new LiveOnScreenControl.RangeParameter { Minimum = 0, Maximum = 1, Step = 0.5 });

            InCulture("en-US", () => input.SelectedValue = "0,5");

            Assert.True(input.CanNavigateToNext);
            Assert.Null(InCulture("en-US", () => input[nameof(input.SelectedValue)]));
        }

        [Fact]
        public void MonitorWindow_StepCameraBeforeAFrameIsLoaded_DoesNotThrow()
        {
            var page = Fake<IViewPageViewModel>.Create();
            var container = Fake<IViewPageContainerControlViewModel>.Create((name, args) => name == "get_CurrentViewPageViewModel" ? page : null);
            var cacheService = new CacheService(Fake<IRemoteServerConnectionService>.Create((name, args) => Fake<IRemoteServerConnection>.Create()));
            var monitor = new MonitorWindowViewModel(null, container, cacheService, Fake<IViewFrameService>.Create());

            Assert.Null(Record.Exception(() => monitor.NavigateToNextCamera()));
            Assert.Null(Record.Exception(() => monitor.NavigateToPreviousCamera()));
        }

        private static T InCulture<T>(string name, Func<T> action)
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try
            {
                return action();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
