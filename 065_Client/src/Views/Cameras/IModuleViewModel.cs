using System;
using ViewFramePlayState = Client.Common.UI.Controls.Streaming.CameraStream.ViewFramePlayState;
using System.Collections.Generic;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Views.Cameras.Private.Modules;
using WindowsClientApi.Streaming.MediaStreaming;

using MenuItemViewModel = Client.Common.UI.MenuItemViewModel;

namespace Client.Views.Cameras
{
    /// <summary>
    /// One camera view module: its stream, state and requests to its container.
    /// </summary>
    public interface IModuleViewModel : IViewModelBase
    {
        /// <summary>
        /// The container raises these requests; the module does not act on them itself.
        /// </summary>
        event EventHandler<PlaybackRateEventArgs> ChangeSpeedRatioRequested;
        event EventHandler SnapshotRequested;
        event EventHandler<EventArgs<Type>> ChangeModuleRequested;
        event EventHandler<StartStreamEventArgs> StartStreamRequested;
        event EventHandler CloseStreamRequested;
        /// <summary>
        /// The argument is the requested selection state.
        /// </summary>
        event EventHandler<EventArgs<bool>> SelectionRequested;
        /// <summary>
        /// Carries the new menu item list.
        /// </summary>
        event EventHandler<EventArgs<IReadOnlyList<MenuItemViewModel>>> MenuItemsUpdated;

        /// <summary>
        /// Gets/sets the viewframe data associated with this view module.
        /// </summary>
        CameraViewFrame CameraViewFrame { get; set; }

        /// <summary>
        /// Gets/sets the stream controller associated with this view module.
        /// </summary>
        IStreamController StreamController { get; set; }

        /// <summary>
        /// True while video frames are on screen.
        /// </summary>
        bool IsVideoShowing { get; set; }

        /// <summary>
        /// Gets/sets whether this viewmodel responds to interactions.
        /// </summary>
        bool IsInteractionDisabled { get; set; }

        /// <summary>
        /// Display flags; HasAudio shows that the stream carries audio.
        /// </summary>
        bool HideCameraName { get; set; }
        bool HasAudio { get; set; }

        /// <summary>
        /// Returns whether this view module is selected in the parent container.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Name of the server the camera belongs to.
        /// </summary>
        string ServerName { get; set; }

        /// <summary>
        /// Gets/sets whether this viewmodel will automatically start a stream when enabled, or shows a placeholder instead.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets/sets whether this viewmodel is active in its effort of displaying video.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Gets/sets whether the viewmodel is currently focused for showing a video.
        /// </summary>
        bool IsNavigatedTo { get; set; }

        /// <summary>
        /// Force the quality level of a video stream of this.
        /// This is for when you need to manually force a update of the quality level of the live video stream
        /// (because you know that it hasn't been triggered by QualityLevelService.Current)
        /// Example:
        /// * Small and large view mode of default view profiles changed
        /// * They you want to reset the quality level of the stream by running .ForcedQualityLevel = .ForcedQualityLevel
        /// * Also for single view tabs you need to twice .ForcedQualityLevel = .ForcedQualityLevel
        /// </summary>
        QualityLevel ForcedQualityLevel { get; set; }

        /// <summary>
        /// Gets/sets the quality level of a video stream of this.
        /// </summary>
        QualityLevel QualityLevel { get; set; }

        /// <summary>
        /// Gets whether the viewmodel has been initialized or not. 
        /// </summary>
        bool IsInitialized { get; set; }

        /// <summary>
        /// Gets/sets the current play state.
        /// </summary>
        ViewFramePlayState PlayState { get; set; }

        /// <summary>
        /// Tab holding this module; it can be set before the module is loaded into its container.
        /// </summary>
        Guid TabId { get; set; }

        /// <summary>
        /// This is a delegate that checks if this module is currently contained in a controlled container.
        /// Yes, it is weird and, specifically, makes the next bullet weirder. That said, it is still a far cleaner solution.
        /// 
        /// Why is use this delegate instead of just checking the type of the container.CurrentModule
        /// (or some other cleaner/easier way), I hear you ask? Because the viewmodel is lazy.
        /// Sometimes, the viewmodels TabId is set (which happens when it is added to a tab), 
        /// but the module is not yet set as .CurrentModule (which is only set when the Tab is actually loaded). 
        /// This delegate is called when the viewmodel is loaded, which typically happens 
        /// exactly when the .CurrentModule is being set. And, as an extra bonus, it handles the case of when 
        /// the module is moved/switched between containers.
        /// 
        /// Example: It is used to decide whether to load the stream settings for the current tab (if on tab), 
        /// or not (if not on tab).
        /// </summary>
        Func<bool> IsInContainer { get; set; }

        /// <summary>
        /// True while the context menu is open.
        /// </summary>
        bool IsContextMenuOpen { get; set; }

        /// <summary>
        /// Call this when a hotkey is triggered and only this instance should react and handle the hotkey
        /// </summary>
        void OnHotkeyTriggered(HotkeyEventArgs e);

        /// <summary>
        /// Sets selection directly, apart from SelectionRequested.
        /// </summary>
        void SetIsSelected(bool isSelected);

        /// <summary>
        /// Called when the overlay is enabled, to indicate that it can now start stream requests.
        /// </summary>
        void OnIsEnabled();

        /// <summary>
        /// Called when the overlay is disabled, to indicate that streaming should stop.
        /// </summary>
        void OnIsDisabled();

        /// <summary>
        /// Handles when this is being navigated to.
        /// </summary>
        void OnNavigatedTo();

        /// <summary>
        /// Handles when this is being navigated from.
        /// </summary>
        void OnNavigatedFrom();

        /// <summary>
        /// Handles when a stream fails to start.
        /// </summary>
        void OnStreamFailedToStart();

        /// <summary>
        /// Handles when a stream successfully opened and the stream's state changed to <see cref="StreamState.Open"/>.
        /// </summary>
        void OnStreamOpened();
    }
}
