/*
 * Maps the Recordings workspace's hotkey function ids to actions and supplies default joystick,
 * keyboard and jog-shuttle bindings for them. The constructor builds the function list once. Every
 * default binding then looks up its HotkeyFunctionDO in that list by id, so the list must exist
 * before GetDefaultHotkeys runs. The actions reach the playback control, the bookmark command and
 * the panel service through dependencies that are read only when a hotkey fires. Each action
 * reports a bool, and the playback actions give false when there is no active playback control or
 * view page to act on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Client.Application.ApplicationWindow;
using Client.Application.Hotkeys;
using Client.Properties;
using Telvonex.Core.DependencyInjection;
using Client.Recording.Bookmarks;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.WorkspaceRecordings.Private
{
    /// <summary>
    /// Contains functions for the Recordings workspace.
    /// </summary>
    [SingleInstance]
    public class RecordingsHotkeyFunctions : IRecordingsHotkeyFunctions
    {
        #region Fields
        /// <summary>
        /// Numeric identity of each function. The value becomes HotkeyFunctionDO.FunctionId and is
        /// what GetHotkeyFunction matches on. The numbering has gaps at 7, 16 and 19, so a new
        /// member needs an explicit unused value. A member used in GetDefaultHotkeys without a
        /// matching entry in BuildHotkeyFunctions makes the lookup throw.
        /// </summary>
        private enum HotkeyFunctionId
        {
            /// <summary>
            /// Values 0 to 6 are contiguous and cover track navigation, play/pause, snapshot and
            /// the split-view actions.
            /// </summary>
            PlaybackNextRecording = 0,
            PlaybackPlayPause = 1,
            PlaybackPreviousRecording = 2,
            PlaybackSnapshot = 3,
            PlaybackSplitViewNext = 4,
            PlaybackSplitViewPrevious = 5,
            PlaybackSplitViewSingleView = 6,
            /// <summary>
            /// Mute, stepping, skipping and bookmarking follow from 8 to 13.
            /// </summary>
            PlaybackToggleMute = 8,
            PlaybackStepForward = 9,
            PlaybackStepBackward = 10,
            PlaybackSkipForward = 11,
            PlaybackSkipBackward = 12,
            PlaybackAddBookmark = 13,
            /// <summary>
            /// Search-related ids are 14, 17 and 18.
            /// </summary>
            RefreshRecordingSearch = 14,
            ToggleSelectionMarkers = 15,
            ToggleSmartSearch = 17,
            SmartSearchSearch = 18,
            /// <summary>
            /// The zoom, pan and tilt actions occupy 20 to 26, each forwarding straight to the
            /// recordings control.
            /// </summary>
            ZoomIn = 20,
            ZoomOut = 21,
            PanLeft = 22,
            PanRight = 23,
            TiltUp = 24,
            TiltDown = 25,
            RestoreZoom = 26
        }

        /// <summary>
        /// Lazy dependencies are resolved on their first .Value. The actions touch .Value only when
        /// invoked, so building this class creates neither the main window view model, the bookmark
        /// command nor the recordings control.
        /// </summary>
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;
        private readonly Lazy<IAddBookmarkCommand> addBookmarkCommand;
        /// <summary>
        /// Held directly rather than lazily. Only the two smart-search actions use it, to expand or
        /// collapse the smart-search panel.
        /// </summary>
        private readonly IExpandablesService expandablesService;

        /// <summary>
        /// The culture is captured once at construction and used only to format the numbered button
        /// names in the default bindings.
        /// </summary>
        private readonly CultureInfo culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Every playback, zoom, pan, tilt, snapshot and search action goes through this control.
        /// Playback actions first ask it for the active playback control.
        /// </summary>
        private readonly Lazy<IRecordingsControl> recordingsControl;
        /// <summary>
        /// Assigned once by BuildHotkeyFunctions in the constructor. GetHotkeyFunctions returns it
        /// as-is and GetHotkeyFunction searches it.
        /// </summary>
        private IList<HotkeyFunctionDO> hotkeyFunctions;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingsHotkeyFunctions"/> class.
        /// </summary>
        public RecordingsHotkeyFunctions(Lazy<IRecordingsControl> recordingsControl, Lazy<IAcsMainWindowViewModel> mainWindowViewModel, Lazy<IAddBookmarkCommand> addBookmarkCommand, IExpandablesService expandablesService)
        {
            this.recordingsControl = recordingsControl;
            this.mainWindowViewModel = mainWindowViewModel;
            this.addBookmarkCommand = addBookmarkCommand;
            this.expandablesService = expandablesService;
            // The list is built here so it is in place before any caller can reach
            // GetDefaultHotkeys, whose lookups read it. The lambdas capture this instance and read
            // the fields only when a hotkey fires.
            BuildHotkeyFunctions();
        }

        #endregion

        /// <summary>
        /// Gets the functions available for the Recording workspace.
        /// </summary>
        /// <returns>A <see cref="IList{HotkeyFunctionDO}"/> containing the available functions.</returns>
        public IList<HotkeyFunctionDO> GetHotkeyFunctions()
        {
            // Returns the same list instance on every call, not a copy. The entries callers see
            // are the very objects that the default hotkeys reference.
            return hotkeyFunctions;
        }

        /// <summary>
        /// Gets the default hotkeys <see cref="IList{T}"/> of <see cref="HotkeyDO"/> defined for the Recordings workspace.
        /// </summary>
        /// <returns>The default hotkeys.</returns>
        public IList<HotkeyDO> GetDefaultHotkeys()
        {
            // A new list is built on every call, but the HotkeyFunction in each entry is a shared
            // object from hotkeyFunctions. There are 21 entries: 5 joystick, 10 keyboard and 6
            // jog-shuttle. FunctionParameter is null in all of them, which suits actions that
            // ignore their parameter. Play/pause and snapshot are bound on all three device types.
            // Step, skip, split-view next/previous, selection markers and both smart-search
            // functions get no default binding.
            return new List<HotkeyDO>
                {
                    new HotkeyDO
                    {
                        // Joystick and jog-shuttle patterns are the resource button text formatted
                        // with a button number under the captured culture. For example, this entry
                        // formats Hotkeys_Button with 1, and GetKeyPattern(string) stores that
                        // text unchanged as the pattern. The keyboard entries instead go through
                        // the key-list overload, which may add a LeftCtrl prefix.
                        DeviceType = HotkeyDeviceType.Joystick,
                        DisplayName = Resources.Function_PlaybackTogglePlayPause,
                        FunctionParameter = null,
                        HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackPlayPause),
                        KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 1))
                    },
                    new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Joystick,
                            DisplayName = Resources.Function_PlaybackPreviousRecording,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackPreviousRecording),
                            KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 3)) //skipping 2 to miss the back button
                        },
                    new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Joystick,
                            DisplayName = Resources.Function_PlaybackNextRecording,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackNextRecording),
                            KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 4))
                        },
                    new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Joystick,
                            DisplayName = Resources.Function_ToggleSplitViewSingleView,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackSplitViewSingleView),
                            KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 7))
                        },
                    new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Joystick,
                            DisplayName = Resources.Function_Snapshot,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackSnapshot),
                            KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 8))
                        },    
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_PlaybackTogglePlayPause,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackPlayPause),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.P })
                        },
                    new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_Snapshot,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackSnapshot),
                            KeyPattern = GetKeyPattern(new List<Key>{ Key.F12 })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_ToggleMute,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackToggleMute),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.M })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_ZoomIn,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.ZoomIn),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.Add })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_ZoomOut,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.ZoomOut),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.Subtract })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_RestoreZoom,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.RestoreZoom),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.D0 })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_PanLeft,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PanLeft),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.Left })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_PanRight,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PanRight),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.Right })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_TiltUp,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.TiltUp),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.Up })
                        },
                        new HotkeyDO
                        {
                            DeviceType = HotkeyDeviceType.Keyboard,
                            DisplayName = Resources.Function_TiltDown,
                            FunctionParameter = null,
                            HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.TiltDown),
                            KeyPattern = GetKeyPattern(new List<Key> { Key.Down })
                        },
                        new HotkeyDO
                            {
                                DeviceType = HotkeyDeviceType.JogShuttle,
                                DisplayName = Resources.Function_Snapshot,
                                FunctionParameter = null,
                                HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackSnapshot),
                                KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_JogShuttleButton, 1)) //send shortscut asking for a picture
                            },                                       
                        new HotkeyDO
                            {
                                DeviceType = HotkeyDeviceType.JogShuttle,
                                DisplayName = Resources.Function_AddBookmark,
                                FunctionParameter = null,
                                HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackAddBookmark),
                                KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_JogShuttleButton, 2)) //send shortscut asking for a bookmark
                            },
                        new HotkeyDO
                            {
                                DeviceType = HotkeyDeviceType.JogShuttle,
                                DisplayName = Resources.Function_PlaybackPreviousRecording,
                                FunctionParameter = null,
                                HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackPreviousRecording),
                                KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_JogShuttleButton, 3))
                            },
                        new HotkeyDO
                            {
                                DeviceType = HotkeyDeviceType.JogShuttle,
                                DisplayName = Resources.Function_PlaybackTogglePlayPause,
                                FunctionParameter = null,
                                HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackPlayPause),
                                KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_JogShuttleButton, 4))
                            },
                        new HotkeyDO
                            {
                                DeviceType = HotkeyDeviceType.JogShuttle,
                                DisplayName = Resources.Function_PlaybackNextRecording,
                                FunctionParameter = null,
                                HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.PlaybackNextRecording),
                                KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_JogShuttleButton, 5))
                            },
                        new HotkeyDO
                            {
                                DeviceType = HotkeyDeviceType.JogShuttle,
                                DisplayName = Resources.Function_RefreshRecordingSearch,
                                FunctionParameter = null,
                                HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.RefreshRecordingSearch),
                                KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_JogShuttleButton, 6))
                            },
                };
        }

        /// <summary>
        /// Creates one HotkeyFunctionDO per HotkeyFunctionId member, 24 in all, each tagged with
        /// the Recordings workspace name and a localized function name. Each lambda ignores its
        /// parameter and reads the lazy dependencies at the moment it runs, not when the list is
        /// built.
        /// </summary>
        private void BuildHotkeyFunctions()
        {
            this.hotkeyFunctions = new List<HotkeyFunctionDO>
            {
                new HotkeyFunctionDO
                    {
                        // The cast stores the enum's numeric value, for example 0 here, which
                        // GetHotkeyFunction later compares against.
                        FunctionId = (int)HotkeyFunctionId.PlaybackNextRecording,
                        Function = parameter =>
                            {
                                // The active playback control is fetched on each invocation rather
                                // than cached, so the action targets whatever
                                // GetActivePlaybackControl reports at that moment.
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                // With no active playback control the action does nothing and
                                // reports false to the hotkey caller.
                                if (activePlayBackControl == null) return false;
                                activePlayBackControl.NextTrack();
                                // True only means a control was found and NextTrack was called.
                                // Nothing from NextTrack itself is examined.
                                return true;
                            },
                        FunctionName = Resources.Function_PlaybackNextRecording,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackPreviousRecording,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                // This action has the same guard as next-track: with no active
                                // control it reports false and PreviousTrack is not called.
                                if (activePlayBackControl == null) return false;
                                activePlayBackControl.PreviousTrack();
                                return true;
                            },
                        FunctionName = Resources.Function_PlaybackPreviousRecording,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackPlayPause,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                // The && short-circuits. With no active control TogglePlayPause is
                                // not called and the result is false. Otherwise the action returns
                                // whatever TogglePlayPause returns.
                                return activePlayBackControl != null && activePlayBackControl.TogglePlayPause();
                            },
                        FunctionName = Resources.Function_PlaybackTogglePlayPause,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackSnapshot,
                        Function = parameter => recordingsControl.Value.PlaybackSnapshot(),
                        FunctionName = Resources.Function_Snapshot,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackSplitViewNext,
                        Function = parameter =>
                            {
                                // The split-view actions work on the current view page, so a
                                // usable target needs both the control and its CurrentViewPage.
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                // The left-to-right evaluation of || ensures CurrentViewPage is
                                // read only when the control is non-null.
                                if(activePlayBackControl == null || activePlayBackControl.CurrentViewPage == null) return false;
                                activePlayBackControl.CurrentViewPage.SplitViewNextCamera();
                                return true;
                            },
                        FunctionName = Resources.Function_SplitViewNext,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackSplitViewPrevious,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                if (activePlayBackControl == null || activePlayBackControl.CurrentViewPage == null) return false;
                                // Mirrors split-view next but moves to the previous camera on the
                                // current view page, under the same two null checks.
                                activePlayBackControl.CurrentViewPage.SplitViewPreviousCamera();
                                return true;
                            },
                        FunctionName = Resources.Function_SplitViewPrevious,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackSplitViewSingleView,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                if (activePlayBackControl == null || activePlayBackControl.CurrentViewPage == null) return false;
                                // Switches the current view page between split view and single
                                // view. The same function is bound by default to joystick button
                                // 7.
                                activePlayBackControl.CurrentViewPage.ToggleSplitViewSingleView();
                                return true;
                            },
                        FunctionName = Resources.Function_ToggleSplitViewSingleView,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackToggleMute,
                        Function = parameter =>
                        {
                            var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                            // Mute reports false whenever CurrentViewPage is null, even though
                            // ToggleMute is then called on the control and not on the page.
                            if (activePlayBackControl == null || activePlayBackControl.CurrentViewPage == null) return false;
                            activePlayBackControl.ToggleMute();
                            return true;
                        },
                        FunctionName = Resources.Function_ToggleMute,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackStepForward,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                // Stepping needs only an active control. With none, the action
                                // gives false and StepNext is not called.
                                if (activePlayBackControl == null) return false;
                                activePlayBackControl.StepNext();
                                return true;
                            },
                        FunctionName = Resources.Function_PlaybackStepForward,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackStepBackward,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                if (activePlayBackControl == null) return false;
                                // Backward stepping uses the same guard, reporting true once
                                // StepPrevious has been called.
                                activePlayBackControl.StepPrevious();
                                return true;
                            },
                        FunctionName = Resources.Function_PlaybackStepBackward,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackSkipForward,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                if (activePlayBackControl == null) return false;
                                // Skipping forward uses the same guard, and true reports only that
                                // SkipForward was called.
                                activePlayBackControl.SkipForward();
                                return true;
                            },
                        FunctionName = Resources.Function_PlaybackSkipForward,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackSkipBackward,
                        Function = parameter =>
                            {
                                var activePlayBackControl = recordingsControl.Value.GetActivePlaybackControl();
                                if (activePlayBackControl == null) return false;
                                // Skipping backward is guarded the same way as skipping forward.
                                activePlayBackControl.SkipBackward();
                                return true;
                            },
                        FunctionName = Resources.Function_PlaybackSkipBackward,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PlaybackAddBookmark,
                        Function = parameter =>
                            {
                                // Owner is assigned on every invocation, right before AddBookmark,
                                // so the command carries the main window view model as its owner
                                // each time a bookmark is added. The result of AddBookmark is
                                // returned unchanged.
                                addBookmarkCommand.Value.Owner = mainWindowViewModel.Value;
                                return addBookmarkCommand.Value.AddBookmark();
                            },
                        FunctionName = Resources.Function_AddBookmark,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.RefreshRecordingSearch,
                        Function = parameter => recordingsControl.Value.RefreshRecordingSearch(),
                        FunctionName = Resources.Function_RefreshRecordingSearch,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                     {
                         FunctionId = (int)HotkeyFunctionId.ToggleSelectionMarkers,
                         Function = parameter => recordingsControl.Value.ToggleSelectionMarkers(),
                         FunctionName = Resources.Function_ToggleSelectionMarkers,
                         Workspace = RecordingsWorkspace.Name
                     },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.ToggleSmartSearch,
                        Function = parameter => this.ToggleSmartSearch(),
                        FunctionName = Resources.Function_ToggleSmartSearch,
                        Workspace = RecordingsWorkspace.Name,
                    },
                new HotkeyFunctionDO
                {
                    FunctionId = (int) HotkeyFunctionId.SmartSearchSearch,
                    Function = parameter => this.ExecuteSmartSearch(),
                    FunctionName = Resources.Function_SmartSearchSearch,
                    Workspace = RecordingsWorkspace.Name
                },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.ZoomIn,
                        Function = parameter => recordingsControl.Value.ZoomIn(),
                        FunctionName = Resources.Function_ZoomIn,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.ZoomOut,
                        Function = parameter => recordingsControl.Value.ZoomOut(),
                        FunctionName = Resources.Function_ZoomOut,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.RestoreZoom,
                        Function = parameter => recordingsControl.Value.RestoreZoom(),
                        FunctionName = Resources.Function_RestoreZoom,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PanLeft,
                        Function = parameter => recordingsControl.Value.PanLeft(),
                        FunctionName = Resources.Function_PanLeft,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.PanRight,
                        Function = parameter => recordingsControl.Value.PanRight(),
                        FunctionName = Resources.Function_PanRight,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.TiltUp,
                        Function = parameter => recordingsControl.Value.TiltUp(),
                        FunctionName = Resources.Function_TiltUp,
                        Workspace = RecordingsWorkspace.Name
                    },
                new HotkeyFunctionDO
                    {
                        FunctionId = (int)HotkeyFunctionId.TiltDown,
                        Function = parameter => recordingsControl.Value.TiltDown(),
                        FunctionName = Resources.Function_TiltDown,
                        Workspace = RecordingsWorkspace.Name
                    }

            };
        }

        /// <summary>
        /// Finds a function by numeric id with First. An id that has no entry in hotkeyFunctions
        /// throws InvalidOperationException rather than returning null. The method relies on the
        /// constructor having filled the list.
        /// </summary>
        private HotkeyFunctionDO GetHotkeyFunction(int functionId)
        {
            // Ids are unique in the built list, so First and any other match method would return
            // the same entry.
            return hotkeyFunctions.First(function => function.FunctionId == functionId);
        }

        /// <summary>
        /// Backs the SmartSearchSearch hotkey and returns the search's own result as the action's
        /// success flag.
        /// </summary>
        private bool ExecuteSmartSearch()
        {
            // The smart-search panel is expanded before the search runs, so it is open whether or
            // not it was before.
            this.expandablesService.ExpandSmartSearch();

            return RecordingsControl.SmartSearchSearch();
        }

        /// <summary>
        /// Backs the ToggleSmartSearch hotkey. It toggles smart search on the recordings control
        /// and then flips the panel's expansion. It reports true in every case, with no failure
        /// path of its own.
        /// </summary>
        private bool ToggleSmartSearch()
        {
            this.recordingsControl.Value.ToggleSmartSearch();

            // The panel state is read after the control has been toggled. An expanded panel is
            // collapsed and any other state expands it, so the panel ends the opposite way from
            // how it was found.
            if (this.expandablesService.IsSmartSearchExpanded)
            {
                this.expandablesService.Collapse();
            }
            else
            {
                this.expandablesService.ExpandSmartSearch();
            }

            return true;
        }

        /// <summary>
        /// Turns a keyboard key list into a pattern string. If the first key is a direct key, the
        /// pattern is just that key's name. Otherwise the pattern is LeftCtrl's name followed by
        /// every key, joined with KeyPatternDO.Separator. An empty list makes keys.First() throw
        /// InvalidOperationException.
        /// </summary>
        private static KeyPatternDO GetKeyPattern(IEnumerable<Key> keys)
        {
            string keyPattern;

            // Only the first key decides the form. When it is a direct key, any further keys in
            // the list are left out of the pattern.
            if (HotkeyDirectKeys.IsDirectKey(keys.First()))
            {
                keyPattern = KeyNameHelper.GetKeyName(keys.First());
                // A direct key's pattern has no modifier and is tagged with the Recordings
                // workspace, the same as the combined form.
                return new KeyPatternDO { WorkspaceId = RecordingsWorkspace.Name, Pattern = keyPattern };
            }

            // Other keys get LeftCtrl prepended. For { Key.P }, if P is not a direct key, the
            // result is GetKeyName(LeftCtrl) + Separator + GetKeyName(P).
            keyPattern = KeyNameHelper.GetKeyName(Key.LeftCtrl);
            
            foreach (var key in keys)
            {
                // Keys are appended in enumeration order, each preceded by the separator, so the
                // pattern never ends with a separator.
                keyPattern = keyPattern + KeyPatternDO.Separator + KeyNameHelper.GetKeyName(key);
            }

            return new KeyPatternDO { WorkspaceId = RecordingsWorkspace.Name, Pattern = keyPattern };
        }

        /// <summary>
        /// Joystick and jog-shuttle button text is used unchanged as the pattern and tagged with
        /// the Recordings workspace name.
        /// </summary>
        private static KeyPatternDO GetKeyPattern(string button)
        {
            return new KeyPatternDO { WorkspaceId = RecordingsWorkspace.Name, Pattern = button };
        }
    }
}
