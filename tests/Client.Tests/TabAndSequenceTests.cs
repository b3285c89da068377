using System;
using System.Threading.Tasks;
using CA.Core.Threading;
using Client.Application.Settings;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Common.UI.Customization;
using Client.Common.UI.UIHelpers;
using Client.Views;
using Client.Views.Sequence;
using Client.Views.Settings;
using Client.Views.Tab.Navigation;
using Client.Views.Tab.Navigation.Private;
using Client.Views.Tab.Playback;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Tabs: the basic navigation list's selection when moving between folders, and sequences in a playback tab
    /// following the playback camera selection.
    /// </summary>
    public class TabAndSequenceTests
    {
        private static readonly ServerId Server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000103"));

        [Fact]
        public void Navigation_BasicModeIntoAnotherFolder_SelectedItemsOfTheOldFolderAreDropped()
        {
            var dispatcher = Fake<IDispatcherService>.Create((name, args) =>
            {
                if (name == nameof(IDispatcherService.BeginDispatchOnUIThread))
                    ((Action)args[0])();
                return Task.CompletedTask;
            });
            var permissions = Fake<IUserPermissionsCacheService>.Create((name, args) =>
                name == "get_" + nameof(IUserPermissionsCacheService.TotalPermissions) ? new TotalUserPermissionsDto() : null);
            var navigation = new NavigationViewModel(Fake<IKeyboardReader>.Create(), Fake<ITaskCreator>.Create(), Fake<ISequenceTaskThrottler>.Create(),
                Fake<IGeneralUserSettings>.Create(), Fake<ICameraCacheService>.Create(), Fake<IViewCacheService>.Create(), permissions, dispatcher,
                Fake<IServerInformationService>.Create());
            NavigationItem Folder(params NavigationItem[] children)
            {
                var folder = new NavigationItem(null, null);
                foreach (var child in children)
                    folder.Children.Add(child);
                return folder;
            }
            var first = new NavigationItem(null, null);
            var second = new NavigationItem(null, null);
            var firstFolder = Folder(first);
            var secondFolder = Folder(second);
            navigation.NavigatedParent = firstFolder;
            navigation.SelectedItems.Add(first);

            navigation.NavigatedParent = secondFolder;

            Assert.Empty(navigation.SelectedItems);
        }

        [Fact]
        public void Sequence_PlaybackCameraSelectedWhileTheSequenceHasNoPages_StaysUnselected()
        {
            var tabId = Guid.NewGuid();
            EventHandler<CameraSelectionEventArgs> selectionChanged = null;
            var playback = Fake<IPlaybackService>.Create((name, args) =>
            {
                if (name == "add_CameraSelectionChanged")
                    selectionChanged += (EventHandler<CameraSelectionEventArgs>)args[0];
                return null;
            });
            SequenceViewModel Sequence(ViewBase parent)
            {
                var sequence = new SequenceViewModel(null, parent, tabId, Fake<ILiveViewUserSettings>.Create(), Fake<ISequenceHotkeyService>.Create(),
                    Fake<IPtzService>.Create(), Fake<IDispatcherService>.Create(), playback, Fake<ICustomizationClientSettings>.Create());
                sequence.IsPlaybackMode = true;
                sequence.OnLoaded();
                return sequence;
            }

            // one on its own in the tab, one inside a grid
            var alone = Sequence(null);
            var inGrid = Sequence(new GridView());

            selectionChanged(playback, new CameraSelectionEventArgs(tabId, new[] { new CameraModel(3, 1, Server) }));

            Assert.False(alone.IsSelected);
            Assert.False(inGrid.IsSelected);
        }

        private sealed class GridView : ContainerViewBase
        {
            public GridView() : base(null, null, Guid.Empty)
            {
            }
        }
    }
}
