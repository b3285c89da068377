/*
 * Holds the resource key string under which the playback graphic toggle-button style is looked up.
 */
namespace Client.Views.Tab.Playback
{
    public static class PlaybackStyleKeys
    {
        public static string GraphicToggleButtonStyleKey => "InvertedPlaybackGraphicToggleButtonStyle";
    }
}
