namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    using System.Windows.Input;
    using Client.Common.UI.Controls.TimeLine;

    /// <summary>
    /// What callers use of <see cref="InstantReplayViewModel"/>.
    /// </summary>
    internal interface IInstantReplayViewModel
    {
        ICommand LiveCommand { get; }

        ICommand PlayPauseCommand { get; }

        bool IsPlaying { get; }

        ITimelineViewModel TimelineViewModel { get; }
    }
}
