/*
 * Exposes the resource key string of a playback toggle-button style.
 */
namespace Client.Views.Navigation.Playback
{
    public static class PlaybackStyleKeys
    {
        public static string GraphicToggleButtonStyleKey => "InvertedPlaybackGraphicToggleButtonStyle";
    }
}
