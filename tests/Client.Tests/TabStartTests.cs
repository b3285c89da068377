using System;
using System.Collections.Generic;
using System.Linq;
using Client.Application.Hotkey;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Customization;
using Client.Views.Tab.Playback;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The ACS client's tab start (--NewClientStructure): the tabs' hot keys.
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
    }
}
