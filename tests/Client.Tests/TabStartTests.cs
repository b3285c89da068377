using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.PluginDependencies;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.AuditLogging;
using Client.Common.Cache.Permission;
using Client.Common.MediaStreaming;
using Client.Common.MediaStreaming.Private;
using Client.Common.UI.Controls.CameraViewButtons;
using Client.Common.UI.Controls.ManualButtons;
using Client.Common.UI.Controls.Streaming;
using Client.Common.UI.Controls.Streaming.Live.PtzAutotracking;
using Client.Common.UI.Customization;
using Client.Common.UserActivityMonitoring;
using Client.Common.UserActivityMonitoring.Private;
using Client.Tabs;
using Client.Views.Cameras;
using Client.Views.Cameras.Modules.Live;
using Client.Views.Cameras.Modules.Live.Private;
using Client.Views.OnScreenControl;
using Client.Views.OnScreenControl.UI;
using Client.Views.Settings;
using Client.Views.Tab.Playback;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The ACS client's tab start (--NewClientStructure): the tabs' hot keys; the camera views' live module and its
    /// data-save-mode notices and the user activity they follow.
    /// </summary>
    public class TabStartTests
    {
        [Fact]
        public void APlaybackHotKey_ReachesThePlaybackTabThroughThePluginsTheContainerHandsTheKeyboardService()
        {
            // the hot-key services registered as the container's scan registers them, with the playback tab's hot-key helper
            var builder = new ContainerBuilder();
            builder.Register<Client.Views.Tab.Playback.Private.Hotkey.PlaybackHotkeyService>();
            builder.Register<Client.Views.Cameras.Private.Hotkey.CameraHotkeyService>();
            builder.Register<Client.Views.Cameras.DoorStation.Private.SpeakerHotkeyService>();
            builder.Register<Client.Views.Navigation.Hotkey.Private.NavigationHotkeyService>();
            builder.Register<PlaybackHotkeyHelper>();
            builder.RegisterProvider(() => Fake<IDispatcherService>.Create());
            builder.RegisterProvider(() => Fake<ICustomizationClientSettings>.Create());
            builder.RegisterProvider(() => Fake<Client.Views.Cameras.DoorStation.IDoorStationNotificationService>.Create());
            builder.RegisterProvider(() => Fake<IJogService>.Create());
            builder.RegisterProvider(() => Fake<IJoystickService>.Create());
            builder.RegisterProvider(() => Fake<IHotkeyContinuousService>.Create());
            var container = builder.Build();
            var played = 0;
            var playbackTab = Fake<IPlaybackHotkeyControl>.Create((name, args) =>
                name == "get_IsActive" ? true : name == "get_PlayPauseCommand" ? new RelayCommand(() => played++) : (object)null);
            container.Resolve<Func<IPlaybackHotkeyControl, PlaybackHotkeyHelper>>()(playbackTab).Initialize();

            // what the keyboard, jog, joystick and keypad services take (KeyboardService itself can't load under Mono: its
            // RegisterWindow takes a WPF Window)
            var plugins = container.Resolve<IEnumerable<IHotkeyPlugin>>();

            Assert.Equal(4, plugins.Count());
            // as KeyboardService.Trigger runs a pressed hot key: each plugin that has it
            var handled = plugins.Where(p => p.Hotkeys.ContainsKey(HotkeyName.PlayPauseStream)).Aggregate(false, (h, p) => p.Hotkeys[HotkeyName.PlayPauseStream](0) | h);

            Assert.True(handled);
            Assert.Equal(1, played);
        }
    
        [Fact]
        public void ACameraOfAView_FindsTheLiveModuleAmongThePluginsTheContainerHandsIt()
        {
            var container = CameraViewContainer();

            // what CameraViewModel takes and starts each camera of a view in (First(m => m is LiveCameraViewModule));
            // CameraViewModel can't be made under Mono: the ISaveSnapshotService it takes names PresentationFramework's Window
            var modules = container.Resolve<IPlugins<ICameraViewModule>>().Ordered;

            Assert.Single(modules.OfType<LiveCameraViewModule>());
        }

        [Fact]
        public void ALiveModulesDataSaveModeNotice_ReachesTheListenersOfTheServiceTheContainerHandsThem()
        {
            var container = CameraViewContainer();
            var notices = new List<DataSaveModeEventArgs>();
            container.Resolve<IDataSaveModeNotificationService>().DataSaveModeStateChanged += (sender, e) => notices.Add(e);
            var surface = (RenderSurfaceId)7;

            // as LiveCameraViewModule.UpdateDataSaveMode tells the instance it was given (that path itself needs a stream
            // controller, which can't load under Mono: IStreamController.GetSnapshot returns a PresentationCore type)
            container.Resolve<IDataSaveModeNotificationService>().Notify(surface, true);

            var notice = Assert.Single(notices);
            Assert.Equal(surface, notice.Id);
            Assert.True(notice.IsActive);
        }

        [Fact]
        public void TheUserActivityServiceTheLiveModuleTakes_ReportsInactivityAfterTheIdleTimeAndActivityAtTheNextInput()
        {
            var service = (UserActivityMonitoringService)CameraViewContainer().Resolve<IUserActivityMonitoringService>();
            var states = new BlockingCollection<bool>();
            service.UserActivityChanged += (sender, e) => states.Add(e.Data);

            Assert.True(states.TryTake(out var active, TimeSpan.FromSeconds(10)));
            Assert.False(active);
            // as the UI thread's InputManager.PreProcessInput hands it each input (the PresentationCore beside the tests has no
            // InputManager)
            service.OnUserInput();

            Assert.True(states.TryTake(out active));
            Assert.True(active);
        }

        [Fact]
        public async Task TheUserActivityServiceOfATileBuiltOnAPoolThread_IsMadeWhileTheUIThreadWaitsForItFromTheContainer()
        {
            var asked = new ManualResetEventSlim();
            // DispatcherService's calls as WPF runs them on the UI thread (under Mono it can't: its CurrentDispatcher names
            // PresentationFramework's Application); a failure (the hook's: no InputManager here) stays in the task, and
            // DispatchOnUIThread's wait ends within 10 s
            var container = CameraViewContainer(Fake<IDispatcherService>.Create((name, args) =>
            {
                asked.Set();
                var run = SmartSearchTests.OnUIThread(() =>
                {
                    ((Action)args[0])();
                    return Task.CompletedTask;
                });
                if (name == "DispatchOnUIThread")
                {
                    run.Wait();
                }

                return run;
            }));

            // once the tile's resolve makes the service (holding the container's lock for single instances), the UI thread
            // resolves it too, as a view made there does
            var ui = SmartSearchTests.OnUIThread(() =>
            {
                Assert.True(asked.Wait(10000));
                container.Resolve<IUserActivityMonitoringService>();
                return Task.CompletedTask;
            });
            // as ViewModelService builds a view's tiles on pool threads: the modules each CameraViewModel takes
            var tile = Task.Run(() => container.Resolve<IPlugins<ICameraViewModule>>().Ordered);

            await ui;
            Assert.Single((await tile).OfType<LiveCameraViewModule>());
        }

        /// <summary>
        /// The live module, the data-save-mode and the user-activity services registered as the container's scan registers
        /// them (CA.Core's plugins too), the other services the module takes as stand-ins.
        /// </summary>
        private static IContainer CameraViewContainer(IDispatcherService dispatcher = null)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<Plugins<object>>();
            builder.Register<LiveCameraViewModule>();
            builder.Register<OnScreenControlWindowViewModel>();
            builder.Register<DataSaveModeNotificationService>();
            builder.Register<UserActivityMonitoringService>();
            builder.RegisterProvider(() => dispatcher ?? Fake<IDispatcherService>.Create());
            builder.RegisterProvider(() => Fake<IRenderingClientSettings>.Create((name, args) => name == "get_UserInteractionIdleTimeInSeconds" ? 1u : (object)null));
            builder.RegisterProvider(() => Fake<IManualButtonsContainerViewModel>.Create());
            builder.RegisterProvider(() => Fake<ICameraViewButtonControlViewModel>.Create());
            builder.RegisterProvider(() => Fake<IPtzAutotrackingControlViewModel>.Create());
            builder.RegisterProvider(() => Fake<ILiveViewUserSettings>.Create());
            builder.RegisterProvider(() => Fake<IManualRecorderButtonViewModel>.Create());
            builder.RegisterProvider(() => Fake<ILiveModuleMenuItemService>.Create());
            builder.RegisterProvider(() => Fake<IOnScreenControlMenuItemService>.Create());
            builder.RegisterProvider(() => Fake<ILiveViewAuditLog>.Create());
            builder.RegisterProvider(() => Fake<IUserPermissionsCacheService>.Create());
            builder.RegisterProvider(() => Fake<ICustomizationClientSettings>.Create());
            builder.RegisterProvider(() => Fake<IExclusivelyListeningNotificationService>.Create());
            builder.RegisterProvider(() => Fake<IZoomNotificationService>.Create());
            builder.RegisterProvider(() => Fake<IServerInformationService>.Create());
            builder.RegisterProvider(() => Fake<ITabService>.Create());
            return builder.Build();
        }
    }
}
