/*
 * Gathers the switches that decide which kinds of navigation a tab view allows, plus optional
 * starting targets (a group, layout item, camera or their ids) to navigate to first. The bool
 * flags except IsViewNavigationEnabled go through the Notifier base's Get and Set by name, and the
 * constructor turns most of them on. HasInitialNavigationItem tells whether any starting target
 * has been supplied.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Views.Data;
using Client.Views.Tab.Navigation;

namespace Client.Views.Tab
{
    public class NavigationConfiguration : Notifier
    {
        /// <summary>
        /// Every flag starts enabled except IsNavigatingToIntialView, which the constructor never
        /// sets.
        /// </summary>
        public NavigationConfiguration()
        {
            IsHotspotNavigationEnabled = true;
            IsDropReplaceEnabled = true;
            IsPlaybackNavigationEnabled = true;
            IsDoubleClickOnViewNavigationEnabled = true;
            IsViewContextMenuEnabled = true;
            IsAutomaticUpdateOfNavigatedViewEnabled = true;
            IsViewNavigationEnabled = true;
            IsNavigatedToEnabled = true;
        }

        /// <summary>
        /// Indicates if the view can be clicked
        /// </summary>
        public bool IsHotspotNavigationEnabled
        {
            get => Get<bool>(nameof(IsHotspotNavigationEnabled));
            set => Set(value, nameof(IsHotspotNavigationEnabled));
        }

        /// <summary>
        /// Indicates if the view allows views to be dropped on it
        /// </summary>
        public bool IsDropReplaceEnabled
        {
            get => Get<bool>(nameof(IsDropReplaceEnabled));
            set => Set(value, nameof(IsDropReplaceEnabled));
        }

        public bool IsDoubleClickOnViewNavigationEnabled
        {
            get => Get<bool>(nameof(IsDoubleClickOnViewNavigationEnabled));
            set => Set(value, nameof(IsDoubleClickOnViewNavigationEnabled));
        }

        public bool IsPlaybackNavigationEnabled
        {
            get => Get<bool>(nameof(IsPlaybackNavigationEnabled));
            set => Set(value, nameof(IsPlaybackNavigationEnabled));
        }

        public bool IsViewContextMenuEnabled
        {
            get => Get<bool>(nameof(IsViewContextMenuEnabled));
            set => Set(value, nameof(IsViewContextMenuEnabled));
        }

        public bool IsAutomaticUpdateOfNavigatedViewEnabled
        {
            get => Get<bool>(nameof(IsAutomaticUpdateOfNavigatedViewEnabled));
            set => Set(value, nameof(IsAutomaticUpdateOfNavigatedViewEnabled));
        }

        /// <summary>
        /// Not set in the constructor, so it keeps whatever the Notifier base returns until its
        /// first Set.
        /// </summary>
        public bool IsNavigatingToIntialView
        {
            get => Get<bool>(nameof(IsNavigatingToIntialView));
            set => Set(value, nameof(IsNavigatingToIntialView));
        }

        public bool IsNavigatedToEnabled
        {
            get => Get<bool>(nameof(IsNavigatedToEnabled));
            set => Set(value, nameof(IsNavigatedToEnabled));
        }

        /// <summary>
        /// Pairs a server id with the navigation group plugin to expand initially.
        /// </summary>
        public Tuple<ServerId, INavigationGroupPlugin> InitialGroupToExpand { get; set; }

        public LayoutItem InitialLayoutItem { get; set; }

        public CameraModel InitialCamera { get; set; }

        public Tuple<ServerId, int> InitialLayoutItemId { get; set; }

        public Common.CameraId InitialCameraId { get; set; }

        /// <summary>
        /// True when at least one of the five initial targets is non-null; for example, setting
        /// only InitialCameraId makes it true, and clearing all five makes it false.
        /// </summary>
        public bool HasInitialNavigationItem => InitialCamera != null || InitialLayoutItem != null || InitialCameraId != null || InitialLayoutItemId != null || InitialGroupToExpand != null;

        /// <summary>
        /// A plain auto-property, unlike the other flags, so assigning it does not pass through the
        /// Notifier base's Set.
        /// </summary>
        public bool IsViewNavigationEnabled { get; set; }
    }
}
