/*
 * Makes WPF look up PlaybackView's default style by its own type instead of the Control base
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Playback
{
    internal class PlaybackView : Control
    {
        static PlaybackView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PlaybackView),
                new FrameworkPropertyMetadata(typeof(PlaybackView)));
        }
    }
}
