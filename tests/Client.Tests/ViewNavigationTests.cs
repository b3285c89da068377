using System;
using System.Collections.Generic;
using Client.Application.Hotkey;
using Client.Common.Cameras.Data;
using Client.Common.LicenseHandling;
using Client.Views.Data;
using Client.Views.Navigation;
using Client.Views.Navigation.Playback;
using Client.Views.Navigation.Playback.Private.Hotkey;
using Client.Views.Navigation.Private;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using Xunit;
using PlaybackService = Client.Views.Navigation.Playback.Private.PlaybackService;
using PlaybackHotkeyHelper = Client.Views.Navigation.Playback.PlaybackHotkeyHelper;

namespace Client.Tests
{
    /// <summary>
    /// View navigation: stepping to the next or previous view across folders, and the playback tab's shared services
    /// (jog and shuttle routing, licence changes).
    /// </summary>
    public class ViewNavigationTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000008"));

        [Fact]
        public void ViewFindHelper_SelectedViewInTheSecondFolder_NextAndPreviousCountTheFirstFolder()
        {
            var root = new ViewItemModel(new RootViewFrame(), null);
            var first = Folder(root, 2);
            var second = Folder(root, 2);
            second.Children[0].IsSelected = true;

            Assert.Same(second.Children[1], ViewFindHelper.FindNextView(root));
            Assert.Same(first.Children[1], ViewFindHelper.FindPreviousView(root));
        }

        [Fact]
        public void PlaybackHotkeyHelper_JogAndShuttleTurned_OnlyTheActiveTabActs()
        {
            EventHandler<JogShuttleEventArgs> jogMoved = null, shuttleMoved = null;
            var jog = Fake<IJogService>.Create((name, args) =>
            {
                if (name == "add_JogMoved")
                    jogMoved += (EventHandler<JogShuttleEventArgs>)args[0];
                if (name == "add_ShuttleMoved")
                    shuttleMoved += (EventHandler<JogShuttleEventArgs>)args[0];
                return null;
            });
            var active = new PlaybackTab(true);
            var inactive = new PlaybackTab(false);
            foreach (var tab in new[] { active, inactive })
                new PlaybackHotkeyHelper(Fake<IPlaybackHotkeyService>.Create(), jog, Fake<IDispatcherService>.Create(),
                    Fake<IHotkeyContinuousService>.Create(), tab.Control).Initialize();

            jogMoved(jog, new JogShuttleEventArgs(new TelvonexJogShuttleState { JogWheel = 1 }));
            shuttleMoved(jog, new JogShuttleEventArgs(new TelvonexJogShuttleState { ShuttleWheel = 0 }));

            Assert.Equal(new[] { "Step", "set_PlaybackRate" }, active.Calls);
            Assert.Empty(inactive.Calls);
        }

        [Fact]
        public void PlaybackService_LicenceChangesWhileATabHasCamerasButNoTimeline_IsHandled()
        {
            EventHandler<EventArgs<LicenseStatus>> licenceChanged = null;
            var licences = Fake<ILicenseSubscriptionService>.Create((name, args) =>
            {
                if (name == "add_LicenseStatusChanged")
                    licenceChanged += (EventHandler<EventArgs<LicenseStatus>>)args[0];
                return null;
            });
            var playback = new PlaybackService(Fake<IDispatcherService>.Create(), licences);
            playback.RegisterCamera(new CameraModel(3, 1, Server), Guid.NewGuid());

            licenceChanged(licences, new EventArgs<LicenseStatus>(null));
        }

        private static ViewItemModel Folder(ViewItemModel root, int views)
        {
            var folder = new ViewItemModel(null, new ViewGroupLayoutItem(new GroupViewFrame(null, null, Server), root.Children.Count)) { Parent = root };
            for (var i = 0; i < views; i++)
                folder.Children.Add(new ViewItemModel(null, new ViewGroupLayoutItem(new GridViewFrame(Server), i)) { Parent = folder });
            root.Children.Add(folder);
            return folder;
        }

        /// <summary>A playback tab's hotkey control, recording the steps and rate changes made on it.</summary>
        private sealed class PlaybackTab
        {
            public PlaybackTab(bool isActive)
            {
                var rates = new ConcurrentObservableCollection<double>(new[] { 8d, 4d, 2d, 1d, 0.5d, 0.25d, 0.125d });
                Control = Fake<IPlaybackHotkeyControl>.Create((name, args) =>
                {
                    if (name == "get_IsActive")
                        return isActive;
                    if (name == "get_PlaybackRates")
                        return rates;
                    if (name == "Step" || name == "set_PlaybackRate")
                        Calls.Add(name);
                    return null;
                });
            }

            public IPlaybackHotkeyControl Control { get; }

            public List<string> Calls { get; } = new List<string>();
        }
    }
}
