/*
 * Turns client command messages from the event messenger into actions on the one open navigation
 * tab flagged IsReceivingClientCommands. Start subscribes the four handlers and Stop removes the
 * same method groups, so the two must be called in pairs. Go-to-camera commands open a tab with
 * the given cameras. Playback mode, speed and position commands first find the receiving tab
 * through TryGetTab, which also switches it into or out of playback mode, and each logs a warning
 * and does nothing if no such tab exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming.Data;

using Client.Common;
using Client.Tabs;
using Client.Views.Tab;

using CA.Core.Extensions.System;

using WindowsClientApi.Common;
using WindowsClientApi.Services.ClientCommands;

namespace Client.Application.ClientCommands.Private
{
    [SingleInstance]
    internal class ClientCommandsReceiver : IClientCommandsReceiver
    {
        private readonly ITabService tabService;
        private readonly IOpenTabService openTabService;
        private readonly IEventMessenger eventMessenger;

        public ClientCommandsReceiver(ITabService tabService, IOpenTabService openTabService, IEventMessenger eventMessenger)
        {
            this.tabService = tabService;
            this.openTabService = openTabService;
            this.eventMessenger = eventMessenger;
        }

        public void Start()
        {
            eventMessenger.Subscribe<GoToCameraCommandEventArgs>(GoToCameras);
            eventMessenger.Subscribe<SetPlaybackCommandEventArgs>(SetPlaybackMode);
            eventMessenger.Subscribe<SetPlaybackSpeedCommandEventArgs>(SetPlaybackSpeed);
            eventMessenger.Subscribe<SetPlaybackPositionCommandEventArgs>(SetPlaybackPosition);
        }

        public void Stop()
        {
            eventMessenger.Unsubscribe<GoToCameraCommandEventArgs>(GoToCameras);
            eventMessenger.Unsubscribe<SetPlaybackCommandEventArgs>(SetPlaybackMode);
            eventMessenger.Unsubscribe<SetPlaybackSpeedCommandEventArgs>(SetPlaybackSpeed);
            eventMessenger.Unsubscribe<SetPlaybackPositionCommandEventArgs>(SetPlaybackPosition);
        }

        private void GoToCameras(GoToCameraCommandEventArgs command)
        {
            // Every camera id in the command is paired with the command's single server id.
            List<CameraId> cameras = command.CameraIds.Select(c => new CameraId(c, command.ServerId)).ToList();
            openTabService.OpenClientCommandTab(cameras, false);
        }

        private void SetPlaybackMode(SetPlaybackCommandEventArgs command)
        {
            // Live passes false and leaves playback mode; Pause and Play pass true and enter it
            // before the switch runs.
            if (!TryGetTab(command.Mode != PlaybackModeDto.Live, out INavigationTabViewModel tab))
            {
                Log.Warn("Cannot change playback mode to {0}, command tab does not exist", command.Mode);
                return;
            }

            var streamControllers = tab.AggregatedTimelineViewModel.StreamControllers;
            var timelineViewModel = tab.AggregatedTimelineViewModel.TimelineViewModel;

            switch (command.Mode)
            {
                // Live needs no further action, because TryGetTab has already left playback mode.
                case PlaybackModeDto.Live:
                    break;
                case PlaybackModeDto.Pause:
                    // Pause is applied only when the graph is running, and Play only when it is
                    // not, so repeated commands do nothing.
                    if (streamControllers.GraphState != FilterGraphState.Running)
                    {
                        break;
                    }

                    streamControllers.Pause();
                    break;
                case PlaybackModeDto.Play:
                    if (streamControllers.GraphState == FilterGraphState.Running)
                    {
                        break;
                    }

                    // The stream position is set from the timeline before Play so that playback
                    // resumes where the timeline points.
                    streamControllers.UtcPosition = timelineViewModel.Position;
                    streamControllers.Play(true, false);
                    break;
                default:
                    // An unknown mode passes true to TryGetTab, so the tab may already be in
                    // playback mode when this throws.
                    throw new ArgumentOutOfRangeException(nameof(command), command.Mode, null);
            }
        }

        /// <summary>
        /// The tab is put into playback mode, when playback is enabled, before the rate is set.
        /// </summary>
        private void SetPlaybackSpeed(SetPlaybackSpeedCommandEventArgs command)
        {
            if (!TryGetTab(true, out INavigationTabViewModel tab))
            {
                Log.Warn("Cannot change playback rate to {0}, command tab does not exist", command.Speed);
                return;
            }

            tab.AggregatedTimelineViewModel.SetPlaybackRate(command.Speed);
        }

        private void SetPlaybackPosition(SetPlaybackPositionCommandEventArgs command)
        {
            var position = command.Position;
            // A position with unspecified kind is treated as UTC; positions already marked Local
            // or Utc are left as they are.
            if (!position.IsKindSpecified())
            {
                position = DateTime.SpecifyKind(position, DateTimeKind.Utc);
            }

            if (!TryGetTab(true, out INavigationTabViewModel tab))
            {
                Log.Warn("Cannot change position to {0}, command tab does not exist", position);
                return;
            }

            tab.AggregatedTimelineViewModel.GoToPosition(position);
        }

        /// <summary>
        /// Picks the first tab flagged IsReceivingClientCommands. true enters playback only if it
        /// is enabled, false leaves playback, and null leaves the mode unchanged. A tab is still
        /// returned when playback could not be entered, so the caller acts on it in its current
        /// mode.
        /// </summary>
        private bool TryGetTab(bool? isPlaybackMode, out INavigationTabViewModel tab)
        {
            tab = tabService.Tabs.FirstOrDefault(t => t is INavigationTabViewModel { IsReceivingClientCommands: true }) as
                INavigationTabViewModel;

            if (tab is null)
            {
                return false;
            }

            if (isPlaybackMode is true && !tab.IsPlaybackMode && tab.IsPlaybackEnabled)
            {
                tab.IsPlaybackMode = true;
            }
            else if (isPlaybackMode is false && tab.IsPlaybackMode)
            {
                tab.IsPlaybackMode = false;
            }

            return true;
        }
    }
}
