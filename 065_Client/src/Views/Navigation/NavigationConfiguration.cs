using System;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation
{
    /// <summary>
    /// Help class configuring the user navigation possibilities of active views in the application.
    /// </summary>
    public class NavigationConfiguration : Notifier
    {
        /// <summary>
        /// Creates a new view navigation configuration.
        /// </summary>
        public NavigationConfiguration()
        {
            // Every navigation option starts enabled, so a new configuration allows all navigation
            // until a caller switches options off.
            IsViewNavigationEnabled = true;
            IsHotspotNavigationEnabled = true;
            IsDropReplaceEnabled = true;
            IsPlaybackNavigationEnabled = true;
            IsDoubleClickOnViewNavigationEnabled = true;
            IsViewContextMenuEnabled = true;
            IsAutomaticUpdateOfNavigatedViewEnabled = true;
            // Restoring the last view at launch is also on by default; set this to false before
            // the configuration is used to start on a fresh view.
            IsNavigatingToIntialView = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether camera navigation via the view control is enabled.
        /// </summary>
        /// <value>
        /// True if camera navigation should be enabled; otherwise False.
        /// </value>
        public bool IsViewNavigationEnabled
        {
            // The value lives in the Notifier store under this property's name, so Set raises
            // change notification and bindings update when the flag changes.
            get { return Get<bool>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Gets or sets a value indicating whether hot-spot navigation is enabled.
        /// A hotspot is a temporary view where a real-time client stream is shown.
        /// </summary>
        /// <value>True if hot-spot navigation is enabled; otherwise False.</value>
        public bool IsHotspotNavigationEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether drop-replace navigation is enabled.
        /// </summary>
        /// <value>True if drop-replace navigation is enabled; otherwise False.</value>
        public bool IsDropReplaceEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether double-click navigation is enabled.
        /// </summary>
        /// <value>True if double-click navigation is enabled; otherwise False.</value>
        public bool IsDoubleClickOnViewNavigationEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating that navigation is possible to a playback view for a specific camera.
        /// </summary>
        /// <value>True if navigation to playback is possible; false otherwise.</value>
        public bool IsPlaybackNavigationEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating that the view context menu is enabled.
        /// </summary>
        /// <value>True if the context menu is enabled; false otherwise.</value>
        public bool IsViewContextMenuEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }


        /// <summary>
        /// Gets or sets a value indicating that an automatic update of the navigated view is enabled.
        /// </summary>
        /// <value>
        /// True if the navigated view is automatically updated; otherwise, false.
        /// </value>
        public bool IsAutomaticUpdateOfNavigatedViewEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the last view should be restored when the application launches.
        /// </summary>
        /// <value>True if the last view should be restored; otherwise False.</value>
        public bool IsNavigatingToIntialView
        {
            // The name is spelled "Intial"; bindings and callers refer to it by this exact name,
            // so renaming it breaks them.
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets camera filter.
        /// </summary>
        /// <value>
        /// The camera filter.
        /// </value>
       public Func<Common.Cameras.Data.CameraModel, bool> CameraFilter { get; set; }
    }
}
