/*
 * Lists the quality choices; Highest is the default value.
 */
namespace Client.Views.Tab.Playback.Settings;

public enum PreferredQuality
{
    Highest,
    Lowest
}
