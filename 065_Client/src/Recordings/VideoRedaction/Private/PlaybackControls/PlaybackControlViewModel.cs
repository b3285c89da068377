/*
 * View model for the redaction player's playback controls, wrapping a GeneralPlaybackModule and
 * stepping its stream controller frame by frame. The constructor builds forward and backward
 * step-size menus, fills a fixed list of playback rates, and creates a hotkey helper that receives
 * this instance; the helper is initialized on load and uninitialized on unload. Choosing a menu
 * entry stores the step size, which also rewrites its tooltip, and refreshes the check marks in
 * that menu. Step and GoToPosition move both the stream controller and the timeline position so
 * the two stay in line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core.Properties;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.Playback.General;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Recordings.Export;
using Client.Views.Tab.Playback;

namespace Client.Recordings.VideoRedaction.Private.PlaybackControls;

public class PlaybackControlViewModel : ViewModelBase, IPlaybackControlViewModel, IPlaybackHotkeyControl
{
    private readonly PlaybackHotkeyHelper playbackHotkeyHelper;

    /// <summary>
    /// Listed from fastest to slowest; the constructor fills it and picks the default rate from it
    /// by index.
    /// </summary>
    public IConcurrentObservableCollection<double> PlaybackRates { get; } = new ConcurrentObservableCollection<double>();

    public PlaybackControlViewModel(
        GeneralPlaybackModule playbackModule,
        Func<IPlaybackHotkeyControl, PlaybackHotkeyHelper> hotkeyHelperProvider)
    {
        PlaybackModule = playbackModule;
        // The factory gets this instance so the helper can drive this view model through
        // IPlaybackHotkeyControl.
        playbackHotkeyHelper = hotkeyHelperProvider(this);
        // Backward steps are stored as negative frame counts; both setters also set the matching
        // tooltip text.
        StepForwardTime = 1;
        StepBackwardTime = -1;

        // Entries run from the largest step to the smallest; each entry's action stores its size
        // and refreshes the check marks of its own menu.
        StepForwardMenuItems = new List<MenuItemViewModel>
        {
            CreateStepForwardMenuItem(20),
            CreateStepForwardMenuItem(10),
            CreateStepForwardMenuItem(5),
            CreateStepForwardMenuItem(4),
            CreateStepForwardMenuItem(3),
            CreateStepForwardMenuItem(2),
            CreateStepForwardMenuItem(1)
        };
        
        StepBackwardMenuItems = new List<MenuItemViewModel>
        {
            CreateStepBackwardMenuItem(20),
            CreateStepBackwardMenuItem(10),
            CreateStepBackwardMenuItem(5),
            CreateStepBackwardMenuItem(4),
            CreateStepBackwardMenuItem(3),
            CreateStepBackwardMenuItem(2),
            CreateStepBackwardMenuItem(1)
        };
        
        PlaybackRates.Add(8);
        PlaybackRates.Add(4);
        PlaybackRates.Add(2);
        PlaybackRates.Add(1);
        PlaybackRates.Add(0.5);
        PlaybackRates.Add(0.25);
        PlaybackRates.Add(0.1);
        // With seven rates, Count() - 4 is index 3, so playback starts at rate 1.
        PlaybackRate = PlaybackRates[PlaybackRates.Count() - 4];
        
        // The command parameter is unboxed as int, so it must be a boxed int; a positive value
        // steps forward and a negative one backward.
        StepCommand = new RelayCommand(obj => Step((int) obj));
    }

    public GeneralPlaybackModule PlaybackModule { get; }
    
    public bool IsActive { get; set; }
    public ICommand PlayPauseCommand => null;
    public ICommand GoToEventCommand => null;
    public ICommand StepCommand { get; }
    public IEnumerable<MenuItemViewModel> StepForwardMenuItems { get; }
    public IEnumerable<MenuItemViewModel> StepBackwardMenuItems { get; }
    public ITimelineViewModel TimelineViewModel => null;
    public IBookmarkControlViewModel BookmarkControlViewModel => null;
    public IBodyWornMetadataControlViewModel BodyWornMetadataControlViewModel => null;
    public IExportTimelineModule ExportTimelineModule => null;

    public int StepForwardTime
    {
        get => Get<int>();
        set
        {
            Set(value);
            // A size of 1 uses the single-frame text; larger sizes format the count into the
            // multi-frame text.
            StepForwardTimeToolTip = value == 1 ? Resources.PlaybackControlViewModel_StepForwardTimeToolTip_One : Resources.PlaybackControlViewModel_StepForwardTimeToolTip_Multi.FormatUI(value);
        }
    }
    
    public int StepBackwardTime
    {
        get => Get<int>();
        set
        {
            Set(value);
            // The stored value is negative, so the tooltip is formatted with -value;
            // StepBackwardTime = -5 shows 5.
            StepBackwardTimeToolTip = value == -1 ? Resources.PlaybackControlViewModel_StepBackwardTimeToolTip_One : Resources.PlaybackControlViewModel_StepBackwardTimeToolTip_Multi.FormatUI(-value);
        }
    }
    
    public double PlaybackRate
    {
        get => Get<double>();
        set
        {
            // Values within 0.01 of the current rate are ignored, so Set is skipped for near-equal
            // doubles.
            if (Math.Abs(value - PlaybackRate) < 0.01) return;
            Set(value);
        }
    }
    
    public string StepForwardTimeToolTip
    {
        get => Get<string>();
        set => Set(value);
    }
    
    public string StepBackwardTimeToolTip
    {
        get => Get<string>();
        set => Set(value);
    }
    
    public override void OnLoaded()
    {
        base.OnLoaded();
        // Hotkeys are wired only while the view is loaded; OnUnloaded undoes this.
        playbackHotkeyHelper.Initialize();
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        playbackHotkeyHelper.Uninitialize();
    }

    public void Step(int steps)
    {
        // Steps only when a stream controller exists and its graph is Playing; otherwise the call
        // does nothing.
        if (PlaybackModule?.StreamController is not { } streamController || streamController.GraphState != FilterGraphState.Playing)
        {
            return;
        }

        // Backward steps move the UTC position by whole frame durations instead of calling Step.
        // At 25 fps, steps = -2 gives -2 * 1000 / 25 = -80 ms; with the 5 fps fallback each frame
        // is 200 ms.
        if (steps < 0)
        {
            /* StepBackWards not supported by media streamer but we use a fallback here. */
            double targetFrameRate = streamController.Metrics.TargetFrameRate;
            // A zero or negative frame rate would give an infinite or wrong-signed offset, so 5
            // fps is used instead.
            if (targetFrameRate <= 0)
            {
                targetFrameRate = 5; // Some semi-fallback 
            }
            
            DateTime step = streamController.UtcPosition;
            step = step.AddMilliseconds(steps * 1000d / targetFrameRate);
            streamController.UtcPosition = step;
            // Keeps the timeline position in line with the new stream position.
            PlaybackModule.TimelineViewModel.Position = step;
        }
        else
        {
            // Zero also lands here and is passed to Step as 0.
            streamController.Step((uint) steps);
        }
    }

    public void GoToPosition(DateTime position)
    {
        if (PlaybackModule?.StreamController is not { } streamController)
        {
            return;
        }
        // A target at or past the timeline's end date triggers a page refresh first; the seek and
        // timeline update below run either way.
        if (position >= PlaybackModule.TimelineViewModel.EndDate)
        {
            PlaybackModule.TimelineViewModel.RefreshTimelinePages(false);
        }

        streamController.UtcPosition = position;
        PlaybackModule.TimelineViewModel.Position = position;
    }
    
    private MenuItemViewModel CreateStepForwardMenuItem(int step)
    {
        // The second argument is a telemetry label built from the step size.
        var menuItemViewModel = new MenuItemViewModel(
            step == 1 ? Resources.PlaybackControlViewModel_Step_OneFrame : Resources.PlaybackControlViewModel_Step_MultipleFrames.FormatUI(step),
            $"{UserInteractionTelemetryResources.StepForwardBy} {step}",
            _ =>
            {
                StepForwardTime = step;
                // Refreshing the whole menu lets each entry re-evaluate IsCheckedFunc, so only the
                // entry matching StepForwardTime shows checked.
                RefreshMenuItems(StepForwardMenuItems);
            })
            {
                IsCheckedFunc = () => StepForwardTime == step
            };
       
        return menuItemViewModel;
    }

    private MenuItemViewModel CreateStepBackwardMenuItem(int step)
    {
        var menuItemViewModel = new MenuItemViewModel(
            step == 1 ? Resources.PlaybackControlViewModel_Step_OneFrame : Resources.PlaybackControlViewModel_Step_MultipleFrames.FormatUI(step),
            $"{UserInteractionTelemetryResources.StepBackwardBy} {step}",
            _ =>
            {
                // The entry's size is positive, so it is negated before storing and compared
                // negated in IsCheckedFunc.
                StepBackwardTime = -step;
                RefreshMenuItems(StepBackwardMenuItems);
            })
        {
            IsCheckedFunc = () => StepBackwardTime == -step
        };
       
        return menuItemViewModel;
    }

    private static void RefreshMenuItems(IEnumerable<MenuItemViewModel> items)
    {
        // Each item re-runs its IsCheckedFunc, so this touches every entry in the given menu.
        foreach (var viewItem in items)
        {
            viewItem.RefreshIsChecked();
        }

    }
}
