namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    using System.Windows.Input;
    using Client.Common.UI.Controls.ManualButtons;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Common.UI.Controls.TimeLine.Private;
    using Client.Common.UI.Controls.TimeLine.TimelineFilter;

    /// <summary>
    /// What callers use of <see cref="InstantReplayModuleViewModel"/>.
    /// </summary>
    internal interface IInstantReplayModuleViewModel
    {
        ICommand LiveCommand { get; }

        ICommand PlayPauseCommand { get; }

        bool IsPlaying { get; }

        ITimelineViewModel TimelineViewModel { get; }

        ITimelineFilterControlViewModel TimelineFilterControlViewModel { get; }

        IManualRecorderButtonViewModel ManualRecorderButtonViewModel { get; }

        bool EnablePtzMovement { get; }
    }
}
