using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Client.Common;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.ManualButtons.Private;
using Client.Configuration.Rules.ButtonHandling;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Private.Process;
using Client.LiveView.WorkspaceLiveView;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The ACS client's default start, live view: the rule buttons of a tile's overlay, a map's image.
    /// </summary>
    public class LiveViewTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000004"));

        [Fact]
        public void RuleButtons_TheOverlaysButtonsListTheCamerasButtonsOnceLoaded_AndAToggleButtonSendsTheStateItIsSwitchedTo()
        {
            var gate = new ButtonConfiguration(7, Server, 1, "Gate", null, true, "Close", ButtonState.Untoggled);
            var sent = new List<string>();
            var buttonService = Fake<IButtonConfigurationService>.Create((name, args) =>
            {
                if (name == "GetCameraButtons")
                    return (int)args[0] == 3 ? new[] { gate } : new ButtonConfiguration[0];
                if (name == "SetStateAsync")
                    sent.Add(args[0] + " " + args[1] + " " + args[2]);
                return null;
            });
            // registered as the container's scan registers them; OverlayViewControl takes its buttons from the container
            var builder = new ContainerBuilder();
            builder.Register<ManualButtonsContainerViewModel>();
            builder.Register<ManualTriggerButtonViewModel>();
            builder.RegisterProvider(() => buttonService);
            builder.RegisterProvider(() => Fake<IButtonSubscriptionService>.Create());
            builder.RegisterProvider(() => Fake<IServerInformationService>.Create());
            builder.RegisterProvider(() => Fake<IDispatcherService>.Create());
            var overlayButtons = builder.Build().Resolve<IManualButtonsContainerViewModel>();

            // the overlay's camera (ManualRecorderCamera), then its connected template loads: the class the template shows
            overlayButtons.CameraId = new CameraId(3, Server);
            overlayButtons.OnLoaded();
            var button = Assert.Single(Assert.IsType<ManualButtonsContainerViewModel>(overlayButtons).Buttons);

            // the toggle button switches IsChecked (TwoWay) before it runs the command
            button.IsChecked = true;
            button.ButtonCommand.Execute(null);

            Assert.Equal("Gate", button.Label);
            Assert.Equal(new[] { "7 Toggled " + Server }, sent);
        }

        [Fact]
        public void RuleButtons_AButtonConfiguredAndUpdatedBeforeItsBindingArrives_ShowsTheUpdatedConfiguration()
        {
            EventHandler<ButtonConfigurationChangedEventArgs> configurationChanged = null;
            EventHandler<ButtonBindingChangedEventArgs> bindingChanged = null;
            var subscriptions = Fake<IButtonSubscriptionService>.Create((name, args) =>
            {
                if (name == "add_ConfigurationChanged")
                    configurationChanged = (EventHandler<ButtonConfigurationChangedEventArgs>)args[0];
                if (name == "add_BindingChanged")
                    bindingChanged = (EventHandler<ButtonBindingChangedEventArgs>)args[0];
                return null;
            });
            var builder = new ContainerBuilder();
            builder.Register<ManualButtonsContainerViewModel>();
            builder.Register<ManualTriggerButtonViewModel>();
            builder.RegisterProvider(() => Fake<IButtonConfigurationService>.Create((name, args) => name == "GetCameraButtons" ? new ButtonConfiguration[0] : null));
            builder.RegisterProvider(() => subscriptions);
            builder.RegisterProvider(() => Fake<IServerInformationService>.Create());
            builder.RegisterProvider(() => Fake<IDispatcherService>.Create((name, args) => { (args[0] as Action)?.Invoke(); return null; }));
            var overlayButtons = builder.Build().Resolve<IManualButtonsContainerViewModel>();
            overlayButtons.CameraId = new CameraId(3, Server);
            overlayButtons.OnLoaded();

            // the rule's button is added, then renamed, and only then bound to the overlay's camera
            configurationChanged(null, new ButtonConfigurationChangedEventArgs(Server, new ButtonConfigurationUpdate(7,
                new ButtonConfiguration(7, Server, 1, "Gate", null, false, null, ButtonState.Untoggled), ButtonConfigurationAction.Added)));
            configurationChanged(null, new ButtonConfigurationChangedEventArgs(Server, new ButtonConfigurationUpdate(7,
                new ButtonConfiguration(7, Server, 2, "Front gate", null, false, null, ButtonState.Untoggled), ButtonConfigurationAction.Updated)));
            bindingChanged(null, new ButtonBindingChangedEventArgs(Server, new BindingUpdate(new ButtonCameraBinding(7, 3), BindingAction.Add)));

            Assert.Equal("Front gate", Assert.Single(Assert.IsType<ManualButtonsContainerViewModel>(overlayButtons).Buttons).Label);
        }

        [Fact]
        public async Task MapImage_DownloadedForAnImageWithoutAFileName_IsSavedAndItsPathReturned()
        {
            var data = new byte[] { 137, 80, 78, 71 };
            var remote = Fake<ILiveViewRemoteService>.Create((name, args) => name == "DownloadMapImageDataAsync" ? Task.FromResult(data) : null);
            var liveViewMap = await new ViewMapImageCache(remote).CachedImagePathAsync(null, Server, new MapImage(9101, 1, Server) { FileName = "" });

            var viewFacade = Fake<WindowsClientApi.Services.Views.IViewFacade>.Create((name, args) => name == "GetMapImageAsync" ? Task.FromResult(data) : null);
            var mapFrame = new Client.Views.Data.MapViewFrame(9102, 1, Server) { MapImage = new Client.Views.Data.MapImage { FileName = "" } };
            var viewsMap = await new Client.Views.Map.ViewMapImageCache(null, viewFacade).CachedImagePathAsync(mapFrame);

            Assert.Equal(data, File.ReadAllBytes(liveViewMap));
            Assert.Equal(data, File.ReadAllBytes(viewsMap));
        }
    }
}
