/*
 * Lookless control for the playback module; its static constructor makes WPF look up a default
 * style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Playback
{
    public class PlaybackModuleView : Control
    {
        static PlaybackModuleView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaybackModuleView),
                new FrameworkPropertyMetadata(typeof(PlaybackModuleView)));
        }
    }
}
