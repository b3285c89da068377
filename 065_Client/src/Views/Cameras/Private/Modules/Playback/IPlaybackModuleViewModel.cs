namespace Client.Views.Cameras.Private.Modules.Playback
{
    /// <summary>
    /// What callers use of <see cref="PlaybackModuleViewModel"/>.
    /// </summary>
    internal interface IPlaybackModuleViewModel
    {
        bool EnablePtzMovement { get; }
    }
}
